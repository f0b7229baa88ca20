/// <summary>
/// Packets 300 to 302 for combat replays and moods, with the handler for the replay answer.
/// GetReplay asks for the replay of a stored combat. The 301 answer closes the wait panel and, on
/// success, has the combat manager load the replay for the combat and defending role and then play
/// it. SendMood sends a mood id for a combat and its defending role, and no answer to it is
/// registered.
/// </summary>
public class JSONPG_CtoS_GetCombatReplay
{
	public int PKID = 300;
	public int iCombatDBID;
}

public class JSONPG_StoC_CombatReplay
{
	public int PKID = 301;
	public int iCombatDBID;
	public int iDefRoleDBID;
	public bool bSuccess;
}

public class JSONPG_CtoS_SendMood
{
	public int PKID = 302;
	public int iCombatDBID;
	public int iDefRoleDBID;
	public int iMoodID;
}

public class JsonSlot_Combat : BaseHandler
{
	public JsonSlot_Combat( GameFramework.NetGameApplication gameApplication ) : base( gameApplication )
	{
	}

	protected override void initServerHandler()
	{
		registerServerListener(PacketID.ENUM_JSONPG_StoC_CombatReplay, typeof(JSONPG_StoC_CombatReplay), _JSONPG_StoC_CombatReplay);
	}

	// True when the request went out, so the caller waits for the answer.
	static public bool GetReplay( int combatDBID )
	{
		// With no game-server connection nothing is sent, and false tells the caller that no
		// answer will come.
		if (!Project2App.instance.serverSevice.IsConnectToGameServer())
		{
			return false;
		}
		JSONPG_CtoS_GetCombatReplay packet = new JSONPG_CtoS_GetCombatReplay();
		packet.iCombatDBID = combatDBID;
		SwdServerService.send(packet);
		return true;
	}

	static public void SendMood( int combatDBID, int defRoleDBID, int moodID )
	{
		JSONPG_CtoS_SendMood packet = new JSONPG_CtoS_SendMood();
		packet.iCombatDBID = combatDBID;
		packet.iDefRoleDBID = defRoleDBID;
		packet.iMoodID = moodID;
		SwdServerService.send(packet);
	}

	private void _JSONPG_StoC_CombatReplay(object data)
	{
		JSONPG_StoC_CombatReplay packetData = data as JSONPG_StoC_CombatReplay;
		// The wait panel closes before bSuccess is checked, so a failed answer releases it too.
		Singleton<GUIWaitServerResponse>.instance.CloseEX();
		if (!packetData.bSuccess)
		{
			UnityEngine.Debug.LogWarning("No replay for combat " + packetData.iCombatDBID);
			return;
		}
		Project2App.instance.combatManager.LoadReplayData(packetData.iCombatDBID, packetData.iDefRoleDBID);
		// LoadReplayData runs first, so Replay works on the data just loaded for this combat.
		Project2App.instance.combatManager.Replay(true);
	}
}
