/// <summary>
/// Holds a profile ID and name; Reset sets both to empty strings.
/// </summary>
public class FB_RoleProfile
{
	public string id;

	public string name;

	public void Reset()
	{
		this.id = string.Empty;
		this.name = string.Empty;
	}
}
