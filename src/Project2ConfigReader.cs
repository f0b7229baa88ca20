/*
 * Reads the connection configuration XML and exposes the policy, web, patch and game server
 * settings parsed from it. ReadConfig is a coroutine. It loads the bundled ConnectSetting asset
 * and asks GetConnectSettingURL whether the operator section names a remote copy. It then parses
 * either the bundled text or the downloaded copy. ReadSetting fills the shared fields and may
 * replace the main server set with a review set, so the getters return unset values until
 * ReadConfig has finished.
 */
using UnityEngine;
using System.Xml;
using System.Collections;
using System.Collections.Generic;

public class Project2ConfigReader
{
	/// <summary>
	/// Set in GetConnectSettingURL from the matched remote entry, then compared with a review
	/// node's Version; unchanged when no entry matches.
	/// </summary>
	public static string ClientVersion = string.Empty;

	/// <summary>
	/// One group of the three server settings, plus the Version string used to match a review
	/// group.
	/// </summary>
	private class ServerInfo
	{
		public string m_Version;
		public PolicyServerSetting m_PolicyServerSetting;
		public WebServerSetting	m_WebServerSetting;
		public PatchServerSetting m_PatchServerSetting;
	}

	/// <summary>
	/// The group the getters read; CheckReviewVersion may replace this reference with a review
	/// group.
	/// </summary>
	private ServerInfo m_MainServerInfo = new ServerInfo();
	private ServerSetting m_ServerSetting;
	private ServerInfo m_iOSReviewServerInfo;
	private ServerInfo m_AndroidReviewServerInfo;

	public PolicyServerSetting GetPolicyServerSetting()
	{
		return m_MainServerInfo.m_PolicyServerSetting;
	}

	public WebServerSetting GetWebServerConfig()
	{
		return m_MainServerInfo.m_WebServerSetting;
	}

	public PatchServerSetting GetPatchServerConfig()
	{
		return m_MainServerInfo.m_PatchServerSetting;
	}

	public ServerSetting GetServerConfig()
	{
		return m_ServerSetting;
	}

	private string GetConnectSettingURL( string str )
	{

		OperatorSetting operatorSetting = GetOperatorSetting( str );

		// Empty when there is no OperatorSetting node or its value is empty; the caller then
		// parses the bundled text.
		if ( operatorSetting.ConnectSettingURL.Length == 0 )
		{
			return string.Empty;
		}

		XmlDocument doc = new XmlDocument();
		doc.LoadXml( str );
		XmlNode LoadWebNode = doc.SelectSingleNode( "descendant::LoadFromWebServer" );
		if ( LoadWebNode == null )
		{
			return string.Empty;
		}

		// The ConnectSettingURL value is used as an element name: e.g. TEST selects a TEST
		// descendant of LoadFromWebServer, whose ClientVersion and URL children are read. If
		// either child is missing, the code throws.
		XmlNode LoadNode = LoadWebNode.SelectSingleNode( "descendant::" + operatorSetting.ConnectSettingURL );
		if ( LoadNode == null )
		{
			return string.Empty;
		}

		ClientVersion = LoadNode.SelectSingleNode( "descendant::ClientVersion" ).InnerText;

		return LoadNode.SelectSingleNode( "descendant::URL" ).InnerText;

	}

	private OperatorSetting GetOperatorSetting( string str )
	{
		OperatorSetting setting = new OperatorSetting();
		XmlDocument OperatorSettingDoc = new XmlDocument();
		OperatorSettingDoc.LoadXml( str );

		XmlNode settingNode = OperatorSettingDoc.SelectSingleNode( "descendant::OperatorSetting" );

		if ( settingNode != null )
		{
			setting.Language = settingNode.SelectSingleNode( "descendant::Language" ).InnerText;
			setting.ConnectSettingURL = settingNode.SelectSingleNode( "descendant::ConnectSettingURL" ).InnerText;
			setting.ResourceType = settingNode.SelectSingleNode( "descendant::ResourceType" ).InnerText;

			// The value XX leaves NowOperatorType as it was; any other value, including empty
			// text, becomes the operator type.
			if ( setting.ConnectSettingURL != "XX" )
			{
				C_ResourceControl.NowOperatorType = setting.ConnectSettingURL;
			}

			// Any value but "0" switches the global resource type to RunTime; "0" leaves it
			// unchanged rather than resetting it.
			if ( setting.ResourceType != "0" )
			{
				C_ResourceControl.NowResourceType = ENUM_ResourceType.RunTime;
			}
		}
		else
		{
			// Without the node the globals are left unchanged, and the empty ConnectSettingURL
			// makes the caller use the bundled text.
			setting.Language = string.Empty;
			setting.ConnectSettingURL = string.Empty;
			setting.ResourceType = "0";
		}

		DalvitixDebug.Log( "營運商資訊: 語言[" + setting.Language + "] SettingURL[" + setting.ConnectSettingURL + "] 打包設定[" + C_ResourceControl.NowOperatorType + "]" );

		return setting;

	}

