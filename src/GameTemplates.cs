using System;
using System.Globalization;

// The template rows of the data tables (Assetbundles/DBF/*.txt), one class a table.

public class S_TmpBase
{
	public int GUID;

	public int GetGUID()
	{
		return GUID;
	}
}

public class S_Citizen_Tmp : S_TmpBase
{
	public string VocName_CH = string.Empty;
	public string ResID = string.Empty;
	public int StarLV;
}

/// <summary>
/// BeginTime and EndTime are "yyyy-MM-dd HH:mm:ss" (UTC), or "-1" for none.
/// </summary>
public class S_ItemMall_Tmp : S_TmpBase
{
	public string Name_CH = string.Empty;
	public string Note_CH = string.Empty;
	public ENUM_ItemMallServiceType ServiceType;
	public ENUM_MoneyType MoneyType;
	public int Price;
	public int Count;
	public int Discount = 100;
	public int MaxBuyCount = -1;
	public int MaxHeap = -1;
	public int RequireLV;
	public string BeginTime = "-1";
	public string EndTime = "-1";
	public int Show = 1;
	public string IconResID = string.Empty;
	public string GooglePlayID = string.Empty;
	public string IOSID = string.Empty;

	public DateTime GetBeginTime()
	{
		return DateTime.Parse(BeginTime, CultureInfo.InvariantCulture);
	}

	public DateTime GetEndTime()
	{
		return DateTime.Parse(EndTime, CultureInfo.InvariantCulture);
	}
}

public class S_Unit_Tmp : S_TmpBase
{
	public string Name_CH = string.Empty;
	public ENUM_UnitType Type;
	public int Level;
	public int BuildTime;
}

/// <summary>
/// GUID is (god power slot + 1) * 10 + level.
/// </summary>
public class S_GodPower_Tmp : S_TmpBase
{
	public string Name_CH = string.Empty;
	public int UpgradeTime;
}

/// <summary>
/// GUIDs go by tens from 0; an event with a PvP level has one row a level after its base GUID.
/// Cycle is the weekday (0 = Sunday); PveTmpID -1 needs no PvE stage.
/// </summary>
public class S_Event_Tmp : S_TmpBase
{
	public string Name_CH = string.Empty;
	public int Cycle;
	public int BeginHour;
	public int DurationHour;
	public int PvpLv;
	public int PveTmpID = -1;
}

/// <summary>
/// Name_CH is "stage.boss": the text after the first '.' is the boss.
/// </summary>
public class S_Pve_Tmp : S_TmpBase
{
	public string Name_CH = string.Empty;
}

public class S_Country_Tmp : S_TmpBase
{
	public string Name_Code = string.Empty;
}

public class S_GameDBInfo
{
	public string FileName;
	public GameDataTable Table;

	public S_GameDBInfo(string fileName, GameDataTable table)
	{
		FileName = fileName;
		Table = table;
	}
}
