/*
 * Works out which local reminders to schedule from the current role data and game tables. Each
 * reminder goes to LocalNotificationSystem with a delay in seconds and a fixed ID from
 * ENUM_LocalNotificationType. SetNotificationForAllNeed runs the building, god power, event start
 * and end, PvP list and slot bonus schedulers, while newbie gacha reminders are scheduled and
 * cancelled through their own public methods. Delays are measured against the corrected UTC clock
 * or the server time. The building, god power and event schedulers skip anything whose time has
 * already passed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LocalNotificationData
{
	public LocalNotificationData()
	{
	}

	public void SetNotificationForAllNeed()
	{
		// Newbie gacha reminders are not part of this set, and CancelAllNotification leaves their
		// IDs alone.
		this.NotificationForBuildingComplete();
		this.NotificationForGodPowerUpgradeComplete();
		this.NotificationForGodPowerPrayComplete();
		this.NotificationForEventBegin();
		this.NotificationForEventEnd();
		this.NotificationForPVPList();
		this.NotificationForFreeSlotBonus();
	}

	public void CancelAllNotification()
	{
		foreach (object obj in Enum.GetValues(typeof(LocalNotificationData.ENUM_LocalNotificationType)))
		{
			// Walks every enum value and cancels those below NewbieGacha1, that is 100 to 104,
			// 200, 300, 400, 401, 500, 600 and 700; the seven newbie gacha IDs and MAX are
			// skipped.
			if ((int)obj < (int)ENUM_LocalNotificationType.NewbieGacha1)
			{
				Project2App.instance.LocalNotificationSys.CancelNotification((int)obj);
			}
		}
	}

	private void NotificationForBuildingComplete()
	{
		// Each building gets its own ID from 100 on, so every reminder is kept.
		int buildingIndex = 0;
		foreach (KeyValuePair<int, S_BuildingData> keyValuePair in Project2App.instance.roleSystem.GetRoleData().buildingData)
		{
			// Only buildings in the Normal or Upgrade state are checked, and buildingIndex grows
			// only when a reminder is added, so buildings with no time left use no ID.
			if (keyValuePair.Value.state == ENUM_BuildingState.ENUM_BuildingState_Normal || keyValuePair.Value.state == ENUM_BuildingState.ENUM_BuildingState_Upgrade)
			{
				S_Unit_Tmp data = GameDataDB.UnitDB.GetData(keyValuePair.Value.tmpID);
				DateTime dateTime = DateTime.UtcNow + Project2App.instance.CorrectionTime;
				TimeSpan buildTime = new TimeSpan(0, 0, data.BuildTime);
				TimeSpan elapsed = dateTime - keyValuePair.Value.createTime;
				// Remaining time is the template's BuildTime minus the time since createTime; for
				// example, BuildTime 3600 s with 1000 s elapsed leaves 2600 s.
				TimeSpan timeSpan = buildTime - elapsed;
				if (timeSpan.TotalSeconds > 0.0)
				{
					string text = string.Format(GameDataDB.StrID(500), data.Level, data.Name_CH);
					// The extra second together with the truncating int cast puts the reminder
					// just after the finish: 2600.4 s becomes 2601.
					Project2App.instance.LocalNotificationSys.AddNotification(GameDataDB.StrID(0), text, (int)(timeSpan.TotalSeconds + 1.0), (int)ENUM_LocalNotificationType.BuildingBuildAndUpgrade1 + buildingIndex++);
					Debug.Log("設定本地推播, 在" + (int)(timeSpan.TotalSeconds + 1.0) + "秒後, 顯示: " + text);
				}
			}
		}
	}

	private void NotificationForGodPowerUpgradeComplete()
	{
		if (Project2App.instance.roleSystem.GetRoleData().IsAnyGodPowerUpgrading())
		{
			foreach (KeyValuePair<int, S_GodPower> keyValuePair in Project2App.instance.roleSystem.GetRoleData().godPower)
			{
				// The upgrade template ID is (key + 1) * 10 + current level; key 2 at level 3
				// reads template 33.
				S_GodPower_Tmp data = GameDataDB.GodPowerDB.GetData((keyValuePair.Key + 1) * 10 + keyValuePair.Value.lv);
				DateTime dateTime = DateTime.UtcNow + Project2App.instance.CorrectionTime;
				TimeSpan upgradeTime = new TimeSpan(0, 0, data.UpgradeTime);
				// Remaining time is UpgradeTime minus the time since upgradeTime, worked out the
				// same way as for buildings.
				TimeSpan elapsed = dateTime - keyValuePair.Value.upgradeTime;
				TimeSpan timeSpan = upgradeTime - elapsed;
				if (timeSpan.TotalSeconds > 0.0)
				{
					string text = string.Format(GameDataDB.StrID(503), data.Name_CH);
					Project2App.instance.LocalNotificationSys.AddNotification(GameDataDB.StrID(0), text, (int)(timeSpan.TotalSeconds + 1.0), (int)ENUM_LocalNotificationType.GodPowerUpgrade);
					Debug.Log("設定本地推播, 在" + (int)(timeSpan.TotalSeconds + 1.0) + "秒後, 顯示: " + text);
					// Stops at the first god power, in dictionary order, that still has time left;
					// all god power upgrades share the single GodPowerUpgrade ID.
					break;
				}
			}
		}
	}

	private void NotificationForGodPowerPrayComplete()
	{
		if (Project2App.instance.roleSystem.GetRoleData().IsAnyGodPowerCreating())
		{
			// One reminder covers the whole creation queue, using the total remaining seconds from
			// CalTotalGPCreateRemainTime(0).
			TimeSpan timeSpan = new TimeSpan(0, 0, Project2App.instance.roleSystem.GetRoleData().CalTotalGPCreateRemainTime(0));
			if (timeSpan.TotalSeconds > 0.0)
			{
				string text = GameDataDB.StrID(504);
				Project2App.instance.LocalNotificationSys.AddNotification(GameDataDB.StrID(0), text, (int)(timeSpan.TotalSeconds + 1.0), (int)ENUM_LocalNotificationType.GodPowerPray);
				Debug.Log("設定本地推播, 在" + (int)(timeSpan.TotalSeconds + 1.0) + "秒後, 顯示: " + text);
			}
		}
	}

	private void NotificationForEventBegin()
	{
		int castleLv = Project2App.instance.roleSystem.GetRoleData().GetCastleLv();
		// Event reminders need castle level 3 or higher.
		if (castleLv >= 3)
		{
			S_Event_Tmp nearestEvent = null;
			// The search limit starts at seven days (604800 s); an event is kept only if it starts
			// sooner than both this limit and the best event found so far.
			TimeSpan nearestTime = new TimeSpan(0, 0, 604800);
			int dataSize = GameDataDB.EventDB.GetDataSize();
			int eventID = 0;
			for (int i = 0; i < dataSize; i++)
			{
				// Base event templates sit at IDs 0, 10, 20 and so on; the loop runs at most
				// GetDataSize times and stops at the first missing base ID.
				eventID = i * 10;
				S_Event_Tmp data = GameDataDB.EventDB.GetData(eventID);
				if (data == null)
				{
					break;
				}
				// Templates with a Cycle outside 0 to 6, a BeginHour outside 0 to 23 or a
				// DurationHour outside 1 to 72 are ignored. Cycle is compared with DayOfWeek,
				// where Sunday is 0.
				if (data.Cycle >= 0 && data.Cycle <= 6)
				{
					if (data.BeginHour >= 0 && data.BeginHour <= 23)
					{
						if (data.DurationHour >= 1 && data.DurationHour <= 72)
						{
							// PvP events use a per-level variant at base ID + pvpLv - 1; for
							// example, base 30 with pvpLv 3 reads template 32. The variant must
							// exist and its PvpLv must equal the player's, or the event is
							// skipped.
							if (data.PvpLv > 0)
							{
								eventID += Project2App.instance.roleSystem.GetRoleData().baseRoleData.pvpLv - 1;
								data = GameDataDB.EventDB.GetData(eventID);
								if (data == null)
								{
									continue;
								}
								if (data.PvpLv != Project2App.instance.roleSystem.GetRoleData().baseRoleData.pvpLv)
								{
									continue;
								}
							}
							// An event tied to a PvE stage needs that stage present with a score
							// of at least 1.
							if (data.PveTmpID >= 0)
							{
								S_PveLevelData pveLevelData_ByPos = Project2App.instance.roleSystem.GetRoleData().GetPveLevelData_ByPos(data.PveTmpID);
								if (pveLevelData_ByPos == null)
								{
									continue;
								}
								if (pveLevelData_ByPos.score < 1)
								{
									continue;
								}
							}
							DateTime serverTimeNow = Project2App.instance.ServerTimeNow;
							// Days until the next start weekday: Cycle 5 on a Wednesday (3) gives
							// 2, Cycle 1 on a Wednesday gives -2 + 7 = 5, and the same weekday
							// after BeginHour gives 7. On the same weekday during the BeginHour
							// hour itself, the start lands at or before now, so the positive check
							// below drops the event.
							int dayOffset = data.Cycle - (int)serverTimeNow.DayOfWeek;
							if (dayOffset == 0)
							{
								if (serverTimeNow.Hour > data.BeginHour)
								{
									dayOffset = 7;
								}
							}
							else if (dayOffset < 0)
							{
								dayOffset += 7;
							}
							DateTime dateTime = serverTimeNow.AddDays(dayOffset);
							// The start is rebuilt at BeginHour:00:00 on that day, dropping the
							// current minutes and seconds.
							dateTime = new DateTime(dateTime.Year, dateTime.Month, dateTime.Day, data.BeginHour, 0, 0);
							DalvitixDebug.Log(dateTime + data.Name_CH);
							TimeSpan timeSpan = dateTime.Subtract(serverTimeNow);
							if (timeSpan.TotalSeconds > 0.0 && timeSpan < nearestTime)
							{
								nearestTime = timeSpan;
								nearestEvent = data;
							}
						}
					}
				}
			}
			if (nearestEvent != null)
			{
				string text = string.Format(GameDataDB.StrID(501), nearestEvent.Name_CH);
				// The reminder fires 60 seconds after the nearest start, under the single
				// EventBegin ID.
				Project2App.instance.LocalNotificationSys.AddNotification(GameDataDB.StrID(0), text, (int)(nearestTime.TotalSeconds + 60.0), (int)ENUM_LocalNotificationType.EventBegin);
				DalvitixDebug.Log(MsgLv.ENUM_Notifi, "設定本地推播, 在" + (int)(nearestTime.TotalSeconds + 60.0) + "秒後, 顯示: " + text);
			}
		}
	}

	private void NotificationForEventEnd()
	{
		// Uses the same castle check, template walk and filters as NotificationForEventBegin, but
		// times the reminder from the event's end.
		int castleLv = Project2App.instance.roleSystem.GetRoleData().GetCastleLv();
		if (castleLv >= 3)
		{
			S_Event_Tmp nearestEvent = null;
			TimeSpan nearestTime = new TimeSpan(0, 0, 604800);
			int dataSize = GameDataDB.EventDB.GetDataSize();
			int eventID = 0;
			for (int i = 0; i < dataSize; i++)
			{
				eventID = i * 10;
				S_Event_Tmp data = GameDataDB.EventDB.GetData(eventID);
				if (data == null)
				{
					break;
				}
				if (data.Cycle >= 0 && data.Cycle <= 6)
				{
					if (data.BeginHour >= 0 && data.BeginHour <= 23)
					{
						if (data.DurationHour >= 1 && data.DurationHour <= 72)
						{
							if (data.PvpLv > 0)
							{
								eventID += Project2App.instance.roleSystem.GetRoleData().baseRoleData.pvpLv - 1;
								data = GameDataDB.EventDB.GetData(eventID);
								if (data == null)
								{
									continue;
								}
								if (data.PvpLv != Project2App.instance.roleSystem.GetRoleData().baseRoleData.pvpLv)
								{
									continue;
								}
							}
							if (data.PveTmpID >= 0)
							{
								S_PveLevelData pveLevelData_ByPos = Project2App.instance.roleSystem.GetRoleData().GetPveLevelData_ByPos(data.PveTmpID);
								if (pveLevelData_ByPos == null)
								{
									continue;
								}
								if (pveLevelData_ByPos.score < 1)
								{
									continue;
								}
							}
							DateTime serverTimeNow = Project2App.instance.ServerTimeNow;
							// End weekday and hour come from start plus duration. For example,
							// Cycle 6, BeginHour 20 and DurationHour 30 give endDay 7 and endHour
							// 26, then 8 and 2, then 8 - 7 = 1, which is Monday at 02:00. Since
							// DurationHour is at most 72, endDay is at most 10, so one subtraction
							// of 7 is enough.
							int endDay = data.Cycle + data.DurationHour / 24;
							int endHour = data.BeginHour + data.DurationHour % 24;
							if (endHour >= 24)
							{
								endHour -= 24;
								endDay++;
							}
							if (endDay > 6)
							{
								endDay -= 7;
							}
							// The day offset follows the same rule as for the start, using endDay
							// and endHour.
							int dayOffset = endDay - (int)serverTimeNow.DayOfWeek;
							if (dayOffset == 0)
							{
								if (serverTimeNow.Hour > endHour)
								{
									dayOffset = 7;
								}
							}
							else if (dayOffset < 0)
							{
								dayOffset += 7;
							}
							DateTime dateTime = serverTimeNow.AddDays(dayOffset);
							dateTime = new DateTime(dateTime.Year, dateTime.Month, dateTime.Day, endHour, 0, 0);
							DalvitixDebug.Log(MsgLv.ENUM_Notifi, dateTime + data.Name_CH);
							TimeSpan timeSpan = dateTime.Subtract(serverTimeNow);
							if (timeSpan.TotalSeconds > 0.0 && timeSpan < nearestTime)
							{
								nearestTime = timeSpan;
								nearestEvent = data;
							}
						}
					}
				}
			}
			// The reminder fires 3660 s (one hour and one minute) before the end, so it is set
			// only when more than that remains.
			if (nearestEvent != null && nearestTime.TotalSeconds - 3660.0 > 0.0)
			{
				string text = string.Format(GameDataDB.StrID(502), nearestEvent.Name_CH);
				Project2App.instance.LocalNotificationSys.AddNotification(GameDataDB.StrID(0), text, (int)(nearestTime.TotalSeconds - 3660.0), (int)ENUM_LocalNotificationType.EventEnd);
				DalvitixDebug.Log(MsgLv.ENUM_Notifi, "設定本地推播, 在" + (int)(nearestTime.TotalSeconds - 3660.0) + "秒後, 顯示: " + text);
			}
		}
	}

	private void NotificationForPVPList()
	{
		// Free rival list refreshes left out of 3; with none left, no reminder is set.
		int remainCount = 3 - Project2App.instance.roleSystem.GetRoleData().baseRoleData.refreshRivalListCount;
		if (remainCount > 0)
		{
			// Waits for the current free refresh timer plus one rival list cooldown for each
			// further refresh. With 1 refresh used, a 3600 s cooldown and 1200 s on the timer, the
			// wait is 3600 + 1200 = 4800 s and the reminder is set at 4801 s.
			TimeSpan waitTime = new TimeSpan(0, 0, (remainCount - 1) * Project2App.instance.roleSystem.GetRoleData().GetPvpRivalListCD_ByCastleLv() + (int)Singleton<GUIPVP>.instance.GetFreeRefreshRemainTime().TotalSeconds);
			string text = GameDataDB.StrID(505);
			Project2App.instance.LocalNotificationSys.AddNotification(GameDataDB.StrID(0), text, (int)(waitTime.TotalSeconds + 1.0), (int)ENUM_LocalNotificationType.PVPList);
			DalvitixDebug.Log(MsgLv.ENUM_Notifi, "設定本地推播, 在" + (int)(waitTime.TotalSeconds + 1.0) + "秒後, 顯示: " + text);
		}
	}

	public void NotificationForNewbieGacha()
	{
		// Schedules seven daily reminders at noon server time, starting with the next day's noon,
		// under IDs 10000 to 10006. untilMidnight is 24 h minus the time of day, so at 18:30:00 it
		// is 5 h 30 min and the first reminder is set 63000 + 1 s ahead; each later one is 24 h
		// further.
		DateTime serverTimeNow = Project2App.instance.ServerTimeNow;
		TimeSpan oneDay = new TimeSpan(24, 0, 0);
		TimeSpan untilMidnight = oneDay - new TimeSpan(serverTimeNow.Hour, serverTimeNow.Minute, serverTimeNow.Second);
		TimeSpan notifyTime1 = untilMidnight + new TimeSpan(12, 0, 0);
		TimeSpan notifyTime2 = notifyTime1 + new TimeSpan(24, 0, 0);
		TimeSpan notifyTime3 = notifyTime2 + new TimeSpan(24, 0, 0);
		TimeSpan notifyTime4 = notifyTime3 + new TimeSpan(24, 0, 0);
		TimeSpan notifyTime5 = notifyTime4 + new TimeSpan(24, 0, 0);
		TimeSpan notifyTime6 = notifyTime5 + new TimeSpan(24, 0, 0);
		TimeSpan notifyTime7 = notifyTime6 + new TimeSpan(24, 0, 0);
		string text = GameDataDB.StrID(507);
		Project2App.instance.LocalNotificationSys.AddNotification(GameDataDB.StrID(0), text, (int)(notifyTime1.TotalSeconds + 1.0), (int)ENUM_LocalNotificationType.NewbieGacha1);
		DalvitixDebug.Log(MsgLv.ENUM_Notifi, "設定本地推播, 在" + (int)(notifyTime1.TotalSeconds + 1.0) + "秒後, 顯示: " + text);
		Project2App.instance.LocalNotificationSys.AddNotification(GameDataDB.StrID(0), text, (int)(notifyTime2.TotalSeconds + 1.0), (int)ENUM_LocalNotificationType.NewbieGacha2);
		DalvitixDebug.Log(MsgLv.ENUM_Notifi, "設定本地推播, 在" + (int)(notifyTime2.TotalSeconds + 1.0) + "秒後, 顯示: " + text);
		Project2App.instance.LocalNotificationSys.AddNotification(GameDataDB.StrID(0), text, (int)(notifyTime3.TotalSeconds + 1.0), (int)ENUM_LocalNotificationType.NewbieGacha3);
		DalvitixDebug.Log(MsgLv.ENUM_Notifi, "設定本地推播, 在" + (int)(notifyTime3.TotalSeconds + 1.0) + "秒後, 顯示: " + text);
		Project2App.instance.LocalNotificationSys.AddNotification(GameDataDB.StrID(0), text, (int)(notifyTime4.TotalSeconds + 1.0), (int)ENUM_LocalNotificationType.NewbieGacha4);
		DalvitixDebug.Log(MsgLv.ENUM_Notifi, "設定本地推播, 在" + (int)(notifyTime4.TotalSeconds + 1.0) + "秒後, 顯示: " + text);
		Project2App.instance.LocalNotificationSys.AddNotification(GameDataDB.StrID(0), text, (int)(notifyTime5.TotalSeconds + 1.0), (int)ENUM_LocalNotificationType.NewbieGacha5);
		DalvitixDebug.Log(MsgLv.ENUM_Notifi, "設定本地推播, 在" + (int)(notifyTime5.TotalSeconds + 1.0) + "秒後, 顯示: " + text);
		Project2App.instance.LocalNotificationSys.AddNotification(GameDataDB.StrID(0), text, (int)(notifyTime6.TotalSeconds + 1.0), (int)ENUM_LocalNotificationType.NewbieGacha6);
		DalvitixDebug.Log(MsgLv.ENUM_Notifi, "設定本地推播, 在" + (int)(notifyTime6.TotalSeconds + 1.0) + "秒後, 顯示: " + text);
		Project2App.instance.LocalNotificationSys.AddNotification(GameDataDB.StrID(0), text, (int)(notifyTime7.TotalSeconds + 1.0), (int)ENUM_LocalNotificationType.NewbieGacha7);
		DalvitixDebug.Log(MsgLv.ENUM_Notifi, "設定本地推播, 在" + (int)(notifyTime7.TotalSeconds + 1.0) + "秒後, 顯示: " + text);
	}

	public void CancelNewbieGachaNotification(int gachaID)
	{
		// gachaID 220 maps to NewbieGacha1 (10000) and gachaID 226 maps to NewbieGacha7 (10006).
		int unique_id = (int)ENUM_LocalNotificationType.NewbieGacha1 + gachaID - 220;
		Project2App.instance.LocalNotificationSys.CancelNotification(unique_id);
	}

	public void NotificationForFreeSlotBonus()
	{
		// Free slot spins left out of 2; with none left, no reminder is set.
		int remainCount = 2 - Project2App.instance.roleSystem.GetRoleData().slotBonusData.freeSpinCount;
		if (remainCount > 0)
		{
			// Waits for the slot timer plus 18000 s (5 h) for each further spin; with no spins
			// used, that is 18000 s plus the current timer.
			TimeSpan waitTime = new TimeSpan(0, 0, (remainCount - 1) * 18000 + (int)Singleton<GUISlotReward>.instance.GetSlotAvailableTime().TotalSeconds);
			string text = GameDataDB.StrID(508);
			Project2App.instance.LocalNotificationSys.AddNotification(GameDataDB.StrID(0), text, (int)(waitTime.TotalSeconds + 1.0), (int)ENUM_LocalNotificationType.SlotBonusAvailable);
			DalvitixDebug.Log(MsgLv.ENUM_Notifi, "設定本地推播, 在" + (int)(waitTime.TotalSeconds + 1.0) + "秒後, 顯示: " + text);
		}
	}

	/// <summary>
	/// IDs handed to the plugin. Buildings take consecutive IDs from 100, EventBegin and EventEnd
	/// are 400 and 401, and the newbie gacha IDs run from 10000 to 10006. CancelAllNotification
	/// cancels every value below 10000.
	/// </summary>
	public enum ENUM_LocalNotificationType
	{
		BuildingBuildAndUpgrade1 = 100,
		BuildingBuildAndUpgrade2,
		BuildingBuildAndUpgrade3,
		BuildingBuildAndUpgrade4,
		BuildingBuildAndUpgrade5,
		GodPowerUpgrade = 200,
		GodPowerPray = 300,
		EventBegin = 400,
		EventEnd,
		PVPList = 500,
		ResourceProduction = 600,
		SlotBonusAvailable = 700,
		NewbieGacha1 = 10000,
		NewbieGacha2,
		NewbieGacha3,
		NewbieGacha4,
		NewbieGacha5,
		NewbieGacha6,
		NewbieGacha7,
		MAX
	}
}
