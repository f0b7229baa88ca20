/*
 * Offers one of the device's Google account emails to link to a saved game during login.
 * CheckNeedShowMenu puts the device's Google emails into m_EmailDataList and asks the server about
 * the first one at once. WaitTimeToAskRetrieveAccount asks about the rest once the policy server
 * is connected. Each answer comes back through RetrieveAccountResult, which moves its entry out of
 * ASK. When every entry has an answer, the menu offers the retrievable addresses, or else the new
 * ones: it chooses automatically when one is left and shows the menu when there are two or more.
 * Confirming or dismissing saves a flag, and Close hands control back to LoginState.
 */
using System ;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;

using UnityEngine;

using PastelStudios.Unity.Plugin;

/// <summary>
/// A singleton, so EmailInfoSlot can reach the current choice through EmailChooseMenu.instance.
/// </summary>
[PrefabAttribute( @"Prefabs/HUD/Menu/EmailChooseMenu" )]
public class EmailChooseMenu : Singleton<EmailChooseMenu>
{

	public tk2dUIItem m_CloseButton ;
	public tk2dUIItem m_OpenEmailListButton ;
	
	public tk2dUIItem m_OkButton ;
	public tk2dUIItem m_CancelButton ;
	
	/// <summary>
	/// List panel toggled by m_OpenEmailListButton and hidden again whenever an address is picked.
	/// </summary>
	public GameObject m_EmailListObj ;
	
	public TextMesh m_CurrentEmailText ;
	public SmartTextMesh m_TitleText ;

	/// <summary>
	/// Menu body, kept hidden by Open and shown only by InitEmailData when two or more addresses
	/// remain to choose from.
	/// </summary>
	public GameObject m_MenuObj ;
	
	/// <summary>
	/// Address the OK button commits; if it is not a key of m_EmailDataList, DetermineCurrentEmail
	/// logs an error and does nothing.
	/// </summary>
	public string m_CurrentEmail ;
	
	/// <summary>
	/// Highlight of the currently chosen list slot, switched off when another slot is chosen.
	/// </summary>
	private GameObject m_NowLight ;
	
	public PlayerEmailListController m_PlayerEmailListController ;
	
	public bool isTest = false ;
	
	/// <summary>
	/// Email 資料狀態
	/// </summary>
	enum ENUM_EMAIL_DATA_STATE
	{
		/// <summary>
		/// Every entry starts as ASK; RetrieveAccountResult turns it into CAN_RETRIEVE when the
		/// server reports success, or NEW when it does not.
		/// </summary>
		ASK ,
		NEW ,
		CAN_RETRIEVE ,
	} ;
	
	/// <summary>
	/// One entry per address, keyed by email in m_EmailDataList; openID_FB is filled in from the
	/// server answer.
	/// </summary>
	private class EmailData
	{
		public string email ;
		public ENUM_EMAIL_DATA_STATE emailState ;
		public string openID_FB ;
	}

	/// <summary>
	/// 使用者 email
	/// </summary>
	Dictionary< string ,EmailData > m_EmailDataList = new Dictionary< string ,EmailData >() ;

	protected virtual void Awake()
	{
		
	}
	
	// Use this for initialization
	void Start ()
	{
		InitPos() ;
		
		// Close and cancel both go through CloseMenu, which records that the player declined; OK
		// commits m_CurrentEmail instead.
		m_CloseButton.OnClickUIItem += CloseMenu ;
		
		
		m_CancelButton.OnClickUIItem += CloseMenu ;
		m_OpenEmailListButton.OnClickUIItem += ChangeEmailListEnable ;
		
		m_OkButton.OnClickUIItem += DetermineCurrentEmail ;
	}
	
	// Update is called once per frame
	void Update () 
	{
		
	}
	
