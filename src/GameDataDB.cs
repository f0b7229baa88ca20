using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's data tables and strings. Load reads each table of DBInfos through DBFGenerator and the
/// strings of the current language through LanguageTextGenerator.
/// </summary>
public static class GameDataDB
{
	public static GameDataTable<S_Citizen_Tmp> CitizenDB = new GameDataTable<S_Citizen_Tmp>();
	public static GameDataTable<S_ItemMall_Tmp> ItemMallDB = new GameDataTable<S_ItemMall_Tmp>();
	public static GameDataTable<S_Unit_Tmp> UnitDB = new GameDataTable<S_Unit_Tmp>();
	public static GameDataTable<S_GodPower_Tmp> GodPowerDB = new GameDataTable<S_GodPower_Tmp>();
	public static GameDataTable<S_Event_Tmp> EventDB = new GameDataTable<S_Event_Tmp>();
	public static GameDataTable<S_Pve_Tmp> PveDB = new GameDataTable<S_Pve_Tmp>();
	public static GameDataTable<S_Country_Tmp> CountryDB = new GameDataTable<S_Country_Tmp>();

	public static S_GameDBInfo[] DBInfos =
	{
		new S_GameDBInfo("Citizen", CitizenDB),
		new S_GameDBInfo("ItemMall", ItemMallDB),
		new S_GameDBInfo("Unit", UnitDB),
		new S_GameDBInfo("GodPower", GodPowerDB),
		new S_GameDBInfo("Event", EventDB),
		new S_GameDBInfo("Pve", PveDB),
		new S_GameDBInfo("Country", CountryDB),
	};

	private static Dictionary<int, string> m_Strings = new Dictionary<int, string>();

	public static void Load()
	{
		foreach (S_GameDBInfo info in DBInfos)
		{
			TextAsset text = DBFGenerator.GetTextAsset(info.FileName);
			if (text != null)
			{
				info.Table.Load(text.text);
				DalvitixDebug.Log(MsgLv.ENUM_DBF, "Table [" + info.FileName + "] loaded");
			}
		}

		string languageName = GetLanguageTextName(C_ResourceControl.NowLanguageType);
		TextAsset language = LanguageTextGenerator.GetText(languageName);
		m_Strings.Clear();
		if (language == null)
		{
			return;
		}
		foreach (string line in language.text.Replace("\r", string.Empty).Split('\n'))
		{
			int tab = line.IndexOf('\t');
			int id;
			if (tab > 0 && int.TryParse(line.Substring(0, tab), out id))
			{
				m_Strings[id] = line.Substring(tab + 1);
			}
		}
		DalvitixDebug.Log(MsgLv.ENUM_DBF, "Strings [" + languageName + "] loaded: " + m_Strings.Count);
	}

	/// <summary>
	/// Both Chinese languages read the traditional table; any other reads the English one.
	/// </summary>
	private static string GetLanguageTextName(ENUM_LanguageType emType)
	{
		return (emType == ENUM_LanguageType.ENUM_LanguageType_ZHTW || emType == ENUM_LanguageType.ENUM_LanguageType_ZHCN) ? "Client_TC" : "Client_EN";
	}

	/// <summary>
	/// An id the strings do not hold gives an empty string.
	/// </summary>
	public static string StrID(int id)
	{
		string text;
		return m_Strings.TryGetValue(id, out text) ? text : string.Empty;
	}
}
