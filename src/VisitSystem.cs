/// <summary>
/// A visit to another player's city: the host's role data.
/// </summary>
public class VisitSystem
{
    public RoleData HostRoleData = new RoleData();
}
