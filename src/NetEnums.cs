/// <summary>
/// Enums shared by the login packets: message box kinds, login types, open id providers and the
/// result codes of account creation, player login and slot bonuses. Success is 0 in each result
/// enum, so a default value reads as success, and ENUM_OpenID_Null (0) names no provider.
/// JsonSlot_ClientLogin tests only for ENUM_PlayerLogin_Success and hands every other player-login
/// code to LoginState's fault handler.
/// </summary>
public enum ENUM_MessageBoxType
{
	OK,
}

public enum ENUM_LoginType
{
	ENUM_LoginType_Normal,
}

public enum ENUM_OpenIDType
{
	ENUM_OpenID_Null,
	ENUM_OpenID_Google,
	ENUM_OpenID_Facebook,
	ENUM_OpenID_Apple,
}

public enum ENUM_CreateAccount_Result
{
	ENUM_CreateAccount_Success,
	ENUM_CreateAccount_GetClientFail,
	ENUM_CreateAccount_CheckFrequentlyFail,
	ENUM_CreateAccount_CheckStateFail,
	ENUM_CreateAccount_AccountNameError,
	ENUM_CreateAccount_AutoCreateError,
	ENUM_CreateAccount_PasswordError,
	ENUM_CreateAccount_QueryError,
	ENUM_CreateAccount_AccountExist,
	ENUM_CreateAccount_DBCreateError,
	ENUM_CreateAccount_ServerShutdown,
}

// GetClientFail..ComputerNameFail is the range whose message carries the error number.
public enum ENUM_PlayerLogin_Result
{
	ENUM_PlayerLogin_Success,
	ENUM_PlayerLogin_GetClientFail,
	ENUM_PlayerLogin_QueryError,
	ENUM_PlayerLogin_CreateAccountFail,
	ENUM_PlayerLogin_SIDPasswordNotExist,
	ENUM_PlayerLogin_SIDPasswordError,
	ENUM_PlayerLogin_LoginTypeError,
	ENUM_PlayerLogin_OpenIDNotExist,
	ENUM_PlayerLogin_WorldIDError,
	ENUM_PlayerLogin_ComputerNameFail,
	ENUM_PlayerLogin_AccountNotExist,
	ENUM_PlayerLogin_PasswordError,
	ENUM_PlayerLogin_Banned,
	ENUM_PlayerLogin_LoginLockEnable,
	ENUM_PlayerLogin_ServerShutdown,
	ENUM_PlayerLogin_ConnectionsFull,
	ENUM_PlayerLogin_LoginDuplicate_AccountLock,
	ENUM_PlayerLogin_LoginDuplicate_CliLock,
	ENUM_PlayerLogin_LoginDuplicate_DBLock,
}

public enum ENUM_GetSlotBonusResult
{
	ENUM_GetSlotBonusRs_Success,
	ENUM_GetSlotBonusRs_ProgressError,
}
