/// <summary>
/// Passes any packet object to the Project2App server service, which sends it to the game server.
/// </summary>
public static class SwdServerService
{
	public static void send( object packet )
	{
		Project2App.instance.serverSevice.SendToGameServer(packet);
	}
}
