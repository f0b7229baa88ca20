using System.Collections.Generic;

/// <summary>
/// The player's role: its data, the account it logs in with, and the game states set for roles.
/// </summary>
public class RoleSystem
{
	public RoleData m_PlayerRoleData = new RoleData();

	private string m_AccountName = string.Empty;
	private string m_Password = string.Empty;
	private Dictionary<int, ENUM_RoleGameState> m_TempGameStates = new Dictionary<int, ENUM_RoleGameState>();

	public RoleData GetRoleData()
	{
		return m_PlayerRoleData;
	}

	public void SetRoleNameAndPassword(string name, string password)
	{
		m_AccountName = name;
		m_Password = password;
	}

	public string GetAccountName()
	{
		return m_AccountName;
	}

	/// <summary>
	/// The retrieved account becomes the saved one, bound to the open ID, and the login goes on.
	/// </summary>
	public void OnRetrieveAccountSuccess(ENUM_OpenIDType emType)
	{
		GameSystemData systemData = Project2App.instance.m_GameDataManager.m_GameSystemData;
		systemData.AccountName = m_AccountName;
		systemData.Password = m_Password;
		systemData.BindedOpenID = emType;
		if (emType == ENUM_OpenIDType.ENUM_OpenID_Google)
		{
			systemData.BindGoogleOpenID = systemData.ChooseGoogleEmail;
		}
		Project2App.instance.m_GameDataManager.SaveData();
		(Project2App.instance.GetGameStateByName("LoginState") as LoginState).LoginProcess();
	}

	public void SetRoleSlotBonusData_state(int index)
	{
		m_PlayerRoleData.slotBonusData.state = index;
	}

	public void SetTemp_GameState(int roleDBID, ENUM_RoleGameState emState)
	{
		m_TempGameStates[roleDBID] = emState;
	}

	/// <summary>
	/// Each frame: god power creations that have ended leave the queue.
	/// </summary>
	public void Update()
	{
		List<System.DateTime> queue = m_PlayerRoleData.gpCreateEndTime;
		while (queue.Count > 0 && queue[0] <= Project2App.instance.ServerTimeNow)
		{
			queue.RemoveAt(0);
		}
	}
}
