/*
 * Parses the Setting XML, from the Resources text asset or from Assets/Resources/Setting.txt on
 * disk, into server, data and user settings plus a template name-to-path map. Both readers parse
 * the same text once per section and replace all four fields. Until a read succeeds, the getters
 * return the starting values: unset settings and an empty map.
 */
using UnityEngine;
using System.Xml;
using System.Collections.Generic;
using System.IO;

public class SWDConfigReader
{
	private SWDServerSetting m_ServerSetting;
	private DataSetting m_DataSetting;
	private UserSetting m_UserSetting;
	private Dictionary<string , SWDTemplateSetting> m_TemplateSettings = new Dictionary<string,SWDTemplateSetting>();

	public SWDServerSetting GetServerConfig()
	{
		return m_ServerSetting;
	}

	public DataSetting GetDataConfig()
	{
		return m_DataSetting;
	}

	public UserSetting GetUserConfig()
	{
		return m_UserSetting;
	}

	public Dictionary<string , SWDTemplateSetting> GetTemplateSettings()
	{
		return m_TemplateSettings;
	}

	/// <summary>
	/// The four parses run in order, so an exception in a later one leaves the earlier fields
	/// already replaced.
	/// </summary>
	public void ReadConfig_FromResource()
	{
		TextAsset settringTextAsset = (TextAsset)Resources.Load( "Setting" , typeof( TextAsset ) );
		// A missing or empty Setting asset leaves the settings as they were.
		if ( settringTextAsset == null || settringTextAsset.text.Length == 0 )
		{
			Debug.LogError( "無法載入設定檔 : /Resource/Setting.txt" );
			return;
		}

		m_ServerSetting = GetServerSetting( settringTextAsset.text );
		m_DataSetting = GetDataSetting( settringTextAsset.text );
		m_UserSetting = GetUserSetting( settringTextAsset.text );
		m_TemplateSettings = covertTemplateSetting( settringTextAsset.text );
	}

	/// <summary>
	/// A missing file makes the StreamReader constructor throw before any field changes.
	/// </summary>
	public void ReadConfig_FromFile()
	{
		string fileName = Application.dataPath + "/Resources/Setting.txt";
		StreamReader re = new StreamReader( fileName );
		string text = re.ReadToEnd();
		re.Close();
		Debug.Log( "ReadConfig: " + fileName );

		m_ServerSetting = GetServerSetting( text );
		m_DataSetting = GetDataSetting( text );
		m_UserSetting = GetUserSetting( text );
		m_TemplateSettings = covertTemplateSetting( text );

	}

	/// <summary>
	/// Every part here is required: a missing ServerSetting node or child, or a non-numeric number,
	/// throws. A WorldID of 0 becomes 1.
	/// </summary>
	private SWDServerSetting GetServerSetting( string str )
	{
		SWDServerSetting setting = new SWDServerSetting();
		XmlDocument doc = new XmlDocument();
		doc.LoadXml( str );
		XmlNode LoadNode = doc.SelectSingleNode( "descendant::ServerSetting" );
		setting.ServerURL = LoadNode.SelectSingleNode( "descendant::ServerURL" ).InnerText;
		setting.ServerPort = int.Parse( LoadNode.SelectSingleNode( "descendant::ServerPort" ).InnerText );
		setting.Delay = int.Parse( LoadNode.SelectSingleNode( "descendant::Delay" ).InnerText );
		setting.Connect = int.Parse( LoadNode.SelectSingleNode( "descendant::Connect" ).InnerText );
		setting.WorldID = int.Parse( LoadNode.SelectSingleNode( "descendant::WorldID" ).InnerText );
		if ( setting.WorldID == 0 ) setting.WorldID = 1;

		Debug.Log( "ServerURL:" + setting.ServerURL + " Port:" + setting.ServerPort + " WorldID:" + setting.WorldID );
		return setting;
	}

	/// <summary>
	/// DBF and Language are required; Assertbundles is optional, and Assertbundles_URL keeps its
	/// default when it is absent.
	/// </summary>
	private DataSetting GetDataSetting( string str )
	{
		DataSetting setting = new DataSetting();
		XmlDocument doc = new XmlDocument();
		doc.LoadXml( str );
		XmlNode LoadNode = doc.SelectSingleNode( "descendant::DataSetting" );
		setting.DBF_URL = LoadNode.SelectSingleNode( "descendant::DBF" ).InnerText;
		setting.Language_URL = LoadNode.SelectSingleNode( "descendant::Language" ).InnerText;
		XmlNode assertNode = LoadNode.SelectSingleNode( "descendant::Assertbundles" );
		if ( assertNode != null )
			setting.Assertbundles_URL = assertNode.InnerText;

		return setting;
	}

	private UserSetting GetUserSetting( string str )
	{
		UserSetting setting = new UserSetting();
		XmlDocument doc = new XmlDocument();
		doc.LoadXml( str );
		XmlNode LoadNode = doc.SelectSingleNode( "descendant::UserSetting" );
		setting.AccountName = LoadNode.SelectSingleNode( "descendant::AccountName" ).InnerText;
		setting.Password = LoadNode.SelectSingleNode( "descendant::Password" ).InnerText;
		return setting;
	}

	/// <summary>
	/// Each template element needs name and path children, and a repeated name makes Dictionary.Add
	/// throw.
	/// </summary>
	private Dictionary<string , SWDTemplateSetting> covertTemplateSetting( string str )
	{
		Dictionary<string , SWDTemplateSetting> dic = new Dictionary<string , SWDTemplateSetting>();
		XmlDocument doc = new XmlDocument();
		doc.LoadXml( str );
		XmlNodeList nodeList = doc.SelectNodes( "descendant::template" );
		for ( int i = 0; i < nodeList.Count; i++ )
		{
			SWDTemplateSetting templateSetting;
			templateSetting.name = nodeList.Item( i ).SelectSingleNode( "descendant::name" ).InnerText;
			templateSetting.path = nodeList.Item( i ).SelectSingleNode( "descendant::path" ).InnerText;
			dic.Add( templateSetting.name , templateSetting );
		}
		return dic;
	}

}