	public IEnumerator ReadConfig()
	{
		TextAsset settringTextAsset = ( TextAsset ) Resources.Load( "ConnectSetting" , typeof( TextAsset ) );

		yield return 0;

		string setting_url = GetConnectSettingURL( settringTextAsset.text );

		if ( Debug.isDebugBuild )
		{
			Debug.LogWarning( "連線IP:" + setting_url );
		}

		// No remote entry, so the bundled text is parsed and the coroutine ends without a
		// download.
		if ( setting_url.Length == 0 )
		{
			ReadSetting( settringTextAsset.text );
			yield break;
		}

		// Appends the local time, formatted dd/MM/yyyy_HH:mm:ss, as a query, so each run requests
		// a different URL.
		setting_url += string.Format( "?{0:dd/MM/yyyy_HH:mm:ss}" , System.DateTime.Now );

		if ( Debug.isDebugBuild )
		{
			DalvitixDebug.Log( MsgLv.ENUM_Login , "Read ConnectSetting From URL:" + setting_url );
		}

		WWW www_setting_url = new WWW( setting_url );
		yield return www_setting_url;

		// On a download error only the error is logged; ReadSetting is skipped and the server
		// fields keep their previous values.
		if ( www_setting_url.isDone )
		{
			if ( www_setting_url.error == null )
			{
				C_ResourceControl.DownLoadSize += www_setting_url.size;

				ReadSetting( www_setting_url.text );
			}
			else
			{
				Debug.LogError( "ReadConfig error =>" + www_setting_url.error );
			}
		}
	}

	public void ReadSetting( string text )
	{

		// Drops any characters before the XML declaration so LoadXml starts at it. Index 0 or no
		// declaration leaves the text unchanged.
		int start_index = text.IndexOf( "<?xml" );

		if ( start_index > 0 )
		{
			text = text.Substring( start_index );
		}

		// Parsed once from the full text and kept outside the server groups, so a review swap does
		// not change it.
		m_ServerSetting = GetServerSetting( text );

		ReadServerInfo( text , m_MainServerInfo );

		// Only the AndroidReview node is read. If it is absent, the field keeps its previous
		// value, which is null on the first read.
		ReadReviewServerInfo( text , "AndroidReview" , ref m_AndroidReviewServerInfo );

		// The review servers replace the main servers only when ClientVersion, read from the
		// bundled ConnectSetting, equals the review node's Version.
		CheckReviewVersion( ClientVersion , m_AndroidReviewServerInfo );
	}

	/// <summary>
	/// Works on whatever text it gets: the whole file for the main group, or one rewrapped review
	/// node.
	/// </summary>
	private void ReadServerInfo( string text , ServerInfo pMainServerInfo )
	{
		pMainServerInfo.m_PolicyServerSetting = GetPolicyServerSetting( text );
		pMainServerInfo.m_WebServerSetting = GetWebServerSetting( text );
		pMainServerInfo.m_PatchServerSetting = GetPatchServerSetting( text );

	}

	private void ReadReviewServerInfo( string text , string NodeName , ref ServerInfo pServerInfo )
	{
		XmlDocument doc = new XmlDocument();
		doc.XmlResolver = null;
		doc.LoadXml( text );
		XmlNode versionNode = doc.SelectSingleNode( "descendant::" + NodeName );

		if ( versionNode == null )
		{
			return;
		}

		// A fresh group replaces any earlier one; its Version stays null when the node has no
		// Version child.
		pServerInfo = new ServerInfo();

		if ( versionNode.SelectSingleNode( "descendant::Version" ) != null )
		{
			pServerInfo.m_Version = versionNode.SelectSingleNode( "descendant::Version" ).InnerText;
		}

		// Rewraps the node's inner XML under a root of the same name, e.g.
		// <AndroidReview>...</AndroidReview>, so the searches below see only the review section.
		string strXMLdata = string.Format( "<{0}>{1}</{2}>" , NodeName , versionNode.InnerXml , NodeName );

		ReadServerInfo( strXMLdata , pServerInfo );
	}

