/*
 * Packets and a handler for system commands: GM commands, server time sync and broadcast messages.
 * GetServerNowTime stores the request time on Project2App, and the reply handler uses it to
 * compute CorrectionTime, so the two must run in that order. System and fixed messages are turned
 * into display strings from GameDataDB and queued on the broadcast list, and a few types only set
 * flags on Project2App. Zone messages go to the channel system and also to the guild channel GUI
 * when it is awake.
 */
using System;

public class JSONPG_CtoS_GMCommand
{
	public int PKID = 20;
	public string  CMCommand;
}

public class JSONPG_CtoS_GetServerNowTime
{
	public int PKID = 22;
}

public class JSONPG_StoC_ServerNowTime
{
	public int PKID = 23;
	public int iNowTime;
}

public class JSONPG_StoC_SystemMsg
{
	public int PKID = 24;
	public ENUM_SystemMsgType emType;
	public string  SystemMsg;
}

public class JSONPG_StoC_FixSystemMsg
{
	public int PKID = 25;
	public ENUM_FixSystemMsgType emType;
	public string  str1;
	public string  str2;
	public string  str3;
	public int     iArgu1;
	public int     iArgu2;
	public int     iArgu3;
}

public class JSONPG_StoC_ZoneMsg
{
	public int PKID = 26;
	public int     iRoleDBID;
	public string  strRoleName;   
	public string  SendTime;
	public string  strContent; 
}


public class JsonSlot_SystemCmd: BaseHandler 
{	
	public JsonSlot_SystemCmd( GameFramework.NetGameApplication gameApplication ) : base( gameApplication )
	{
	}
	
	protected override void initServerHandler( )
	{
	 	registerServerListener(PacketID.ENUM_JSONPG_StoC_ServerNowTime, typeof(JSONPG_StoC_ServerNowTime), _JSONPG_StoC_ServerNowTime);
		registerServerListener(PacketID.ENUM_JSONPG_StoC_SystemMsg, typeof(JSONPG_StoC_SystemMsg), _JSONPG_StoC_SystemMsg);
		registerServerListener(PacketID.ENUM_JSONPG_StoC_FixSystemMsg, typeof(JSONPG_StoC_FixSystemMsg), _JSONPG_StoC_FixSystemMsg);
		registerServerListener(PacketID.ENUM_JSONPG_StoC_ZoneMsg, typeof(JSONPG_StoC_ZoneMsg), _JSONPG_StoC_ZoneMsg);
	}

	static public void SendGMCommand( string command )
	{
		JSONPG_CtoS_GMCommand GmCmd = new JSONPG_CtoS_GMCommand();
		GmCmd.CMCommand = command;
		SwdServerService.send(GmCmd);
	}

	static public void GetServerNowTime()
	{
		JSONPG_CtoS_GetServerNowTime kGetServerNowTime = new JSONPG_CtoS_GetServerNowTime();
		SwdServerService.send(kGetServerNowTime);
		// The request time is read back by the reply handler, and a new request overwrites it.
		Project2App.instance.RequestNowTime = System.DateTime.UtcNow;
	}

	#region 全球伺服器訊息
	private void _JSONPG_StoC_ServerNowTime(object data)
	{
		JSONPG_StoC_ServerNowTime packetData = data as JSONPG_StoC_ServerNowTime;
		// iNowTime is read as seconds since the Unix epoch.
		System.DateTime serverTime = new System.DateTime(1970, 1, 1) + new System.TimeSpan(0, 0, packetData.iNowTime);
		System.DateTime nowTime    = System.DateTime.UtcNow;
		System.TimeSpan span       = nowTime - Project2App.instance.RequestNowTime;
		// span is the round trip. For example, a reply 2 s after the request, with the server
		// clock 10 s ahead of the request time, gives a correction of 10 − 2 = 8 s.
		System.TimeSpan NewCorrectionTime = serverTime - Project2App.instance.RequestNowTime - span;
	 
		// The correction is stored even when the round trip was slow. A trip over 5 s then sends
		// another request, whose reply replaces the correction.
		Project2App.instance.CorrectionTime = NewCorrectionTime;
		
		// 距離上次取回時間已超過5秒，重取。
		if (span.TotalSeconds > 5)
		{	
			//-- 取回伺服器時間
			JsonSlot_SystemCmd.GetServerNowTime();
		}
	}

