// Stands in for the game's packet numbers and result codes (copied from the client's PacketID and enums, not referenced).
namespace ServerStandIn
{
	public static class Packets
	{
		public const int CtoS_GMCommand = 20;
		public const int CtoS_GetServerNowTime = 22;
		public const int StoC_ServerNowTime = 23;
		public const int StoC_SystemMsg = 24;
		public const int StoC_FixSystemMsg = 25;
		public const int StoC_ZoneMsg = 26;
		public const int StoC_SimpleMsgBox = 30;
		public const int StoC_SimpleErrorMsgBox = 31;
		public const int StoC_CloseWaitPanel = 32;
		public const int CtoS_CreateAccount = 100;
		public const int StoC_CreateAccountResult = 101;
		public const int CtoS_PolicyLogin = 102;
		public const int StoC_CheckVersionAndLogin = 103;
		public const int CtoS_RetrieveAccount = 104;
		public const int StoC_RetrieveAccountResult = 105;
		public const int CtoS_GameServerLogin = 106;
		public const int StoC_PlayerLoginResult = 107;
		public const int CtoS_GetCombatReplay = 300;
		public const int StoC_CombatReplay = 301;
		public const int CtoS_SendMood = 302;
		public const int CtoS_RoleSetString = 400;
		public const int CtoS_GetSlotBonus = 650;
		public const int StoC_GetSlotBonusResult = 651;
		public const int CtoS_RefreshSlotBonus = 652;

		// ENUM_CreateAccount_Result
		public const int CreateAccount_Success = 0;
		public const int CreateAccount_AccountNameError = 4;
		public const int CreateAccount_PasswordError = 6;
		public const int CreateAccount_AccountExist = 8;
		// ENUM_PlayerLogin_Result
		public const int Login_Success = 0;
		public const int Login_SIDPasswordError = 5;
		public const int Login_LoginTypeError = 6;
		public const int Login_WorldIDError = 8;
		public const int Login_AccountNotExist = 10;
		public const int Login_PasswordError = 11;
		// ENUM_LoginType, ENUM_OpenIDType
		public const int LoginType_Normal = 0;
		public const int OpenID_Facebook = 2;
		// ENUM_GetSlotBonusResult
		public const int SlotBonus_Success = 0;
		public const int SlotBonus_ProgressError = 1;
		// ENUM_SystemMsgType
		public const int SystemMsg_Bulletin = 0;
	}
}