	public override void Open()
	{
		base.Open() ;
		Dalvitix2DUtility.ChangeLayersRecursively( transform , "GUI" ) ;
		
		// Removing before adding keeps a single OnScroll subscription however many times Open
		// runs.
		m_PlayerEmailListController.m_ScrollableArea.OnScroll -= m_PlayerEmailListController.OnScroll ;
		m_PlayerEmailListController.m_ScrollableArea.OnScroll += m_PlayerEmailListController.OnScroll ;
		
		// Both panels start hidden, so nothing shows until the server answers have been collected.
		m_MenuObj.SetActive( false ) ;
		m_EmailListObj.SetActive( false ) ;
	}

	public override void OpenEX()
	{
		base.OpenEX() ;
	}
	
	public override void Close()
	{
		base.Close() ;
		
		this.gameObject.transform.localScale = new Vector3( 1 , 1 , 1 ) ;
		
		// Every close, whether from OK, cancel or an automatic choice, resumes login by asking
		// LoginState to retry the account lookup.
		LoginState l_LoginState = Project2App.instance.GetGameStateByName( "LoginState" ) as LoginState ;
		
		l_LoginState.TryToRetrieveAccount() ;
	}

	public override void CloseEX()
	{
		base.Close() ;
	}
	
	private void CloseMenu( tk2dUIItem clickedUIItem )
	{
		// Setting m_PassChooseNow and saving makes CheckNeedShowMenu return false on later runs,
		// so a dismissed menu is not offered again.
		Project2App.instance.m_GameDataManager.m_GameSystemData.m_PassChooseNow = true ;
		Project2App.instance.m_GameDataManager.SaveData() ;
		
		Close() ;
	}
	
	private void ChangeEmailListEnable( tk2dUIItem clickedUIItem )
	{
		bool l_FlagEnable = m_EmailListObj.activeInHierarchy ;
		
		// 先取得是否還在開啟狀態 再關閉
		
		m_EmailListObj.SetActive( ! l_FlagEnable ) ;
		
		if( l_FlagEnable )
		{
			// 如果還沒 return 表示是開啟的 可以關閉
			return ;
		}
		
		// List slots are built only the first time the panel opens; later openings reuse them.
		if( m_PlayerEmailListController.m_Created == false )
		{
			m_PlayerEmailListController.CreateListGraphics() ;
			m_PlayerEmailListController.UpdateListGraphics() ;
		}
	}

	/// <summary>
	/// 檢查是否要顯示 Menu 到偵測系統
	/// </summary>
	/// <returns><c>true</c> if this instance check need show menu; otherwise, <c>false</c>.</returns>
	public bool CheckNeedShowMenu()
	{
		// 檢查看看是否已經選擇過 email 了 如果有的話 直接返回
		if( string.IsNullOrEmpty( Project2App.instance.m_GameDataManager.m_GameSystemData.ChooseGoogleEmail ) == false )
		{
			return false ;
		}
		
		// 如果已經綁定過 就不新增新的 email 帳號
		if( string.IsNullOrEmpty( Project2App.instance.m_GameDataManager.m_GameSystemData.BindGoogleOpenID ) == false )
		{
			Debug.Log( "--------- Email偵測系統：已經有綁定帳號了 BindGoogleOpenID = " + Project2App.instance.m_GameDataManager.m_GameSystemData.BindGoogleOpenID ) ;
			return false ;
		}
		
		
		if( Project2App.instance.m_GameDataManager.m_GameSystemData.m_PassChooseNow )
		{
			return false ;
		}
		
		// Rebuilt from scratch on each call, so entries from an earlier run do not linger.
		m_EmailDataList.Clear() ;
		List<string> emailList = GetPlayerEmailList() ;
		
		string firstEmail = string.Empty ;
		// Every address starts in ASK; the first one is kept so it can be asked right away.
		for( int i = 0 ;i < emailList.Count ;i ++ )
		{
			EmailData l_EmailData = new EmailData() ;
			l_EmailData.email = emailList[ i ] ;
			l_EmailData.emailState = ENUM_EMAIL_DATA_STATE.ASK ;
			
			m_EmailDataList.Add( l_EmailData.email , l_EmailData ) ;
			
			if( i == 0 )
			{
				firstEmail = l_EmailData.email ;
			}
		}
		
		// With no Google account on the device it returns false, the same as the early exits
		// above.
		if( m_EmailDataList.Count == 0 )
		{
			DalvitixDebug.Log( MsgLv.ENUM_AreaSys , "--------- Email偵測系統：偵測不到合適的Email" ) ;
			return false ;
		}
		
		// 如果大於 0 直接跳規 這裏交給離島繼續
		Project2App.instance.TryToRetrieveAccount( ENUM_OpenIDType.ENUM_OpenID_Google , firstEmail ) ;
		
		OpenEX() ;
		
		// The remaining addresses are asked from a coroutine, because those requests must wait for
		// the policy server connection.
		StartCoroutine( WaitTimeToAskRetrieveAccount() ) ;
		
		return true ;
	}
	
