using System.Collections;
using UnityEngine;

public delegate void LoadUrlDone( bool bSuccess, string Text );

public partial class Project2App
{
	/// <summary>
	/// Asks the web server of the settings for url (a path), posting field=value when a field is
	/// given; callBack gets the answer text, or the error, on the main thread.
	/// </summary>
	public void LoadDataFromWebServer( string url, string field, string value, LoadUrlDone callBack )
	{
		StartCoroutine(LoadUrl(m_ConfigReader.GetWebServerConfig().ServerURL + url, field, value, callBack));
	}

	private IEnumerator LoadUrl( string url, string field, string value, LoadUrlDone callBack )
	{
		WWW www;
		if (string.IsNullOrEmpty(field))
		{
			www = new WWW(url);
		}
		else
		{
			WWWForm form = new WWWForm();
			form.AddField(field, value);
			www = new WWW(url, form);
		}
		yield return www;

		bool bSuccess = string.IsNullOrEmpty(www.error);
		callBack(bSuccess, bSuccess ? www.text : www.error);
	}

	/// <summary>
	/// Asks the policy server for the account bound to an open ID, connecting first when needed;
	/// the answer goes to JsonSlot_ClientLogin.
	/// </summary>
	public void TryToRetrieveAccount( ENUM_OpenIDType openIDType, string openID )
	{
		if (!serverSevice.IsConnectToPolicyServer())
		{
			PolicyServerSetting setting = GetPolicyServerSetting();
			serverSevice.SetPolicyServerConnectServerInfo(setting.ServerIP, setting.ServerPort);
			serverSevice.ConnectToPolicyServer();
		}
		JsonSlot_ClientLogin.RetrieveAccount_FromPolicyServer(openIDType, openID);
	}
}
