/// <summary>
/// What a resource database is asked for: the entry's name.
/// </summary>
public class ResourceQuery
{
	public string ID;

	public ResourceQuery(string id)
	{
		ID = id;
	}
}
