/// <summary>
/// Packet classes for account creation and login, and the handler that receives the server's four
/// answers. Each packet's PKID equals its PacketID value, so requests and answers are paired
/// 100/101 through 106/107. The static senders send creation, policy login and account retrieval to
/// the policy server, and game-server login through SwdServerService. The handler registers the
/// four server-to-client types and hands them to LoginState, the role system or the email chooser.
/// The CheckVersionAndLogin answer carries the world id and SID that LoginGameServer takes as
/// arguments, along with the client version strings and the game server's address.
/// </summary>
public class JSONPG_CtoS_CreateAccount
{
	public int PKID = 100;
	public string strAccountName;
	public string strPassword;
}

public class JSONPG_StoC_CreateAccountResult
{
	public int PKID = 101;
	public ENUM_CreateAccount_Result emResult;
	public string strAccountName;
}

public class JSONPG_CtoS_PolicyLogin
{
	public int PKID = 102;
	public ENUM_LoginType emLoginType;
	public string strAccountName;
	public string strPassword;
}

public class JSONPG_StoC_CheckVersionAndLogin
{
	public int PKID = 103;
	public string ServerVersion_Android;
	public string ServerVersion_IOS;
	public int WorldID;
	public string ServerName;
	public string IP;
	public int Port;
	public string AccountName_ForOpenID;
	public string SID;
}

public class JSONPG_CtoS_RetrieveAccount
{
	public int PKID = 104;
	public ENUM_OpenIDType emOpenIDType;
	public string strOpenID;
}

public class JSONPG_StoC_RetrieveAccountResult
{
	public int PKID = 105;
	public ENUM_OpenIDType emOpenIDType;
	public string strOpenID;
	public bool bSuccess;
	public string strAccountName;
	public string strPassword;
	public string strOpenID_FB;
}

public class JSONPG_CtoS_GameServerLogin
{
	public int PKID = 106;
	public string strAccountName;
	public string strPassword;
	public string strSID;
	public int iWorldID;
}

// Answers a policy-server login that fails, and every game-server login.
public class JSONPG_StoC_PlayerLoginResult
{
	public int PKID = 107;
	public ENUM_PlayerLogin_Result emResult;
}

public class JsonSlot_ClientLogin : BaseHandler
{
	public JsonSlot_ClientLogin( GameFramework.NetGameApplication gameApplication ) : base( gameApplication )
	{
	}

	protected override void initServerHandler()
	{
		// Each listener pairs a packet id with the class its JSON is read into, and its method
		// gets that object back and casts it with as.
		registerServerListener(PacketID.ENUM_JSONPG_StoC_CreateAccountResult, typeof(JSONPG_StoC_CreateAccountResult), _JSONPG_StoC_CreateAccountResult);
		registerServerListener(PacketID.ENUM_JSONPG_StoC_CheckVersionAndLogin, typeof(JSONPG_StoC_CheckVersionAndLogin), _JSONPG_StoC_CheckVersionAndLogin);
		registerServerListener(PacketID.ENUM_JSONPG_StoC_RetrieveAccountResult, typeof(JSONPG_StoC_RetrieveAccountResult), _JSONPG_StoC_RetrieveAccountResult);
		registerServerListener(PacketID.ENUM_JSONPG_StoC_PlayerLoginResult, typeof(JSONPG_StoC_PlayerLoginResult), _JSONPG_StoC_PlayerLoginResult);
	}

	static public void CreateAccount( string name, string password )
	{
		JSONPG_CtoS_CreateAccount packet = new JSONPG_CtoS_CreateAccount();
		packet.strAccountName = name;
		packet.strPassword = password;
		// Only LoginGameServer uses SwdServerService.send; the other three requests all go through
		// the service's policy-server connection.
		Project2App.instance.serverSevice.SendToPolicyServer(packet);
	}

