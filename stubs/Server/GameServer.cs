// Stands in for the game server: player login, server time, slot bonus, combat replays, role sync, and the packets the client only reports.
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace ServerStandIn
{
	public class GameServer : LineServer
	{
		public const int WorldID = 1;
		public const string ServerName = "StandInGameServer";
		// Rewards on the slot bonus board; each spin takes one not yet taken, a refresh puts them all back.
		public const int SlotCount = 8;

		readonly Random m_Random = new Random();
		readonly Dictionary<string, HashSet<int>> m_SlotsTaken = new Dictionary<string, HashSet<int>>();
		readonly Dictionary<string, Dictionary<int, string>> m_RoleStrings = new Dictionary<string, Dictionary<int, string>>();
		readonly Dictionary<int, int> m_Combats = new Dictionary<int, int>();

		public GameServer(ServerHost host, int port) : base(host, "game", port)
		{
			On(new JSONPG_CtoS_GameServerLogin().PKID, Login);
			On(new JSONPG_CtoS_GetServerNowTime().PKID, delegate (LineClient c, JObject p) { c.Send(NowTime()); });
			On(new JSONPG_CtoS_GetSlotBonus().PKID, GetSlotBonus);
			On(new JSONPG_CtoS_RefreshSlotBonus().PKID, RefreshSlotBonus);
			On(new JSONPG_CtoS_GetCombatReplay().PKID, GetCombatReplay);
			On(new JSONPG_CtoS_RoleSetString().PKID, RoleSetString);
			On(new JSONPG_CtoS_GMCommand().PKID, delegate (LineClient c, JObject j) { Host.Log("game GM command from " + Who(c) + ": " + j.ToObject<JSONPG_CtoS_GMCommand>().CMCommand); });
			On(new JSONPG_CtoS_SendMood().PKID, delegate (LineClient c, JObject j)
			{
				JSONPG_CtoS_SendMood p = j.ToObject<JSONPG_CtoS_SendMood>();
				Host.Log(string.Format("game mood {0} from {1} to role {2} on combat {3}", p.iMoodID, Who(c), p.iDefRoleDBID, p.iCombatDBID));
			});
			Listen();
		}

		public static JSONPG_StoC_ServerNowTime NowTime()
		{
			return new JSONPG_StoC_ServerNowTime { iNowTime = (int)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds };
		}

		// Records a fought combat so that a replay request for it succeeds.
		public void AddCombat(int combatDBID, int defRoleDBID)
		{
			lock (m_Combats)
			{
				m_Combats[combatDBID] = defRoleDBID;
			}
		}

		public string RoleString(string account, int type)
		{
			lock (m_RoleStrings)
			{
				Dictionary<int, string> d;
				string v;
				return m_RoleStrings.TryGetValue(account, out d) && d.TryGetValue(type, out v) ? v : null;
			}
		}

		static string Who(LineClient c)
		{
			return c.AccountName ?? "#" + c.Id;
		}

		void Login(LineClient c, JObject j)
		{
			JSONPG_CtoS_GameServerLogin p = j.ToObject<JSONPG_CtoS_GameServerLogin>();
			Account a;
			ENUM_PlayerLogin_Result result = Host.CheckLogin(p.strAccountName, p.strPassword, out a);
			// A known account on another world is answered the world error before its password is checked.
			if (a != null && p.iWorldID != WorldID)
			{
				result = ENUM_PlayerLogin_Result.ENUM_PlayerLogin_WorldIDError;
			}
			else if (result == ENUM_PlayerLogin_Result.ENUM_PlayerLogin_Success)
			{
				c.AccountName = a.Name;
			}
			c.Send(new JSONPG_StoC_PlayerLoginResult { emResult = result });
		}

		void GetSlotBonus(LineClient c, JObject p)
		{
			int index = -1;
			lock (m_SlotsTaken)
			{
				HashSet<int> taken;
				if (!m_SlotsTaken.TryGetValue(Who(c), out taken))
				{
					taken = m_SlotsTaken[Who(c)] = new HashSet<int>();
				}
				if (taken.Count < SlotCount)
				{
					int pick = m_Random.Next(SlotCount - taken.Count);
					for (index = 0; taken.Contains(index) || pick-- > 0; index++)
					{
					}
					taken.Add(index);
				}
			}
			c.Send(new JSONPG_StoC_GetSlotBonusResult
			{
				emResult = index < 0 ? ENUM_GetSlotBonusResult.ENUM_GetSlotBonusRs_ProgressError : ENUM_GetSlotBonusResult.ENUM_GetSlotBonusRs_Success,
				iIndex = Math.Max(index, 0),
			});
		}

		void RefreshSlotBonus(LineClient c, JObject p)
		{
			lock (m_SlotsTaken)
			{
				m_SlotsTaken.Remove(Who(c));
			}
			Host.Log("game slot bonus board of " + Who(c) + " refreshed");
		}

		void GetCombatReplay(LineClient c, JObject j)
		{
			int combat = j.ToObject<JSONPG_CtoS_GetCombatReplay>().iCombatDBID;
			int def;
			bool found;
			lock (m_Combats)
			{
				found = m_Combats.TryGetValue(combat, out def);
			}
			c.Send(new JSONPG_StoC_CombatReplay { iCombatDBID = combat, iDefRoleDBID = def, bSuccess = found });
		}

		void RoleSetString(LineClient c, JObject j)
		{
			JSONPG_CtoS_RoleSetString p = j.ToObject<JSONPG_CtoS_RoleSetString>();
			int type = (int)p.emType;
			lock (m_RoleStrings)
			{
				Dictionary<int, string> d;
				if (!m_RoleStrings.TryGetValue(Who(c), out d))
				{
					d = m_RoleStrings[Who(c)] = new Dictionary<int, string>();
				}
				d[type] = p.strValue;
			}
			Host.Log("game role " + Who(c) + " string " + type + " = " + p.strValue);
		}
	}
}
