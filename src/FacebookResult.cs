/// <summary>
/// Plain containers: two list results each pair a data array with a paging object, and
/// FB_AppRequest holds a request string and a to array of strings.
/// </summary>
public class FB_FriendList
{
	public FB_friends_data[] data;

	public FB_friends_paging paging;
}

public class FB_AppInstalled
{
	public FB_app_installed_data[] data;

	public FB_app_installed_paging paging;
}

public class FB_AppRequest
{
	public string request;

	public string[] to;
}

public class FB_friends_data
{
}

public class FB_friends_paging
{
}

public class FB_app_installed_data
{
}

public class FB_app_installed_paging
{
}