	private void _JSONPG_StoC_SystemMsg(object data)
	{
		JSONPG_StoC_SystemMsg packetData = data as JSONPG_StoC_SystemMsg;
		
		// Only bulletins are handled and other types are ignored. Bulletins are converted to
		// simplified Chinese for ZHCN players and queued under the ServerShutdown type.
		switch(packetData.emType)
		{
		case ENUM_SystemMsgType.ENUM_SystemMsg_Bulletin:
		{
			string message = packetData.SystemMsg;
			if (Project2App.instance.roleSystem.GetRoleData().baseRoleData.languageType == ENUM_LanguageType.ENUM_LanguageType_ZHCN)
			{
				message = ChineseConvertor.TCtoSC(message);
			}
			Project2App.instance.m_BroadcastMessage.AddMessage(message, ENUM_FixSystemMsgType.ENUM_FixSysMsg_ServerShutdown);
		}break;
		
		}//swtich
	}
	
	private void _JSONPG_StoC_FixSystemMsg(object data)
	{
		JSONPG_StoC_FixSystemMsg packetData = data as JSONPG_StoC_FixSystemMsg;
		
		// Types without a case are ignored.
		switch(packetData.emType)
		{
		case ENUM_FixSystemMsgType.ENUM_FixSysMsg_ServerShutdown:
		{
			// 提示伺服器即將在XX秒後關閉，請勿進入遊戲
			string message = string.Format(GameDataDB.StrID(182), packetData.iArgu1);
			Project2App.instance.m_BroadcastMessage.AddMessage( message, packetData.emType );
		}break;
		
		case ENUM_FixSystemMsgType.ENUM_FixSysMsg_ServerShutdown1:
		{
			Project2App.instance.m_BroadcastMessage.AddMessage(  GameDataDB.StrID( 179 ), packetData.emType );
		}break;
		
		case ENUM_FixSystemMsgType.ENUM_FixSysMsg_ServerShutdown10:////10分鐘後系統將關機，請盡快登出
		{
			Project2App.instance.m_BroadcastMessage.AddMessage( GameDataDB.StrID( 180 ), packetData.emType );
		}break;
		
		case ENUM_FixSystemMsgType.ENUM_FixSysMsg_DisconnectBySelf:
		{
			// Only sets a flag. Acting on it is left to whatever reads DuplicateLoginFlag.
			Project2App.instance.DuplicateLoginFlag = true;
		}break;

		case ENUM_FixSystemMsgType.ENUM_FixSysMsg_Gacha:			//恭喜%s的抽卡，獲得%s星的[%s]的%s
		{
			string message = "";
			S_Citizen_Tmp gachaData = GameDataDB.CitizenDB.GetData(packetData.iArgu1);
           
			// Citizens of star level 6 or more use string 8105 with the level lowered by one, so
			// StarLV 7 shows as 6. Lower levels use string 8101 with StarLV as is.
			if (gachaData.StarLV >= 6) 
				message = string.Format(GameDataDB.StrID(8105), packetData.str1, gachaData.StarLV-1, packetData.str2, gachaData.VocName_CH);
			else
				message = string.Format(GameDataDB.StrID(8101), packetData.str1, gachaData.StarLV, packetData.str2, gachaData.VocName_CH);

			Project2App.instance.m_BroadcastMessage.AddMessage(message, packetData.emType);
		}break;

		case ENUM_FixSystemMsgType.ENUM_FixSysMsg_Gacha_CitizenChip:	//哇噢，%s從召喚工房獲得你夢寐以求的%s[%s]啦
		{
			S_Citizen_Tmp gachaData = GameDataDB.CitizenDB.GetData(packetData.iArgu1);
			string message = string.Format(GameDataDB.StrID(8106), packetData.str1, packetData.str2, gachaData.VocName_CH);
			Project2App.instance.m_BroadcastMessage.AddMessage(message, packetData.emType);
		}break;

		case ENUM_FixSystemMsgType.ENUM_FixSysMsg_CitizenEvolution:	//恭喜%s的[%s]的[%s]進化到%s星
		{
			S_Citizen_Tmp gachaData = GameDataDB.CitizenDB.GetData(packetData.iArgu1);
			string message = string.Format(GameDataDB.StrID(8102), packetData.str1, packetData.str2, gachaData.VocName_CH, gachaData.StarLV);
			Project2App.instance.m_BroadcastMessage.AddMessage(message, packetData.emType);
		}break;

		case ENUM_FixSystemMsgType.ENUM_FixSysMsg_VisitorEmploy:	//恭喜玩家%s的公民[%s](%s)突破成功
		{
			S_Citizen_Tmp gachaData = GameDataDB.CitizenDB.GetData(packetData.iArgu1);
			string message = string.Format(GameDataDB.StrID(8107), packetData.str1, packetData.str2, gachaData.VocName_CH, gachaData.StarLV);
			Project2App.instance.m_BroadcastMessage.AddMessage(message, packetData.emType);
		}break;

		case ENUM_FixSystemMsgType.ENUM_FixSysMsg_PVEPass:
		{
			//戰勝了前所未見的獨眼巨人 Boss
			int DungeonID = packetData.iArgu1 * 10;
			// The dungeon ID is iArgu1 times ten, so 12 looks up dungeon 120.
			S_Pve_Tmp dungeonData = GameDataDB.PveDB.GetData(DungeonID);
			// The boss name is the text after the first dot, so "A.B" gives "B". Without a dot the
			// name stays empty.
			int idx = dungeonData.Name_CH.IndexOf(".");
			string BossName = string.Empty;
			if (idx >= 0)
			{
				BossName = dungeonData.Name_CH.Substring(idx+1);
			}

			string message = string.Format(GameDataDB.StrID(8103), packetData.str1, BossName);
			Project2App.instance.m_BroadcastMessage.AddMessage(message, packetData.emType);
		}break;

		case ENUM_FixSystemMsgType.ENUM_FixSysMsg_EventPass:
		{
			S_Event_Tmp eventData = GameDataDB.EventDB.GetData(packetData.iArgu1);

			// The last decimal digit of the GUID picks one of ten strings starting at 3905, so
			// GUID 1234 gives string 3909.
			int idx = eventData.GetGUID() % 10;
			string message = string.Format(GameDataDB.StrID(8104), packetData.str1, GameDataDB.StrID(3905 + idx), eventData.Name_CH);
			
			Project2App.instance.m_BroadcastMessage.AddMessage(message, packetData.emType);
		}break;

		case ENUM_FixSystemMsgType.ENUM_FixSysMsg_EvilKC:
		{
			Project2App.instance.m_IsEvilKC = true;
		}break;

		}//swtich
	}