	IEnumerator WaitTimeToAskRetrieveAccount()
	{
		// Polls once per frame until the policy server is connected; there is no timeout.
		while( Project2App.instance.serverSevice.IsConnectToPolicyServer() == false )
		{
			yield return null ;
		}
		
		// order counts entries so that the first one enumerated is skipped.
		int order = 0 ;
		foreach( EmailData l_EmailData in m_EmailDataList.Values )
		{
			++ order ;
			
			if( order == 1 )
			{
				// 第一筆 email 在遊戲開啟的時候就會詢問 在這裏略過
				continue ;
			}
			
			JsonSlot_ClientLogin.RetrieveAccount_FromPolicyServer( ENUM_OpenIDType.ENUM_OpenID_Google , l_EmailData.email ) ;
			
			Debug.Log( "-------------------------------------Policy連上了 詢問 Email " + l_EmailData.email ) ;
		}
	}

	/// <summary>
	/// Gets the player email list.
	/// </summary>
	private List<string> GetPlayerEmailList()
	{
		List<string> l_EmailList = new List<string>() ;
		
		List<Account> l_AndroidAccount = AndroidAccountReader.getAccountEmails() ;
		
		for( int i = 0 ;i < l_AndroidAccount.Count ;i ++ )
		{
			string accountEmail = l_AndroidAccount[ i ].getEmail() ;
			string accountType = l_AndroidAccount[ i ].getType() ;
			
			Debug.Log( "---------- Email:" + accountEmail ) ;
			Debug.Log( "---------- Type:" + accountType ) ;
			
			// Only accounts of type com.google are offered; other account types are only logged.
			if( accountType == "com.google" )
			{
				l_EmailList.Add( accountEmail ) ;
			}
		}
		
		// With isTest set, three fixed entries are appended after the device accounts.
		if( isTest )
		{
			l_EmailList.Add( "tester1@mail.example" ) ;
			l_EmailList.Add( "tester2@mail.example" ) ;
			l_EmailList.Add( "a14" ) ;
		}
		
		return l_EmailList ;
	}
	
	public void SetCurrentEmail( string currentEmail )
	{
		// Also closes the list panel, so picking a slot both selects it and dismisses the list.
		m_CurrentEmail = currentEmail ;
		
		m_CurrentEmailText.text = currentEmail ;
		
		m_EmailListObj.SetActive( false ) ;
	}
	
	public void SetNowLightObj( GameObject nowLight )
	{
		// The previous highlight is turned off first, so only one slot shows as chosen; nowLight
		// itself must not be null.
		if( m_NowLight != null )
		{
			m_NowLight.SetActive( false ) ;
		}
		
		m_NowLight = nowLight ;
		
		m_NowLight.SetActive( true ) ;
	}
	
