// The data area's enums: resource kinds and locations, languages, template and role data codes.

public enum ENUM_AssetLocation
{
	DIRECT,
	Resource,
	AssetBundle,
}

/// <summary>
/// DBF and Language are the two kinds that StartGame preloads before InitResourceDB, and only when
/// resources come at run time.
/// </summary>
public enum ENUM_GameResourceType
{
	DBF,
	Language,
	Sound,
	Scene,
	Texture,
	Character,
}

// RESOURCE_Local is the default, which a ResourceType of "0" in ConnectSetting keeps.
public enum ENUM_ResourceType
{
	RESOURCE_Local,
	Developer,
	/// <summary>
	/// RunTime is the only value under which StartGame fetches the patch server's listing, preloads
	/// tables and downloads new resources; the other two values go straight to InitResourceDB.
	/// </summary>
	RunTime,
}

public enum ENUM_LanguageType
{
	/// <summary>
	/// Null is 0, so a default ENUM_LanguageType names no language.
	/// </summary>
	ENUM_LanguageType_Null,
	ENUM_LanguageType_ZHTW,
	ENUM_LanguageType_ZHCN,
	ENUM_LanguageType_EN,
}

public enum ENUM_PaymentType
{
	Null,
	Normal,
}

// Values below 10 are system messages (shown during battles too).
public enum ENUM_FixSystemMsgType
{
	ENUM_FixSysMsg_ServerShutdown = 0,
	ENUM_FixSysMsg_ServerShutdown1 = 1,
	ENUM_FixSysMsg_ServerShutdown10 = 2,
	ENUM_FixSysMsg_DisconnectBySelf = 3,
	ENUM_FixSysMsg_EvilKC = 4,
	/// <summary>
	/// Values jump from 4 to 10, so no member has a value from 5 to 9.
	/// </summary>
	ENUM_FixSysMsg_Gacha = 10,
	ENUM_FixSysMsg_Gacha_CitizenChip = 11,
	ENUM_FixSysMsg_CitizenEvolution = 12,
	ENUM_FixSysMsg_VisitorEmploy = 13,
	ENUM_FixSysMsg_PVEPass = 14,
	ENUM_FixSysMsg_EventPass = 15,
}

public enum ENUM_SystemMsgType
{
	ENUM_SystemMsg_Bulletin,
}

public enum ENUM_ItemMallServiceType
{
	ENUM_IMService_Item_Normal,
	ENUM_IMService_AddMax_Worker,
	ENUM_IMService_AddMax_Citizen,
	ENUM_IMService_AddMax_BarrackStarLv,
}

public enum ENUM_MoneyType
{
	ENUM_MoneyType_Diamond,
	ENUM_MoneyType_Priceless,
}

public enum ENUM_ResourceMaxType
{
	ENUM_ResourceMax_Worker,
	ENUM_ResourceMax_Citizen,
	ENUM_ResourceMax_BarrackStarLv,
}

public enum ENUM_BuildingState
{
	ENUM_BuildingState_Normal,
	ENUM_BuildingState_Upgrade,
}

public enum ENUM_GiftType
{
	ENUM_GiftType_Gold,
	ENUM_GiftType_Soul,
	ENUM_GiftType_Diamond,
	ENUM_GiftType_Item,
	ENUM_GiftType_Citizen,
}

public enum ENUM_Achievement_ID
{
	/// <summary>
	/// Ids start at 1, so the default value 0 matches no member.
	/// </summary>
	PlayerLv = 1,
	OneCitizenLv = 2,
}

public enum ENUM_Achievement_State
{
	InProgress,
	Achieved,
	FinishLastStage,
}

public enum ENUM_EvilState
{
	ENUM_EvilState_Normal,
	ENUM_EvilState_ReadyToEvil,
	ENUM_EvilState_Evil,
}

public enum ENUM_RoleSyncType
{
	/// <summary>
	/// The only kind there is, sent together with a string by JsonSlot_RoleSync.RoleSetString.
	/// </summary>
	ENUM_RoleSyncType_Country,
}

public enum ENUM_UnitType
{
	ENUM_UnitType_Building,
	ENUM_UnitType_Castle,
	ENUM_UnitType_Barrack,
	ENUM_UnitType_Bunker,
}

public enum ENUM_ResourceIconAnimateType
{
	ENUM_ResourceIconAnimateType_1,
	ENUM_ResourceIconAnimateType_2,
	ENUM_ResourceIconAnimateType_3,
}

public enum ENUM_BARRACK_MERCENARY_SLOT_TYPE
{
	LOCK,
	ADD,
	HIRED,
}

/// <summary>
/// Categories passed to DalvitixDebug.Log: the startup steps log under ENUM_LoadTime, and restart
/// and logout under ENUM_Login.
/// </summary>
public enum MsgLv
{
	ENUM_Login,
	ENUM_NetWork,
	ENUM_DBF,
	ENUM_LoadTime,
	ENUM_MainScene,
	ENUM_AreaSys,
	ENUM_Mood,
	ENUM_Notifi,
	ENUM_UIRoot,
	ENUM_UserGuide,
}
