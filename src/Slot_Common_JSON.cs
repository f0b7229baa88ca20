/// <summary>
/// Packet shapes and a handler for generic server replies that show a message box or just close the
/// wait panel. initServerHandler binds each server packet ID to its class and callback. Every
/// callback closes the GUIWaitServerResponse panel so the UI stops waiting. SendSimplePacket lets
/// any caller send a packet ID with two integer parameters.
/// </summary>
public class JSONPG_SimplePacketData
{
	public int PKID;
	public int	iParam1;
	public int	iParam2;
}

public class JSONPG_StoC_SimpleMsgBox
{
	public int PKID;
	public int	iMsgID;
	public int	iCaption;
}

public class JSONPG_StoC_SimpleErrorMsgBox
{
	public int PKID;
	public int	iMsgID;
	public int	iErrorID;
}
	
public class JsonSlot_Common: BaseHandler 
{
	

	public JsonSlot_Common( GameFramework.NetGameApplication gameApplication ) : base( gameApplication )
	{
	}

	protected override void initServerHandler()
	{
		registerServerListener(PacketID.ENUM_JSONPG_StoC_SimpleMsgBox, typeof(JSONPG_StoC_SimpleMsgBox), _JSONPG_StoC_SimpleMsgBox);
		registerServerListener(PacketID.ENUM_JSONPG_StoC_SimpleErrorMsgBox, typeof(JSONPG_StoC_SimpleErrorMsgBox), _JSONPG_StoC_SimpleErrorMsgBox);
		registerServerListener(PacketID.ENUM_JSONPG_StoC_CloseWaitPanel, typeof(JSONPG_SimplePacketData), _JSONPG_StoC_CloseWaitPanel);
	}

	static public void SendSimplePacket( PacketID PKID, int param1 = 0, int param2 = 0 )
	{
		JSONPG_SimplePacketData temp = new JSONPG_SimplePacketData();
		// PKID is carried in the body, so one data class serves every simple packet ID.
		temp.PKID = (int)PKID;
		temp.iParam1 = param1;
		temp.iParam2 = param2;
		
		SwdServerService.send(temp);
	}
	
	#region 
	private void _JSONPG_StoC_SimpleMsgBox(object data)
	{
		JSONPG_StoC_SimpleMsgBox packetData = data as JSONPG_StoC_SimpleMsgBox;
		
		Singleton<GUIMessageBox>.instance.Show(GameDataDB.StrID(packetData.iMsgID), GameDataDB.StrID(packetData.iCaption), ENUM_MessageBoxType.OK);
		Singleton<GUIWaitServerResponse>.instance.CloseEX();
	}
	
	private void _JSONPG_StoC_SimpleErrorMsgBox(object data)
	{
		JSONPG_StoC_SimpleErrorMsgBox packetData = data as JSONPG_StoC_SimpleErrorMsgBox;
		// The error text is the message string followed by string 7106 formatted with the error
		// code.
		string errorMag = GameDataDB.StrID(packetData.iMsgID) + string.Format(GameDataDB.StrID(7106), packetData.iErrorID);

		Singleton<GUIMessageBox>.instance.Show(errorMag, GameDataDB.StrID(7101), ENUM_MessageBoxType.OK);
		Singleton<GUIWaitServerResponse>.instance.CloseEX();
	}
	
	private void _JSONPG_StoC_CloseWaitPanel(object data)
	{
		Singleton<GUIWaitServerResponse>.instance.CloseEX();
	}
	#endregion
}
///////////////////////////////////////////////////////////
