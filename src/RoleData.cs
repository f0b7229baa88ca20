using System;
using System.Collections.Generic;

/// <summary>
/// One role's data as the server syncs it: base data, buildings, god powers, items, stages, roads.
/// </summary>
public class RoleData
{
	// Rival-list refresh cooldown, in seconds a castle level.
	public const int PvpRivalListCDPerCastleLv = 600;

	public int roleDBID;
	public S_BaseRoleData baseRoleData = new S_BaseRoleData();
	public EvilStateData evilStateData = new EvilStateData();
	public S_SlotBonusData slotBonusData = new S_SlotBonusData();
	public Dictionary<int, S_BuildingData> buildingData = new Dictionary<int, S_BuildingData>();
	public Dictionary<int, S_GodPower> godPower = new Dictionary<int, S_GodPower>();
	// End times of the queued god power creations, in queue order.
	public List<DateTime> gpCreateEndTime = new List<DateTime>();
	public Dictionary<int, S_ItemData> itemData = new Dictionary<int, S_ItemData>();
	public Dictionary<int, S_PveLevelData> pveLevelData = new Dictionary<int, S_PveLevelData>();
	public Dictionary<ENUM_ResourceMaxType, int> resourceMax = new Dictionary<ENUM_ResourceMaxType, int>();
	public Dictionary<int, S_RoadData> roadData = new Dictionary<int, S_RoadData>();

	public int GetCastleLv()
	{
		return GetBuildingLv(ENUM_UnitType.ENUM_UnitType_Castle);
	}

	public int GetBarrackLv()
	{
		return GetBuildingLv(ENUM_UnitType.ENUM_UnitType_Barrack);
	}

	/// <summary>
	/// The highest level among the buildings of that unit type; 0 with none.
	/// </summary>
	private int GetBuildingLv(ENUM_UnitType emType)
	{
		int lv = 0;
		foreach (S_BuildingData building in buildingData.Values)
		{
			S_Unit_Tmp unit = GameDataDB.UnitDB.GetData(building.tmpID);
			if (unit != null && unit.Type == emType && unit.Level > lv)
			{
				lv = unit.Level;
			}
		}
		return lv;
	}

	public S_ItemData GetItemData_ByItemDBFID(int itemDBFID)
	{
		S_ItemData item;
		return itemData.TryGetValue(itemDBFID, out item) ? item : null;
	}

	public S_PveLevelData GetPveLevelData_ByPos(int pos)
	{
		S_PveLevelData level;
		return pveLevelData.TryGetValue(pos, out level) ? level : null;
	}

	public int GetPvpRivalListCD_ByCastleLv()
	{
		return GetCastleLv() * PvpRivalListCDPerCastleLv;
	}

	public int GetResourceMaxNow(ENUM_ResourceMaxType emType)
	{
		int value;
		return resourceMax.TryGetValue(emType, out value) ? value : 0;
	}

	public bool IsAnyGodPowerUpgrading()
	{
		foreach (S_GodPower power in godPower.Values)
		{
			if (power.upgradeTime != default(DateTime))
			{
				return true;
			}
		}
		return false;
	}

	public bool IsAnyGodPowerCreating()
	{
		return gpCreateEndTime.Count > 0 && gpCreateEndTime[gpCreateEndTime.Count - 1] > Project2App.instance.ServerTimeNow;
	}

	/// <summary>
	/// Seconds until the last queued creation is done; 0 when none is queued from startIndex on.
	/// </summary>
	public int CalTotalGPCreateRemainTime(int startIndex)
	{
		if (startIndex >= gpCreateEndTime.Count)
		{
			return 0;
		}
		double seconds = (gpCreateEndTime[gpCreateEndTime.Count - 1] - Project2App.instance.ServerTimeNow).TotalSeconds;
		return seconds > 0 ? (int)seconds : 0;
	}
}

public class S_BaseRoleData
{
	// "" or "0": no country chosen yet.
	public string country = string.Empty;
	public DateTime createTime;
	public ENUM_LanguageType languageType;
	public int pvpLv;
	public int refreshRivalListCount;
	// When the next free rival-list refresh is ready (server time).
	public DateTime nextFreeRefreshTime;
	public DateTime protectCD;
	// Evolution points by special item (item mall GUID 13990 + index).
	public int[] evolutionPoint = new int[10];
}

public class EvilStateData
{
	public ENUM_EvilState emEvilState;
	// Time.realtimeSinceStartup at which a ReadyToEvil role turns evil.
	public float fTurnToEvilEndTime;
	public Action m_ShowEvilStateAction;
}

public class S_SlotBonusData
{
	public int freeSpinCount;
	// When the next free slot spin is ready (server time).
	public DateTime nextFreeSpinTime;
	// Index of the reward the last successful spin gave; -1 none.
	public int state = -1;
}

public class S_BuildingData
{
	public int tmpID;
	public ENUM_BuildingState state;
	public DateTime createTime;
}

public class S_GodPower
{
	public int lv;
	// When the running upgrade began; default: not upgrading.
	public DateTime upgradeTime;
}

public class S_ItemData
{
	public int count;
}

public class S_PveLevelData
{
	public int score;
}

public class S_RoadData
{
	public bool roadConnect;
	public int x;
	public int y;
}

public class S_MercenaryIn
{
	public int tmpID;
	public int fromRoleDBID;
	public int normalLV;
	public int maxHP;
	public int attack;
	public int defense;
	public int quility_MaxHP;
	public int quility_Attack;
	public int quility_Defense;
}

public class S_GiftData
{
	public ENUM_GiftType Type;
	public int ID;
	public int Count;
}