	/// <summary>
	/// Swaps only when a review group exists and its Version equals the given string exactly; any
	/// difference keeps the main group.
	/// </summary>
	private void CheckReviewVersion( string Version , ServerInfo pServerInfo )
	{
		if ( pServerInfo == null )
		{
			return;
		}

		if ( Version != pServerInfo.m_Version )
		{
			return;
		}

		m_MainServerInfo = pServerInfo;

		Debug.Log( "切換為ReviewServer" );

		Project2App.instance.iOSReviewFlag = true;

	}

	/// <summary>
	/// With no PolicyServer node the result is an empty IP and zeros. If the node exists, a missing
	/// or non-numeric IP, Port or State child throws.
	/// </summary>
	private PolicyServerSetting GetPolicyServerSetting( string str )
	{
		PolicyServerSetting setting = new PolicyServerSetting();
		XmlDocument doc = new XmlDocument();
		doc.XmlResolver = null;
		doc.LoadXml( str );
		XmlNode LoadNode = doc.SelectSingleNode( "descendant::PolicyServer" );
		if ( LoadNode != null )
		{
			setting.ServerIP = LoadNode.SelectSingleNode( "descendant::IP" ).InnerText;
			setting.ServerPort = int.Parse( LoadNode.SelectSingleNode( "descendant::Port" ).InnerText );
			setting.State = int.Parse( LoadNode.SelectSingleNode( "descendant::State" ).InnerText );
		}
		else
		{
			setting.ServerIP = string.Empty;
			setting.ServerPort = 0;
			setting.State = 0;
		}

		if ( Debug.isDebugBuild )
		{
			DalvitixDebug.Log( "PolicyServer IP:" + setting.ServerIP + " Port:" + setting.ServerPort + " State:" + setting.State );
		}

		return setting;
	}

	/// <summary>
	/// With no ServerSetting node the new object is returned unfilled. Once the node exists,
	/// ServerURL, ServerPort, Delay, Connect and WorldID are required, while ID and Password
	/// default to empty. A WorldID of 0 becomes 1.
	/// </summary>
	private ServerSetting GetServerSetting( string str )
	{
		ServerSetting setting = new ServerSetting();
		XmlDocument doc = new XmlDocument();
		doc.XmlResolver = null;
		doc.LoadXml( str );
		XmlNode LoadNode = doc.SelectSingleNode( "descendant::ServerSetting" );

		if ( LoadNode == null )
		{
			return setting;
		}

		setting.ServerURL = LoadNode.SelectSingleNode( "descendant::ServerURL" ).InnerText;
		setting.ServerPort = int.Parse( LoadNode.SelectSingleNode( "descendant::ServerPort" ).InnerText );
		setting.Delay = int.Parse( LoadNode.SelectSingleNode( "descendant::Delay" ).InnerText );
		setting.Connect = int.Parse( LoadNode.SelectSingleNode( "descendant::Connect" ).InnerText );
		setting.WorldID = int.Parse( LoadNode.SelectSingleNode( "descendant::WorldID" ).InnerText );

		setting.ID = string.Empty;
		if ( LoadNode.SelectSingleNode( "descendant::ID" ) != null )
		{
			setting.ID = LoadNode.SelectSingleNode( "descendant::ID" ).InnerText;
		}

		setting.Password = string.Empty;
		if ( LoadNode.SelectSingleNode( "descendant::Password" ) != null )
		{
			setting.Password = LoadNode.SelectSingleNode( "descendant::Password" ).InnerText;
		}

		if ( setting.WorldID == 0 )
		{
			setting.WorldID = 1;
		}


		DalvitixDebug.Log( MsgLv.ENUM_NetWork , "ServerURL:" + setting.ServerURL + " Port:" + setting.ServerPort + " WorldID:" + setting.WorldID );

		return setting;
	}

