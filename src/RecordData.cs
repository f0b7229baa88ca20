using System;

// Combat records, zone messages and guild data as the server sends them.

public struct S_CombatFlag
{
	public bool Practice;
	public bool Replay;
	public bool SharedReplay;
}

public class S_CombatHistory
{
	public int combatDBID;
	public int score;
	public int damagePercent;
	public int iGameLv;
	public int iPvpExp;
	public string rivalRoleName = string.Empty;
	public string rivalOpenID = string.Empty;
	public int rivalGameLv;
	public int rivalPvpExp;
	public int rivalGuildIcon1;
	public int rivalGuildIcon2;
	public int rivalGuildIcon3;
	public string rivalGuildName = string.Empty;
	public int gotGold;
	public int gotSP;
	public int gotPvpExp;
	// Six troop slots: a citizen template ID (1000 and up), a god power as row * 100 + column, or 0.
	public int[] atkTroopTmpID = new int[6];
	public DateTime createTime;
	public S_CombatFlag flag;
	public int mood;
}

/// <summary>
/// iType 1: the player attacked; otherwise the player defended.
/// </summary>
public class S_ShareCombatHistory
{
	public S_CombatHistory ComBatData = new S_CombatHistory();
	public int iType;
	public string strOpenID = string.Empty;
	public string strRoleName = string.Empty;
}

public class S_ZoneMessageData
{
	public int roleDBID;
	public string roleName = string.Empty;
	public string content = string.Empty;
	public DateTime CreateTime;
}

public class S_GuildBaseData
{
	public string guildName = string.Empty;
	public int icon1;
	public int icon2;
	public int icon3;
}
