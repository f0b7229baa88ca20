// Stands in for the game's policy server: account creation, login answered by check-version-and-login, account retrieval by open ID.
using System;
using Newtonsoft.Json.Linq;

namespace ServerStandIn
{
	public class PolicyServer : LineServer
	{
		// The name the client sends to ask for an account made up by the server.
		const string AutoCreateName = "AUTO_CREATE";

		public PolicyServer(ServerHost host, int port) : base(host, "policy", port)
		{
			On(Packets.CtoS_CreateAccount, CreateAccount);
			On(Packets.CtoS_PolicyLogin, Login);
			On(Packets.CtoS_RetrieveAccount, RetrieveAccount);
		}

		void CreateAccount(LineClient c, JObject p)
		{
			string name = (string)p["strAccountName"] ?? string.Empty;
			string password = (string)p["strPassword"] ?? string.Empty;
			int result = Packets.CreateAccount_Success;
			Account a = null;
			if (name.Trim().Length == 0 || name.IndexOf(' ') >= 0)
			{
				result = Packets.CreateAccount_AccountNameError;
			}
			else if (password.Length == 0)
			{
				result = Packets.CreateAccount_PasswordError;
			}
			else
			{
				a = Host.CreateAccount(name == AutoCreateName ? null : name, password);
				if (a == null)
				{
					result = Packets.CreateAccount_AccountExist;
				}
			}
			c.Send(new { PKID = Packets.StoC_CreateAccountResult, emResult = result, strAccountName = a == null ? name : a.Name });
		}

		void Login(LineClient c, JObject p)
		{
			Account a = Host.FindAccount((string)p["strAccountName"]);
			int result = Packets.Login_Success;
			if ((int?)p["emLoginType"] != Packets.LoginType_Normal)
			{
				result = Packets.Login_LoginTypeError;
			}
			else if (a == null)
			{
				result = Packets.Login_AccountNotExist;
			}
			else if (a.Password != (string)p["strPassword"])
			{
				result = Packets.Login_PasswordError;
			}
			if (result != Packets.Login_Success)
			{
				c.Send(new { PKID = Packets.StoC_PlayerLoginResult, emResult = result });
				return;
			}
			c.Account = a.Name;
			a.SID = Guid.NewGuid().ToString("N");
			c.Send(new
			{
				PKID = Packets.StoC_CheckVersionAndLogin,
				ServerVersion_Android = Host.ClientVersion,
				ServerVersion_IOS = Host.ClientVersion,
				WorldID = GameServer.WorldID,
				ServerName = GameServer.ServerName,
				IP = "127.0.0.1",
				Port = Host.GamePort,
				AccountName_ForOpenID = string.Empty,
				SID = a.SID,
			});
		}

		void RetrieveAccount(LineClient c, JObject p)
		{
			int type = (int?)p["emOpenIDType"] ?? 0;
			string openID = (string)p["strOpenID"];
			Account a = Host.FindByOpenID(type, openID);
			c.Send(new
			{
				PKID = Packets.StoC_RetrieveAccountResult,
				emOpenIDType = type,
				strOpenID = openID,
				bSuccess = a != null,
				strAccountName = a == null ? string.Empty : a.Name,
				strPassword = a == null ? string.Empty : a.Password,
				strOpenID_FB = a == null ? string.Empty : Host.OpenIDOf(a.Name, Packets.OpenID_Facebook) ?? string.Empty,
			});
		}
	}
}