	private WebServerSetting GetWebServerSetting( string str )
	{
		WebServerSetting setting = new WebServerSetting();
		XmlDocument doc = new XmlDocument();
		doc.XmlResolver = null;
		doc.LoadXml( str );
		// A missing WebServer node logs an error and returns the unfilled object; if the node
		// exists, its URL child is required.
		XmlNode LoadNode = doc.SelectSingleNode( "descendant::WebServer" );

		if ( LoadNode == null )
		{
			Debug.LogError( "還沒有設定WebServer的資訊" );
			return setting;
		}

		setting.ServerURL = LoadNode.SelectSingleNode( "descendant::URL" ).InnerText;


		if ( Debug.isDebugBuild )
		{
			DalvitixDebug.Log( MsgLv.ENUM_NetWork , "WebServerURL:" + setting.ServerURL );
		}

		return setting;

	}

	private PatchServerSetting GetPatchServerSetting( string str )
	{
		PatchServerSetting setting = new PatchServerSetting();
		XmlDocument doc = new XmlDocument();
		doc.XmlResolver = null;
		doc.LoadXml( str );
		// Follows the same rules as the WebServer reader and logs the same error text when the
		// node is missing.
		XmlNode LoadNode = doc.SelectSingleNode( "descendant::PatchServer" );

		if ( LoadNode == null )
		{
			Debug.LogError( "還沒有設定WebServer的資訊" );
			return setting;
		}

		setting.ServerURL = LoadNode.SelectSingleNode( "descendant::URL" ).InnerText;

		if ( Debug.isDebugBuild )
		{
			DalvitixDebug.Log( MsgLv.ENUM_NetWork , "PatchServerURL:" + setting.ServerURL );
		}

		return setting;
	}

	/// <summary>
	/// Maps each template element's name to its path; a repeated name makes Dictionary.Add throw.
	/// </summary>
	private Dictionary<string , TemplateSetting> covertTemplateSetting( string str )
	{
		Dictionary<string , TemplateSetting> dic = new Dictionary<string , TemplateSetting>();
		XmlDocument doc = new XmlDocument();
		doc.LoadXml( str );
		XmlNodeList nodeList = doc.SelectNodes( "descendant::template" );
		for ( int i = 0; i < nodeList.Count; i++ )
		{
			TemplateSetting templateSetting;
			templateSetting.name = nodeList.Item( i ).SelectSingleNode( "descendant::name" ).InnerText;
			templateSetting.path = nodeList.Item( i ).SelectSingleNode( "descendant::path" ).InnerText;
			dic.Add( templateSetting.name , templateSetting );
		}
		return dic;
	}

	/// <summary>
	/// Overwrites the Resources file with its .tmp sibling; File.Copy throws if the .tmp file is
	/// absent.
	/// </summary>
	private void CopyConfig( string FileName )
	{
		string AssetsPath = Application.dataPath;
		string ResourcesPath = AssetsPath + "//Dalvitix Assets//Resources//" + FileName;
		string ResourcesPath_tmp = ResourcesPath + ".tmp";
		Debug.Log( "CopyConfig From[" + ResourcesPath_tmp + "] To[" + ResourcesPath + "]" );

		System.IO.File.Copy( ResourcesPath_tmp , ResourcesPath , true );
	}

	private void DelConfig( string FileName )
	{
		string AssetsPath = Application.dataPath;
		string ResourcesPath = AssetsPath + "//Dalvitix Assets//Resources//" + FileName;

		Debug.Log( "DelConfig [" + ResourcesPath + "]" );

		System.IO.File.Delete( ResourcesPath );
	}

	/// <summary>
	/// Returns true only when the Setting element carries a version attribute equal to Version.
	/// Otherwise it deletes ConnectSetting.xml, copies the .tmp file into its place and returns
	/// false. A text with no Setting element throws on the attribute access.
	/// </summary>
	private bool CheckVersion( string Version , string str )
	{
		XmlDocument doc = new XmlDocument();
		doc.LoadXml( str );
		XmlNode LoadNode = doc.SelectSingleNode( "descendant::Setting" );
		bool blVersionOK = true;
		if ( LoadNode.Attributes[ "version" ] == null )
		{
			blVersionOK = false;
		}
		else if ( Version != LoadNode.Attributes[ "version" ].Value )
		{
			blVersionOK = false;
		}

		if ( blVersionOK == true )
			return true;

		DelConfig( "ConnectSetting.xml" );
		CopyConfig( "ConnectSetting.xml" );

		return false;
	}
}
