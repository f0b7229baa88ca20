/// <summary>
/// Ids of the JSON packets, grouped by area in hundreds. Each packet class carries the same value
/// in its PKID field. CtoS ids go from client to server and StoC ids come back, and an answer is
/// usually one above its request, as in 100/101 and 300/301.
/// </summary>
public enum PacketID
{
	ENUM_JSONPG_CtoS_GMCommand = 20,
	ENUM_JSONPG_CtoS_GetServerNowTime = 22,
	ENUM_JSONPG_StoC_ServerNowTime = 23,
	ENUM_JSONPG_StoC_SystemMsg = 24,
	ENUM_JSONPG_StoC_FixSystemMsg = 25,
	ENUM_JSONPG_StoC_ZoneMsg = 26,

	ENUM_JSONPG_StoC_SimpleMsgBox = 30,
	ENUM_JSONPG_StoC_SimpleErrorMsgBox = 31,
	ENUM_JSONPG_StoC_CloseWaitPanel = 32,

	ENUM_JSONPG_CtoS_CreateAccount = 100,
	ENUM_JSONPG_StoC_CreateAccountResult = 101,
	ENUM_JSONPG_CtoS_PolicyLogin = 102,
	ENUM_JSONPG_StoC_CheckVersionAndLogin = 103,
	ENUM_JSONPG_CtoS_RetrieveAccount = 104,
	ENUM_JSONPG_StoC_RetrieveAccountResult = 105,
	ENUM_JSONPG_CtoS_GameServerLogin = 106,
	ENUM_JSONPG_StoC_PlayerLoginResult = 107,

	ENUM_JSONPG_CtoS_GetCombatReplay = 300,
	ENUM_JSONPG_StoC_CombatReplay = 301,
	ENUM_JSONPG_CtoS_SendMood = 302,

	ENUM_JSONPG_CtoS_RoleSetString = 400,

	ENUM_JSONPG_CtoS_GetSlotBonus = 650,
	ENUM_JSONPG_StoC_GetSlotBonusResult = 651,
	ENUM_JSONPG_CtoS_RefreshSlotBonus = 652,
}