	static public void LoginPolicyServer( ENUM_LoginType loginType, string name, string password )
	{
		JSONPG_CtoS_PolicyLogin packet = new JSONPG_CtoS_PolicyLogin();
		packet.emLoginType = loginType;
		packet.strAccountName = name;
		packet.strPassword = password;
		Project2App.instance.serverSevice.SendToPolicyServer(packet);
	}

	static public void RetrieveAccount_FromPolicyServer( ENUM_OpenIDType openIDType, string openID )
	{
		JSONPG_CtoS_RetrieveAccount packet = new JSONPG_CtoS_RetrieveAccount();
		packet.emOpenIDType = openIDType;
		packet.strOpenID = openID;
		Project2App.instance.serverSevice.SendToPolicyServer(packet);
	}

	static public void LoginGameServer( string name, string password, string SID, int worldID )
	{
		JSONPG_CtoS_GameServerLogin packet = new JSONPG_CtoS_GameServerLogin();
		packet.strAccountName = name;
		packet.strPassword = password;
		packet.strSID = SID;
		packet.iWorldID = worldID;
		SwdServerService.send(packet);
	}

	private void _JSONPG_StoC_CreateAccountResult(object data)
	{
		// The as-cast needs the object to be this packet type, which the registration for id 101
		// pairs with this method.
		JSONPG_StoC_CreateAccountResult packetData = data as JSONPG_StoC_CreateAccountResult;
		LoginState.OnRequestCreateAccountReturn(packetData.emResult, packetData.strAccountName);
	}

	private void _JSONPG_StoC_CheckVersionAndLogin(object data)
	{
		JSONPG_StoC_CheckVersionAndLogin packetData = data as JSONPG_StoC_CheckVersionAndLogin;
		LoginState.OnJson_CheckVersionAndLogin(packetData.ServerVersion_Android, packetData.ServerVersion_IOS, packetData.WorldID, packetData.ServerName, packetData.IP, packetData.Port, packetData.AccountName_ForOpenID, packetData.SID);
	}

	// While the email chooser is open it gathers the answers; otherwise a found account logs in
	// and a missing one goes on with the normal login.
	private void _JSONPG_StoC_RetrieveAccountResult(object data)
	{
		JSONPG_StoC_RetrieveAccountResult packetData = data as JSONPG_StoC_RetrieveAccountResult;
		// The name and password are stored on success before the branch, so both the chooser and
		// the direct login path find them already set.
		if (packetData.bSuccess)
		{
			Project2App.instance.roleSystem.SetRoleNameAndPassword(packetData.strAccountName, packetData.strPassword);
		}

		if (EmailChooseMenu.instance.gameObject.activeSelf)
		{
			EmailChooseMenu.instance.RetrieveAccountResult(packetData.strOpenID, packetData.strOpenID_FB, packetData.bSuccess);
		}
		else if (packetData.bSuccess)
		{
			Project2App.instance.roleSystem.OnRetrieveAccountSuccess(packetData.emOpenIDType);
		}
		else
		{
			// The state is looked up by the name "LoginState" under which Project2App registers
			// it, then cast back to its class.
			LoginState loginState = Project2App.instance.GetGameStateByName("LoginState") as LoginState;
			loginState.LoginProcess();
		}
	}

	private void _JSONPG_StoC_PlayerLoginResult(object data)
	{
		JSONPG_StoC_PlayerLoginResult packetData = data as JSONPG_StoC_PlayerLoginResult;
		// Only ENUM_PlayerLogin_Success goes to the LoginState instance; every other code goes to
		// the static fault handler, which receives the code itself.
		if (packetData.emResult == ENUM_PlayerLogin_Result.ENUM_PlayerLogin_Success)
		{
			LoginState loginState = Project2App.instance.GetGameStateByName("LoginState") as LoginState;
			loginState.LoginSucessResultHandler();
		}
		else
		{
			LoginState.LoginResultFaultHandler(packetData.emResult);
		}
	}
}