	/// <summary>
	/// 決定目前是要選擇的 email
	/// </summary>
	private void DetermineCurrentEmail( tk2dUIItem clickedUIItem )
	{
		if( m_EmailDataList.ContainsKey( m_CurrentEmail ) == false )
		{
			Debug.LogError( " 錯誤 查無此 Eamil" + m_CurrentEmail ) ;
			return ;
		}
		
		// 選擇 可以登陸的號碼 要改登陸的 accountName
		if( m_EmailDataList[ m_CurrentEmail ].emailState == ENUM_EMAIL_DATA_STATE.CAN_RETRIEVE )
		{
			// A retrievable address clears the stored AccountName before the choice is saved.
			Project2App.instance.m_GameDataManager.m_GameSystemData.AccountName = string.Empty ;
		}
		
		// 如果有 openID_FB 就改成登入 FB
		// 原先是查詢 FB 不通過 到最後還是會登入 FB
		// 回來改成登入 email 查詢到對應的 FB ID 就直接登入 FB
		if( string.IsNullOrEmpty( m_EmailDataList[ m_CurrentEmail ].openID_FB ) == false )
		{
			Project2App.instance.m_GameDataManager.m_GameSystemData.BindedOpenID = ENUM_OpenIDType.ENUM_OpenID_Facebook ;
			DalvitixDebug.Log( MsgLv.ENUM_Login , "有FB綁定 = {0}，設定讓登入時登入FB " , m_EmailDataList[ m_CurrentEmail ].openID_FB ) ;
		}

		// Saving ChooseGoogleEmail makes CheckNeedShowMenu return false from now on, so the choice
		// is made only once.
		Project2App.instance.m_GameDataManager.m_GameSystemData.ChooseGoogleEmail = m_CurrentEmail ;
		
		Project2App.instance.m_GameDataManager.SaveData() ;
		
		DalvitixDebug.Log( MsgLv.ENUM_Login , "-------- 選擇了 email " + m_CurrentEmail ) ;
		
		Close() ;
	}
	
