using System;
using System.Collections.Concurrent;

/// <summary>
/// The policy-server and game-server connections. Received packets wait in one queue until
/// Update, called once a frame, hands each to the listener registered for its PKID.
/// </summary>
public class ServerService
{
	private readonly ConcurrentQueue<string> m_Received = new ConcurrentQueue<string>();
	private readonly ServerClient m_PolicyClient;
	private readonly ServerClient m_GameClient;

	private string m_PolicyIP;
	private int m_PolicyPort;
	// What the policy connection sends once it is up: an account creation or a login.
	private Action m_OnPolicyConnected;
	private ENUM_LoginType m_LoginType;
	private string m_PolicyName;
	private string m_PolicyPassword;

	private string m_GameIP;
	private int m_GamePort;
	private string m_GameName;
	private string m_GamePassword;
	private string m_SID;
	private int m_WorldID;

	public ServerService()
	{
		m_PolicyClient = new ServerClient(m_Received);
		m_GameClient = new ServerClient(m_Received);
	}

	// Only the lines already received when the frame starts: an answer to a packet sent by a
	// handler waits for the next frame.
	public void Update()
	{
		string line;
		for (int count = m_Received.Count; count > 0 && m_Received.TryDequeue(out line); count--)
		{
			Project2App.instance.DispatchPacket(line);
		}
	}

	public void SetPolicyServerConnectServerInfo( string ip, int port )
	{
		m_PolicyIP = ip;
		m_PolicyPort = port;
	}

	public void SetPolicyServerNameAndPassword( ENUM_LoginType loginType, string name, string password )
	{
		m_LoginType = loginType;
		m_PolicyName = name;
		m_PolicyPassword = password;
		m_OnPolicyConnected = LoginToPolicyServer;
	}

	public void SetPolicyServerAutoCreateAccount( string password )
	{
		m_OnPolicyConnected = () => JsonSlot_ClientLogin.CreateAccount("AUTO_CREATE", password);
	}

	public void ConnectToPolicyServer()
	{
		UnityEngine.Debug.Log("Connect policy server " + m_PolicyIP + ":" + m_PolicyPort);
		if (m_PolicyClient.Connect(m_PolicyIP, m_PolicyPort) && m_OnPolicyConnected != null)
		{
			m_OnPolicyConnected();
		}
		m_OnPolicyConnected = null;
	}

	public void LoginToPolicyServer()
	{
		m_OnPolicyConnected = null;
		JsonSlot_ClientLogin.LoginPolicyServer(m_LoginType, m_PolicyName, m_PolicyPassword);
	}

	public bool IsConnectToPolicyServer()
	{
		return m_PolicyClient.IsConnected();
	}

	public void DisconnectPolicyServer()
	{
		m_OnPolicyConnected = null;
		m_PolicyClient.Close();
	}

	public void SendToPolicyServer( object packet )
	{
		m_PolicyClient.Send(packet);
	}

	// The third argument is the connection type of the game server's setting; one kind exists.
	public void SetGameServerConnectServerInfo( string ip, int port, int connectType )
	{
		m_GameIP = ip;
		m_GamePort = port;
	}

	public void SetGameServerNameAndPassword( string name, string password, string SID, int worldID )
	{
		m_GameName = name;
		m_GamePassword = password;
		m_SID = SID;
		m_WorldID = worldID;
	}

	public void ConnectGameServer()
	{
		UnityEngine.Debug.Log("Connect game server " + m_GameIP + ":" + m_GamePort);
		if (m_GameClient.Connect(m_GameIP, m_GamePort))
		{
			JsonSlot_ClientLogin.LoginGameServer(m_GameName, m_GamePassword, m_SID, m_WorldID);
		}
	}

	public bool IsConnectToGameServer()
	{
		return m_GameClient.IsConnected();
	}

	public void DisconnectGameServer()
	{
		m_GameClient.Close();
	}

	public void SendToGameServer( object packet )
	{
		m_GameClient.Send(packet);
	}

	public ServerClient GetGameClient()
	{
		return m_GameClient;
	}
}
