/*
 * Bridges the game's reminders to an Android Java plugin and ties them to the app life cycle.
 * Pausing while connected to the game server, or quitting, asks LocalNotificationData to schedule
 * the current set. Starting or resuming the app cancels all non-newbie IDs through
 * LocalNotificationData.CancelAllNotification, which calls back into CancelNotification here.
 * Every plugin call goes through m_Plugin, which creates the Java object on first use.
 */
using System;
using UnityEngine;

public class LocalNotificationSystem
{
	private AndroidJavaObject m_plugin;

	public LocalNotificationData localNotificationData = new LocalNotificationData();

	public LocalNotificationSystem()
	{
	}

	public AndroidJavaObject m_Plugin
	{
		get
		{
			// Created lazily on first access, with the plugin's static Init called right after;
			// later accesses reuse the same object.
			if (this.m_plugin == null)
			{
				this.m_plugin = new AndroidJavaObject("com.nortano.localnotify.LocalNotification");
				this.m_plugin.CallStatic("Init");
			}
			return this.m_plugin;
		}
	}

	public void OnApplicationInit()
	{
		this.CleanNotification();
	}

	public void OnApplicationPause(bool paused)
	{
		// Reminders are scheduled on pause only while connected to the game server; a resume
		// always cancels them.
		if (paused)
		{
			if (Project2App.instance.serverSevice.IsConnectToGameServer())
			{
				this.SetNotificationForAllNeed();
			}
		}
		else
		{
			this.CleanNotification();
		}
	}

	public void OnApplicationQuit()
	{
		this.SetNotificationForAllNeed();
	}

	public void AddNotification(string title, string message, int addSeconds, int unique_id = -1)
	{
		// The title is passed as both the ticker text and the title.
		this.SetNotification(title, title, message, addSeconds, unique_id);
	}

	public void AddNotification(string title, string message, int hour, int minute, bool isRepeatDay, int unique_id = -1)
	{
		// Builds today's local time at the given hour and minute, keeping the current second, and
		// sends it as UTC ticks with the repeat flag. For example, a call at 10:15:42 with 21 and
		// 0 targets 21:00:42 today.
		DateTime now = DateTime.Now;
		DateTime localTime = new DateTime(now.Year, now.Month, now.Day, hour, minute, now.Second);
		long ticks = localTime.ToUniversalTime().Ticks;
		this.SetNotification(title, title, message, ticks, isRepeatDay, unique_id);
	}

	private void SetNotification(string tickerText, string title, string message, int addSeconds, int unique_id = -1)
	{
		this.m_Plugin.CallStatic("sendNotification", new object[]
		{
			tickerText,
			title,
			message,
			addSeconds,
			unique_id
		});
	}

	private void SetNotification(string tickerText, string title, string message, long UtcTicks, bool isRepeatDay, int unique_id = -1)
	{
		// Calls the same Java method as the seconds overload; the two calls differ in argument
		// count and in passing a long instead of an int.
		this.m_Plugin.CallStatic("sendNotification", new object[]
		{
			tickerText,
			title,
			message,
			UtcTicks,
			isRepeatDay,
			unique_id
		});
	}

	private void SetNotificationForAllNeed()
	{
		this.localNotificationData.SetNotificationForAllNeed();
		DalvitixDebug.Log(MsgLv.ENUM_Notifi, "Call SetNotificationForAllNeed Scuess!!");
	}

	public void CancelNotification(int unique_id)
	{
		this.m_Plugin.CallStatic("cancelNotification", new object[]
		{
			unique_id
		});
	}

	private void CancelAllNotification()
	{
		this.localNotificationData.CancelAllNotification();
	}

	private void CleanNotification()
	{
		this.CancelAllNotification();
		DalvitixDebug.Log("Call CleanNotification Scuess!!");
	}

	public static void NotificationMessage(string title, string message, int hour, int Minute, bool isRepeatDay)
	{
		DateTime now = DateTime.Now;
		DateTime newDate = new DateTime(now.Year, now.Month, now.Day, hour, Minute, 0);
		LocalNotificationSystem.NotificationMessage(title, message, newDate, isRepeatDay);
	}

	public static void NotificationMessage(string title, string message, DateTime newDate, bool isRepeatDay)
	{
	}
}