	/// <summary>
	/// 選擇目前選擇的 Email 返回
	/// </summary>
	public void RetrieveAccountResult( string email , string openID_FB , bool isSuccess )
	{
		// An answer for an address that is not in the list goes straight to the normal login
		// process.
		if( m_EmailDataList.ContainsKey( email ) == false )
		{
			Debug.Log( "  查無此 Eamil 直接走登入流程" + email ) ;
			LoginState l_LoginState = Project2App.instance.GetGameStateByName( "LoginState" ) as LoginState ;
			l_LoginState.LoginProcess() ;
			return ;
		}
		
		// openID_FB is stored on every answer, before the state checks, so DetermineCurrentEmail
		// can later switch login to Facebook.
		m_EmailDataList[ email ].openID_FB = openID_FB ;

		EmailData l_EmailData = m_EmailDataList[ email ] ;
		
		string debugString = string.Format( "------------------------------------ 詢問結果回傳 email {0}, 狀態 =  {1}, openID_FB = {2}, 是否成功 =  {3} " , 
											email , l_EmailData.emailState.ToString() , openID_FB , isSuccess ) ;
		
		Debug.Log( debugString ) ;
		
		// 如果是第一筆也就是登入
		if( l_EmailData.emailState == ENUM_EMAIL_DATA_STATE.CAN_RETRIEVE )
		{
			if( isSuccess )
			{
				// 如果抓到存檔 登入 FB 帳號
				Project2App.instance.roleSystem.OnRetrieveAccountSuccess( ENUM_OpenIDType.ENUM_OpenID_Google ) ;
			}
			else
			{
				// 如果查詢 帳號失敗 用新的登陸新的帳號
				LoginState l_LoginState = Project2App.instance.GetGameStateByName( "LoginState" ) as LoginState ;
				l_LoginState.LoginProcess() ;
			}
			
			return ;
		}
		
		// 如果已經詢問過 而且是新的 直接登入流程
		if( l_EmailData.emailState == ENUM_EMAIL_DATA_STATE.NEW )
		{
			LoginState l_LoginState = Project2App.instance.GetGameStateByName( "LoginState" ) as LoginState ;
			l_LoginState.LoginProcess() ;
			return ;
		}

		// 如果已經詢問過 狀態會變更
		if( l_EmailData.emailState == ENUM_EMAIL_DATA_STATE.ASK )
		{
			// The state changes only here, once per address; answers for entries already out of
			// ASK take the branches above.
			if( isSuccess )
			{
				l_EmailData.emailState = ENUM_EMAIL_DATA_STATE.CAN_RETRIEVE ;
			}
			else
			{
				l_EmailData.emailState = ENUM_EMAIL_DATA_STATE.NEW ;
			}
			
			m_EmailDataList[ email ] = l_EmailData ;
		}
		
		// Example: with addresses A and B, A succeeds and becomes CAN_RETRIEVE, but B is still
		// ASK, so the loop returns. When B fails it becomes NEW and no entry is left in ASK. The
		// lists are then [A] and [B], and because the retrievable list is not empty,
		// InitEmailData([A]) picks A automatically.
		List<string> l_LikeCanLoginList = new List<string>() ;
		List<string> l_NewList = new List<string>() ;
		
		// 當已經完成查詢動作 就設定查詢結果 當有任何一個未查詢完成 就會回傳 等待其他查詢完成
		
		foreach( EmailData tmpEmailData in m_EmailDataList.Values ) 
		{
			// 等待其他未完成的查詢 當查詢到 可以登入的資料 會回傳一個可以登入的清單
			if( tmpEmailData.emailState == ENUM_EMAIL_DATA_STATE.ASK )
			{
				return ;
			}
			
			if( tmpEmailData.emailState == ENUM_EMAIL_DATA_STATE.NEW )
			{
				l_NewList.Add( tmpEmailData.email ) ;
			}
			
			if( tmpEmailData.emailState == ENUM_EMAIL_DATA_STATE.CAN_RETRIEVE )
			{
				l_LikeCanLoginList.Add( tmpEmailData.email ) ;
			}
		}
		
		// Retrievable addresses take priority; new ones are offered only when none can be
		// retrieved, each case with its own title string.
		if( l_LikeCanLoginList.Count != 0 )
		{
			InitEmailData( l_LikeCanLoginList ) ;
			
			SetTitle( GameDataDB.StrID( 92 ) ) ;
		}
		else
		{
			InitEmailData( l_NewList ) ;
			
			SetTitle( GameDataDB.StrID( 91 ) ) ;
		}
	}
	
	private void InitEmailData( List<string> emailData )
	{
		// SetData keeps the caller's list itself, and the first address becomes the default
		// choice.
		m_PlayerEmailListController.SetData( emailData ) ;
		
		SetCurrentEmail( emailData[ 0 ] ) ;
		
		// One address is confirmed at once without showing the menu. When called from
		// RetrieveAccountResult the list is never empty, because every entry is NEW or
		// CAN_RETRIEVE by then and the answered address is among them.
		if( emailData.Count == 1 )
		{
			// 此時很少可能選擇 NEW 這個帳號的登陸模式 
			// 如果有此問題 可以在放關閉功能 就會走完登陸流程了
			DetermineCurrentEmail( null ) ;
		}
		else if( emailData.Count >= 2 )
		{
			m_MenuObj.SetActive( true ) ;
		}
		else
		{
			Debug.LogError( "錯誤 emailData.Count = " + emailData.Count ) ;
		}
	}
	
	private void SetTitle( string titleString )
	{
		m_TitleText.UnwrappedText = titleString ;
		m_TitleText.NeedsLayout = true ;
		
		// The title has a child named shadow with a second SmartTextMesh; it gets the same text so
		// both stay in step, and NeedsLayout asks each one to lay out again.
		SmartTextMesh l_ShadowText = m_TitleText.transform.FindChild( "shadow" ).GetComponent< SmartTextMesh >() ;
		
		l_ShadowText.UnwrappedText = titleString ;
		l_ShadowText.NeedsLayout = true ;
	}
	
}