	private void _JSONPG_StoC_ZoneMsg(object data)
	{
		JSONPG_StoC_ZoneMsg packetData = data as JSONPG_StoC_ZoneMsg;

		// DateTime.Parse throws on an empty string, so an empty send time is replaced with a fixed
		// date first.
		if (packetData.SendTime.Length == 0)
		{
			packetData.SendTime = "1900/01/01";
		}

		S_ZoneMessageData zoneData = new S_ZoneMessageData();
		zoneData.roleDBID = packetData.iRoleDBID;
		zoneData.roleName = packetData.strRoleName;
		zoneData.CreateTime = System.DateTime.Parse(packetData.SendTime);
		zoneData.content = packetData.strContent;
		
		Project2App.instance.m_ChannelSystem.AddZoneMessage(zoneData);

		// The message is always stored in the channel system first, and the GUI is only updated if
		// it has been awakened.
		if (Singleton<GUIGuildChannel>.m_IsAwake)
		{
			if (Singleton<GUIGuildChannel>.instance.m_CreatedSlot[0])
			{
				Singleton<GUIGuildChannel>.instance.AddZoneMessage(zoneData);
			}
			
			// While the zone channel is hidden, the new-message state and the tab icon are updated
			// instead.
			if (!Singleton<GUIGuildChannel>.instance.m_ZoneChannel.gameObject.activeInHierarchy)
			{
				Project2App.instance.m_ChannelSystem.SetNewZoneMessage();
				Singleton<GUIGuildChannel>.instance.UpdateTagNewIcon();
			}
		}
	}
	#endregion
}
