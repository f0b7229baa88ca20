/*
 * Runs a banner that shows queued messages one at a time. Messages live in a fixed pool of
 * BroadcastMsgData slots. AddMessage fills a free slot, or recycles an old one, and starts the
 * UpdateMessage chain when the banner is inactive. Each pass asks GetNextDataIndex for the next
 * showable slot. It slides that text in on one of two alternating TextMesh objects while pushing
 * the other out, then waits m_ShowTime and starts again. When nothing qualifies, the banner
 * deactivates itself until the next AddMessage.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using DG.Tweening;

public class BroadcastMessage : Singleton<BroadcastMessage>
{
	public TextMesh m_MessageText1;
	public TextMesh m_MessageText2;
	public tk2dUIMask m_TopMask;
	public tk2dUIMask m_BottomMask;
	public float m_ShowTime = 5;
    public int m_StayTime = 1;
    public int m_MaxMessage = 10;
    public int m_DelayTime = 8;

    private int m_DataIndex = -1;

    System.Collections.Generic.List<string> m_MessageList = new System.Collections.Generic.List<string>();
    List<BroadcastMsgData> m_MsgDataList;
    int m_Index = 0;

    protected virtual void Awake()
    {
        Vector3 pos = gameObject.transform.localPosition;
        // Centers the banner on the GUI camera's native width and widens both masks to the UI
        // screen width.
        pos.x = Project2App.instance.dalvitix2DSystem.GetGUICamera().nativeResolutionWidth / 2;
        gameObject.transform.localPosition = pos;
        Vector2 size = m_TopMask.size;
        size.x = SpriteHelper.GetScreenWidthForUI();
        m_TopMask.size = size;
        m_BottomMask.size = size;
    }

    void Start()
    {
    }

	public void AddMessage(string message, ENUM_FixSystemMsgType type = default(ENUM_FixSystemMsgType))
    {
        // The pool is built on first use with m_MaxMessage slots, and GetNextDataIndex wraps at
        // m_MaxMessage, so the two must match.
        if(m_MsgDataList == null)
        {
            m_MsgDataList = new List<BroadcastMsgData>();
            for(int i = 0; i < m_MaxMessage; i++)
            {
                BroadcastMsgData data = new BroadcastMsgData();
                m_MsgDataList.Add(data);
            }
        }
        int index = m_MsgDataList.FindIndex(x => string.IsNullOrEmpty(x.message));
        BroadcastMsgData msgData = null;
        if(index != -1)
        {
            msgData = m_MsgDataList[index];
        }
        else
        {
            // When every slot holds a message, the earliest expired slot is overwritten, or else
            // the earliest created one.
            msgData = GetNextRemovedData();
        }
        msgData.message = message;
        msgData.createTime = DateTime.UtcNow;
        msgData.removeTime = new DateTime(0);
        // Types below 10 are system messages, which still show during battle. The two gacha types
        // get a createTime m_DelayTime seconds ahead (8 by default), so they stay hidden until
        // then.
        if ((int)type < 10)
        {
            msgData.isSystemMsg = true;
        }
        else if (type == ENUM_FixSystemMsgType.ENUM_FixSysMsg_Gacha || type == ENUM_FixSystemMsgType.ENUM_FixSysMsg_Gacha_CitizenChip)
        {
            msgData.createTime = msgData.createTime.AddSeconds(m_DelayTime);
        }
        // A display loop starts only when the banner is inactive, so calls made while it runs just
        // fill slots. m_Index is reset so the first message enters on m_MessageText1.
        if (gameObject.activeInHierarchy == false)
        {
            m_MessageText1.gameObject.SetActive(false);
            m_MessageText2.gameObject.SetActive(false);
            Open();
            m_Index = 0;
            StartCoroutine(UpdateMessage());
        }
	}

    BroadcastMsgData GetNextRemovedData()
    {
        BroadcastMsgData data = null;
        DateTime now = DateTime.UtcNow;
        for(int iNo = 0; iNo < m_MsgDataList.Count; iNo++)
        {
            // Zero ticks means the slot was never shown. now doubles as the running minimum, so
            // the shown slot with the earliest passed removeTime wins.
            if(m_MsgDataList[iNo].removeTime.Ticks != 0 && m_MsgDataList[iNo].removeTime < now )
            {
                now = m_MsgDataList[iNo].removeTime;
                data = m_MsgDataList[iNo];
            }
        }
        if(data == null)
        {
            // Held-back messages are created in the future, so the earliest of all is taken.
            now = DateTime.MaxValue;
            for (int iNo = 0; iNo < m_MsgDataList.Count; iNo++)
            {
                if (m_MsgDataList[iNo].createTime < now)
                {
                    now = m_MsgDataList[iNo].createTime;
                    data = m_MsgDataList[iNo];
                }
            }
        }
        return data;
    }

    /// <summary>
    /// Advances m_DataIndex round-robin, starting after the last shown slot; with ten slots and
    /// index 9, the search begins at 0. A full lap without a match leaves -2 if a message was held
    /// back by delay or battle, else -1. Expired slots are emptied along the way.
    /// </summary>
    void GetNextDataIndex()
    {
        int firstIndex = -1;
        bool isGetData = false;
        bool delayMsg = false;
        BroadcastMsgData msgData = null;
        DateTime now = DateTime.UtcNow;
        while (isGetData == false)
        {
            m_DataIndex++;
            if(m_DataIndex >= m_MaxMessage)
            {
                m_DataIndex = 0;
            }
            if(firstIndex == -1)
            {
                firstIndex = m_DataIndex;
            }
            else if(firstIndex == m_DataIndex && isGetData == false)
            {
                if (delayMsg)
                {
                    m_DataIndex = -2;
                    break;
                }
                else
                {
                    m_DataIndex = -1;//没有讯息
                    break;
                }
            }
            msgData = m_MsgDataList[m_DataIndex];
            if(string.IsNullOrEmpty(msgData.message))
            {
                continue;
            }
            S_CombatData combatData = Project2App.instance.combatManager.GetCombatData();
            if (combatData != null)
            {
                if(combatData.state == ENUM_CombatState.ENUM_CombatState_BattleConfirm ||
                    combatData.state == ENUM_CombatState.ENUM_CombatState_Battling)
                {
                    if (msgData.isSystemMsg == false) //打架中只有系统讯息显示
                    {
                        delayMsg = true;
                        continue;
                    }
                }
            }
            if (msgData.createTime > now)
            {
                delayMsg = true;
                continue;
            }
            if (msgData.removeTime > now || msgData.removeTime.Ticks == 0)
            {
                if (msgData.createTime <= now)
                {
                    isGetData = true;
                    continue;
                }
            }
            if(msgData.removeTime <= now)
            {
                msgData.SetEmpty();
            }
        }
    }

    IEnumerator UpdateMessage()
    {
        GetNextDataIndex();
        // Both negative results hide the banner and reset the cursor, which ends the chain.
        if(m_DataIndex < 0)
        {   //没有讯息
            gameObject.SetActive(false);
            m_DataIndex = -1;
            yield break;
        }
        if (gameObject.activeInHierarchy == false)
        {
            Open();
        }
        TextMesh message = null;
        // An even m_Index uses m_MessageText1 and an odd one uses m_MessageText2. The chosen text
        // starts 42 units down and rises 40 units in half a second.
        if (m_Index % 2 == 0)
        {
            message = m_MessageText1;
        }
        else
        {
            message = m_MessageText2;
        }
        BroadcastMsgData data = m_MsgDataList[m_DataIndex];
        Vector3 pos = message.transform.localPosition;
        pos.y = -40 - 2;
        message.transform.localPosition = pos;
        message.transform.DOLocalMoveY(pos.y + 40, 0.5f);
        message.text = data.message;
        message.GetComponent<DalvitixOutlineText>().UpdateFont();
        message.gameObject.SetActive(true);
        // The stay time starts at first display. With m_StayTime 1 and m_ShowTime 5, removeTime
        // has passed by the next pass, so the slot is emptied instead of being shown again.
        if(data.removeTime.Ticks == 0)
        {
            data.removeTime = DateTime.UtcNow;
            data.removeTime = data.removeTime.AddSeconds(m_StayTime);
        }
        // After the increment, message is the other text, which holds the previous message and
        // rises 40 more units out of view.
        m_Index++;
        if (m_Index % 2 == 0)
        {
            message = m_MessageText1;
        }
        else
        {
            message = m_MessageText2;
        }
        pos = message.transform.localPosition;
        message.transform.DOLocalMoveY(pos.y + 40, 0.5f);

        yield return new WaitForSeconds(m_ShowTime);
        StartCoroutine(UpdateMessage());
    }
}

/// <summary>
/// One pool slot: a null message marks it free, and zero-tick times mark createTime and removeTime
/// as unset.
/// </summary>
class BroadcastMsgData
{
    public DateTime createTime;
    public DateTime removeTime;
    public string message;
    public bool isSystemMsg;

    public BroadcastMsgData()
    {
        SetEmpty();
    }

    public void SetEmpty()
    {
        message = null;
        createTime = new DateTime(0);
        removeTime = new DateTime(0);
        isSystemMsg = false;
    }
}
