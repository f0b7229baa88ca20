/*
 * Static, process-wide state for resource loading: language, resource type, client version, login
 * identifiers, operator type and a running byte total of downloads. TransferURL_ForVerion tags a
 * download URL with a version query, and ShowDownLoadSize reports whatever callers have added to
 * DownLoadSize.
 */
using UnityEngine;

public static class C_ResourceControl
{
	#region Data
	public static bool DBF_Encode = true;
	public static ENUM_ResourceType NowResourceType;

	public static ENUM_LanguageType NowLanguageType
	{
		get
		{
			// Detection runs only while the stored value is Null and writes its pick back, so
			// later reads return the stored value. Any Chinese system language maps to ZHTW, and
			// every other language maps to EN.
			if ( Project2App.GetGameSystemData().languageType == ENUM_LanguageType.ENUM_LanguageType_Null )
			{
				SystemLanguage slType = Application.systemLanguage;
				switch ( slType )
				{
					case SystemLanguage.Chinese:
						Project2App.GetGameSystemData().languageType = ENUM_LanguageType.ENUM_LanguageType_ZHTW;
						break;
					default:
						Project2App.GetGameSystemData().languageType = ENUM_LanguageType.ENUM_LanguageType_EN;
						break;
				}
			}
			return Project2App.GetGameSystemData().languageType;
		}
	}

	#endregion
	
	#region 下載路徑的設定
	public static string Setting_Http_Url = "172.18.107.32/KLMWeb/Setting.config";
	#endregion

	#region Version檢查
	public static string ClientVersion = "2012-09-25";
	public static int ClientVersionInt;
	#endregion

	#region 登入資訊相關
	public static string LoginID = string.Empty;
	public static string SID = string.Empty;
	#endregion

	public static string NowOperatorType = "TEST";

	#region Debug
	public static long DownLoadSize;
	#endregion

	public static string TransferURL_ForVerion( string OrgURL , string strTime )
	{
		string strURL = OrgURL;
		if ( strTime == null || strTime.Length == 0 )
		{
			Debug.LogWarning( "下載資源[" + strURL + "]檔案時間無法取得,使用Client版本時間[" + ClientVersion + "]" );
			
			strURL = strURL + "?" + ClientVersion;
		}
		else
		{
			string strFileTime = strTime.Replace( " " , "_" );
			// A time in the form yyyy-MM-dd HH:mm:ss is 19 characters and becomes
			// yyyy-MM-dd_HH:mm:ss. Any other length falls back to ClientVersion.
			if ( strFileTime.Length != 19 )
			{
				Debug.LogWarning( "下載資源[" + strURL + "]檔案時間不正確[" + strFileTime + "],使用Client版本時間[" + ClientVersion + "]" );
				
				strURL = strURL + "?" + ClientVersion;
			}
			else
			{
				strURL = strURL + "?" + strFileTime;
			}
		}
		return strURL;
	}
	public static int GetClientVersion_Int( string strClientVersion )
	{
		if ( strClientVersion == null || strClientVersion.Length == 0 )
			return 0;
		
		string strVersion = strClientVersion.Replace( " " , string.Empty );
		strVersion = strVersion.Replace( "-" , string.Empty );
		strVersion = strVersion.Replace( ":" , string.Empty );
		// Stripping spaces, dashes and colons turns yyyy-MM-dd HH:mm:ss into 14 digits, and the
		// first 10 (yyyyMMddHH) are kept so the value fits an int. Input under 10 characters after
		// stripping makes Substring throw, and non-digits give 0.
		strVersion = strVersion.Substring( 0 , 10 );
		
		int iReturn = 0;
		int.TryParse( strVersion , out iReturn );
		
		return iReturn;
	}

	public static void ShowDownLoadSize()
	{
		float  mbDown = DownLoadSize / ( 1024f * 1024f );
		
		Debug.Log( "DownLoadSize [" + DownLoadSize + "]Bytes [" + mbDown + "] MB" );
	}
}
