// Stands in for the game's policy server: account creation, login answered by check-version-and-login, account retrieval by open ID.
using Newtonsoft.Json.Linq;

namespace ServerStandIn
{
	public class PolicyServer : LineServer
	{
		// The name the client sends to ask for an account made up by the server.
		const string AutoCreateName = "AUTO_CREATE";

		public PolicyServer(ServerHost host, int port) : base(host, "policy", port)
		{
			On(new JSONPG_CtoS_CreateAccount().PKID, CreateAccount);
			On(new JSONPG_CtoS_PolicyLogin().PKID, Login);
			On(new JSONPG_CtoS_RetrieveAccount().PKID, RetrieveAccount);
			Listen();
		}

		void CreateAccount(LineClient c, JObject j)
		{
			JSONPG_CtoS_CreateAccount p = j.ToObject<JSONPG_CtoS_CreateAccount>();
			string name = p.strAccountName ?? string.Empty;
			string password = p.strPassword ?? string.Empty;
			ENUM_CreateAccount_Result result = ENUM_CreateAccount_Result.ENUM_CreateAccount_Success;
			Account a = null;
			if (name.Trim().Length == 0 || name.IndexOf(' ') >= 0)
			{
				result = ENUM_CreateAccount_Result.ENUM_CreateAccount_AccountNameError;
			}
			else if (password.Length == 0)
			{
				result = ENUM_CreateAccount_Result.ENUM_CreateAccount_PasswordError;
			}
			else
			{
				a = Host.CreateAccount(name == AutoCreateName ? null : name, password);
				if (a == null)
				{
					result = ENUM_CreateAccount_Result.ENUM_CreateAccount_AccountExist;
				}
			}
			c.Send(new JSONPG_StoC_CreateAccountResult { emResult = result, strAccountName = a == null ? name : a.Name });
		}

		void Login(LineClient c, JObject j)
		{
			JSONPG_CtoS_PolicyLogin p = j.ToObject<JSONPG_CtoS_PolicyLogin>();
			ENUM_PlayerLogin_Result result = Host.CheckLogin(p.strAccountName, p.strPassword, out _);
			if (result != ENUM_PlayerLogin_Result.ENUM_PlayerLogin_Success)
			{
				c.Send(new JSONPG_StoC_PlayerLoginResult { emResult = result });
				return;
			}
			c.Send(new JSONPG_StoC_CheckVersionAndLogin
			{
				ServerVersion_Android = Host.ClientVersion,
				ServerVersion_IOS = Host.ClientVersion,
				WorldID = GameServer.WorldID,
				ServerName = GameServer.ServerName,
				IP = "127.0.0.1",
				Port = Host.GamePort,
				AccountName_ForOpenID = string.Empty,
				SID = string.Empty,
			});
		}

		void RetrieveAccount(LineClient c, JObject j)
		{
			JSONPG_CtoS_RetrieveAccount p = j.ToObject<JSONPG_CtoS_RetrieveAccount>();
			Account a = Host.FindByOpenID(p.emOpenIDType, p.strOpenID);
			c.Send(new JSONPG_StoC_RetrieveAccountResult
			{
				emOpenIDType = p.emOpenIDType,
				strOpenID = p.strOpenID,
				bSuccess = a != null,
				strAccountName = a == null ? string.Empty : a.Name,
				strPassword = a == null ? string.Empty : a.Password,
				strOpenID_FB = string.Empty,
			});
		}
	}
}
