/// <summary>
/// Sends one string setting of a role, typed by ENUM_RoleSyncType, to the game server as packet
/// 400. No answer is registered, so initServerHandler stays empty.
/// </summary>
public class JSONPG_CtoS_RoleSetString
{
	public int PKID = 400;
	public ENUM_RoleSyncType emType;
	public string strValue;
}

public class JsonSlot_RoleSync : BaseHandler
{
	public JsonSlot_RoleSync( GameFramework.NetGameApplication gameApplication ) : base( gameApplication )
	{
	}

	protected override void initServerHandler()
	{
	}

	static public void RoleSetString( ENUM_RoleSyncType type, string value )
	{
		JSONPG_CtoS_RoleSetString packet = new JSONPG_CtoS_RoleSetString();
		packet.emType = type;
		packet.strValue = value;
		SwdServerService.send(packet);
	}
}
