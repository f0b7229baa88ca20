// The settings that Project2ConfigReader (ConnectSetting.xml) and SWDConfigReader (Setting.txt) fill.

public class OperatorSetting
{
	public string Language = string.Empty;
	public string ConnectSettingURL = string.Empty;
	public string ResourceType = "0";
}

// The policy, web and patch settings are structs: unread (no settings file came), their strings are null.
public struct PolicyServerSetting
{
	public string ServerIP;
	public int ServerPort;
	public int State;
}

public class ServerSetting
{
	public string ServerURL = string.Empty;
	public int ServerPort;
	public int Delay;
	public int Connect;
	public int WorldID;
	public string ID = string.Empty;
	public string Password = string.Empty;
}

public struct WebServerSetting
{
	public string ServerURL;
}

public struct PatchServerSetting
{
	public string ServerURL;
}

public struct TemplateSetting
{
	public string name;
	public string path;
}

public class SWDServerSetting
{
	public string ServerURL = string.Empty;
	public int ServerPort;
	public int Delay;
	public int Connect;
	public int WorldID;
}

public class DataSetting
{
	public string DBF_URL = string.Empty;
	public string Language_URL = string.Empty;
	public string Assertbundles_URL = string.Empty;
}

public class UserSetting
{
	public string AccountName = string.Empty;
	public string Password = string.Empty;
}

public struct SWDTemplateSetting
{
	public string name;
	public string path;
}
