// Stands in for the game's server cluster: starts the policy, game, web and patch servers on loopback and holds their shared state.
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace ServerStandIn
{
	public class ServerOptions
	{
		// 0 picks a free port.
		public int PolicyPort = 7001;
		public int GamePort = 7002;
		public int WebPort = 7080;
		public int PatchPort = 7081;
		// null: the ClientVersion that Dalvitix Assets/Resources/ConnectSetting.xml names.
		public string ClientVersion;
		// null: stubs/Server/www and stubs/Server/patch under the working folder (the repository root, where README starts the server).
		public string WwwRoot;
		public string PatchRoot;
		// Print the log to standard output as well.
		public bool Echo;
	}

	public class Account
	{
		public string Name;
		public string Password;
		public int RoleDBID;
	}

	public class ServerHost
	{
		readonly List<string> m_Log = new List<string>();
		readonly Dictionary<string, Account> m_Accounts = new Dictionary<string, Account>();
		readonly Dictionary<string, string> m_OpenIDs = new Dictionary<string, string>();
		bool m_Echo;
		public string ClientVersion { get; private set; }
		public PolicyServer Policy { get; private set; }
		public GameServer Game { get; private set; }
		public HttpServer Web { get; private set; }
		public HttpServer Patch { get; private set; }
		public int PolicyPort { get { return Policy.Port; } }
		public int GamePort { get { return Game.Port; } }
		public int WebPort { get { return Web.Port; } }
		public int PatchPort { get { return Patch.Port; } }

		public static ServerHost Start(ServerOptions o)
		{
			ServerHost host = new ServerHost();
			host.m_Echo = o.Echo;
			host.ClientVersion = o.ClientVersion ?? ReadClientVersion();
			host.Game = new GameServer(host, o.GamePort);
			host.Policy = new PolicyServer(host, o.PolicyPort);
			host.Web = new HttpServer(host, "web", o.WebPort, o.WwwRoot ?? "stubs/Server/www", true);
			host.Patch = new HttpServer(host, "patch", o.PatchPort, o.PatchRoot ?? "stubs/Server/patch", false);
			host.Log(string.Format("servers on 127.0.0.1: policy {0}, game {1}, web {2} (geocoding too), patch {3}; client version {4}",
				host.PolicyPort, host.GamePort, host.WebPort, host.PatchPort, host.ClientVersion));
			return host;
		}

		public void Stop()
		{
			Policy.Stop();
			Game.Stop();
			Web.Stop();
			Patch.Stop();
		}

		// Sends a server-initiated packet to every connected game client.
		public void Push(object packet)
		{
			Game.SendAll(packet);
		}

		public void Log(string line)
		{
			lock (m_Log)
			{
				m_Log.Add(line);
			}
			if (m_Echo)
			{
				Console.WriteLine(line);
			}
		}

		public string[] LogLines
		{
			get { lock (m_Log) { return m_Log.ToArray(); } }
		}

		public Account CreateAccount(string name, string password)
		{
			lock (m_Accounts)
			{
				if (name == null)
				{
					int n = m_Accounts.Count + 1;
					while (m_Accounts.ContainsKey("guest" + n))
					{
						n++;
					}
					name = "guest" + n;
				}
				if (m_Accounts.ContainsKey(name))
				{
					return null;
				}
				Account a = new Account { Name = name, Password = password, RoleDBID = m_Accounts.Count + 1 };
				m_Accounts.Add(name, a);
				return a;
			}
		}

		public Account FindAccount(string name)
		{
			lock (m_Accounts)
			{
				Account a;
				return name != null && m_Accounts.TryGetValue(name, out a) ? a : null;
			}
		}

		// The login rule both the policy and the game server apply: the account must exist and the password match.
		public ENUM_PlayerLogin_Result CheckLogin(string name, string password, out Account account)
		{
			account = FindAccount(name);
			if (account == null)
			{
				return ENUM_PlayerLogin_Result.ENUM_PlayerLogin_AccountNotExist;
			}
			if (account.Password != password)
			{
				return ENUM_PlayerLogin_Result.ENUM_PlayerLogin_PasswordError;
			}
			return ENUM_PlayerLogin_Result.ENUM_PlayerLogin_Success;
		}

		// Binds an open ID (e.g. Google with the account's email) to an account.
		public void BindOpenID(ENUM_OpenIDType type, string openID, string account)
		{
			lock (m_OpenIDs)
			{
				m_OpenIDs[type + ":" + openID] = account;
			}
		}

		public Account FindByOpenID(ENUM_OpenIDType type, string openID)
		{
			string name;
			lock (m_OpenIDs)
			{
				if (!m_OpenIDs.TryGetValue(type + ":" + openID, out name))
				{
					return null;
				}
			}
			return FindAccount(name);
		}

		// The ClientVersion under LoadFromWebServer for the operator that OperatorSetting/ConnectSettingURL names.
		static string ReadClientVersion()
		{
			string path = "Dalvitix Assets/Resources/ConnectSetting.xml";
			if (!File.Exists(path))
			{
				throw new FileNotFoundException("no ConnectSetting.xml to read the client version from; give --client-version", path);
			}
			XmlDocument doc = new XmlDocument();
			doc.Load(path);
			XmlNode op = doc.SelectSingleNode("descendant::OperatorSetting/ConnectSettingURL");
			XmlNode v = doc.SelectSingleNode("descendant::LoadFromWebServer/descendant::" + (op == null ? "*" : op.InnerText.Trim()) + "/descendant::ClientVersion");
			if (v == null)
			{
				throw new InvalidDataException(path + " names no ClientVersion; give --client-version");
			}
			return v.InnerText.Trim();
		}
	}
}
