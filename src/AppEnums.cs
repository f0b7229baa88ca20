/// <summary>
/// The build the app runs as (an inspector field of Project2App).
/// </summary>
public enum ENUM_GameVersion
{
    ENUM_Debug,
    ENUM_GameVersion_Develop,
    ENUM_GameVersion_Australia,
}

/// <summary>
/// IDs of the messages sent through GameFramework.MessageService.
/// </summary>
public enum ENUM_MessageID
{
    CHANGE_STATE,
}

/// <summary>
/// Why the app went to DisconnectState.
/// </summary>
public enum ENUM_DisconnectType
{
    ENUM_DisconnectType_Null,
    ENUM_DisconnectType_NoInternet,
    ENUM_DisconnectType_NoConnectSetting,
}