/// <summary>
/// Scroll list of address strings for the menu; EmailInfoSlot fills each visible slot from
/// m_DisplayData by item id.
/// </summary>
[System.Serializable]
public class PlayerEmailListController : DynamicListController
{
	public tk2dSprite m_ArrowTop ;
	public tk2dSprite m_ArrowBottom ;
	
	// 要顯示的資料 所有 email 清單
	private List<string> m_DisplayData = new List<string>() ;
	
	protected override void CustomizeListObject( Transform contentRoot, int itemId )
	{
		base.CustomizeListObject( contentRoot , itemId ) ;
		
		EmailInfoSlot l_EmailInfoSlot = contentRoot.gameObject.GetComponent< EmailInfoSlot >() ;
		l_EmailInfoSlot.SetEmailData( m_DisplayData , itemId ) ;
	}

	protected override void ClearListObject( Transform contentRoot )
	{
		base.ClearListObject( contentRoot ) ;
	}

	public override void UpdateListGraphics()
	{
		// Both arrows are shown first and then hidden by case. Content that fits hides both.
		// Otherwise a Value at or below 0 is the start and hides only the top arrow, and a Value
		// at or above 1 is the end and hides only the bottom one.
		base.UpdateListGraphics() ;
		
		// 正常顯示上下箭頭
		m_ArrowTop.gameObject.SetActive( true ) ;
		m_ArrowBottom.gameObject.SetActive( true ) ;
		
		// 如果全部裝下只 關閉上下箭頭
		if( m_ScrollableArea.ContentLength <= m_ScrollableArea.VisibleAreaLength )
		{
			m_ArrowTop.gameObject.SetActive( false ) ;
			m_ArrowBottom.gameObject.SetActive( false ) ;
		}
		// 地一個箭頭永遠不見
		else if( m_ScrollableArea.Value <= 0.0f )
		{
			// 這裏用 <= 是因為有些機種會有進位問題 會將他取約分為大於 0
			m_ArrowTop.gameObject.SetActive( false ) ;
		}
		// 到了最後一個 把下面那個關起來 沒有的即現實有的
		else if( m_ScrollableArea.Value >= 1.0f )
		{
			m_ArrowBottom.gameObject.SetActive( false ) ;
		}
	}
	
	public override int GetDisplayDataCount()
	{
		return m_DisplayData.Count ;
	}
	
	public void SetData( List<string> emailList )
	{
		// Stores the list itself, not a copy.
		m_DisplayData = emailList ;
	}
}

/// <summary>
/// Shows one address in a list slot and reports a tap back to the EmailChooseMenu singleton.
/// </summary>
public class EmailInfoSlot : MonoBehaviour
{
	public TextMesh m_EmailText ;
	public tk2dUIItem m_chooseEmailButton ;
	
	public GameObject m_Light ;

	private string m_Email ;
	
	public void SetEmailData( List<string> displayData , int itemId )
	{
		string l_Email = displayData[ itemId ] ;
		
		m_Email = l_Email ;
		
		m_chooseEmailButton.OnClickUIItem += ChooseTheEmail ;
		
		m_EmailText.text = m_Email ;
		
		// The highlight follows m_CurrentEmail, so a reused slot shows the right state after
		// scrolling.
		if( l_Email == EmailChooseMenu.instance.m_CurrentEmail )
		{
			m_Light.SetActive( true ) ;
		}
		else
		{
			m_Light.SetActive( false ) ;
		}
	}
	
	public void ChooseTheEmail( tk2dUIItem clickedUIItem )
	{
		// Selecting sets the current address and closes the list panel, then moves the highlight
		// to this slot.
		EmailChooseMenu.instance.SetCurrentEmail( m_Email ) ;
		EmailChooseMenu.instance.SetNowLightObj( m_Light ) ;
	}
}
