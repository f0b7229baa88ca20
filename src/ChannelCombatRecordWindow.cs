/*
 * Shows one shared channel combat record in a popup anchored to the middle-right of the HUD. SetUI
 * fills it in. It lights stars by score and shows the damage percent. It places the player and the
 * rival on the attacker or defender side, picks win or lose text, and shows rewards and the six
 * attacking troop slots. It then enables or disables replay by age and flags, and keeps the record
 * in m_CombatHistory. The replay button reads that record to request the replay from the server.
 * Close drops the record again.
 */
using UnityEngine;
using System;
using TMPro;

[PrefabAttribute("Prefabs/HUD/Menu/ChannelCombatRecordWindow")]
public class ChannelCombatRecordWindow : Singleton<ChannelCombatRecordWindow>
{
    public tk2dSprite[] m_StarIcon = new tk2dSprite[3];
    public tk2dSprite[] m_StarIcon_Empty = new tk2dSprite[3];
    public tk2dSprite m_WinLight;
    public TextMeshPro m_PercentValue;
    public TextMeshPro m_ResultWinText;
    public TextMeshPro m_ResultLoseText;

    public tk2dUIItem m_ExitButton;

    public tk2dSlicedSprite m_FrameBG;

	public TextMesh m_AttackerName;
    public UserHeadPicture m_AttackerHeadPicture;
    public cUI_PvpExpIcon m_AttackerPvpIcon;
    public TextMeshPro m_AttackerPvpScore;
    public TextMeshPro m_AttackerLv;
    public GuildFlag m_AttackerGuildFlag;
    public TextMesh m_AttackerGuildName;

    public TextMesh m_DefenderName;
    public UserHeadPicture m_DefenderHeadPicture;
    public cUI_PvpExpIcon m_DefenderPvpIcon;
    public TextMeshPro m_DefenderPvpScore;
    public TextMeshPro m_DefenderLv;
    public GuildFlag m_DefenderGuildFlag;
    public TextMesh m_DefenderGuildName;

    public TextMeshPro m_GoldValueText;
    public TextMeshPro m_SoulValueText;

    public cUI_PvpExpIcon m_ScoreValueIcon;
    public TextMeshPro m_ScoreValueText;

    public cUI_MessageCitizenSlot[] m_CitizenSlot = new cUI_MessageCitizenSlot[6];
    public GameObject m_AllCitizenContent;
    public GameObject m_CitizenSlotRefObj;

    public tk2dUIItem m_ReplayButton;
    public TextMesh m_ReplayButtonText;
    public tk2dSprite m_ReplayButtonDisableSprite;

    public TextMesh m_DateText;

    protected virtual void Awake()
    {
        SetParent(GUIHUD.instance.m_MiddleRightAnchor);
        Vector3 pos = this.transform.localPosition;
        pos.x = -270;
        pos.y = -55;
        this.transform.localPosition = pos;

        // Clones the hidden reference slot six times in a row, spaced by its collider width plus
        // 4. With a width of 60, the slots sit at x, x+64, x+128 and so on.
        Vector3 slotPos = m_CitizenSlotRefObj.transform.localPosition;
        Vector3 size = m_CitizenSlotRefObj.GetComponent<BoxCollider>().size;
        float xOffest = size.x + 4;
        for (int iNo = 0; iNo < 6; iNo++)
        {
            GameObject slotObj = Instantiate(m_CitizenSlotRefObj) as GameObject;
            slotObj.SetActive(true);
            slotObj.name = m_CitizenSlotRefObj.name + iNo;
            slotObj.transform.parent = m_AllCitizenContent.transform;
            slotObj.transform.localPosition = new Vector3(slotPos.x + iNo * xOffest, slotPos.y, slotPos.z);
            m_CitizenSlot[iNo] = new cUI_MessageCitizenSlot();
            m_CitizenSlot[iNo].Init(slotObj);
        }
        m_ReplayButtonText.text = GameDataDB.StrID(2104);
        m_ReplayButtonText.GetComponent<DalvitixShadowText>().UpdateFont();
    }

    public void SetPositionZ(float zValue)
    {
        Vector3 pos = this.transform.localPosition;
        pos.z = zValue;
        this.transform.localPosition = pos;
    }

    void Start()
	{
		m_ExitButton.OnClickUIItem += OnCloseButtonClick;
        m_ReplayButton.OnClickUIItem += OnReplayButtonClick;
    }

    /// <summary>
    /// Also drops the record kept for the replay button, so a reopened window must call SetUI again
    /// before replay.
    /// </summary>
    public override void Close()
    {
        base.Close();
        m_CombatHistory = null;
    }
    public S_CombatHistory m_CombatHistory = null;//紀錄目前顯示的,以利重播使用
	public void SetUI(S_ShareCombatHistory recordData)
	{
        // Clears every star first, then lights score filled stars and leaves the rest empty. With
        // score 2, stars 0 and 1 are filled and star 2 is empty. score must stay between 0 and
        // m_StarIcon.Length, or the first loop indexes past the array.
        for (int iNo = 0; iNo < m_StarIcon.Length; iNo++)
        {
            m_StarIcon[iNo].gameObject.SetActive(false);
            m_StarIcon_Empty[iNo].gameObject.SetActive(false);
        }

        for (int iNo = 0; iNo < recordData.ComBatData.score; iNo++)
        {
            m_StarIcon[iNo].gameObject.SetActive(true);
        }

        for (int iNo = recordData.ComBatData.score; iNo < m_StarIcon.Length; iNo++)
        {
            m_StarIcon_Empty[iNo].gameObject.SetActive(true);
        }
        m_PercentValue.text = recordData.ComBatData.damagePercent + "%";
        ChannelRecordPlayerInfo selfData = new ChannelRecordPlayerInfo();
        selfData.roleName = recordData.strRoleName;
        selfData.openID = recordData.strOpenID;
        selfData.gameLv = recordData.ComBatData.iGameLv;
        selfData.pvpExp = recordData.ComBatData.iPvpExp;
        // The player's guild comes from the current guild data, not from the record, so it shows
        // today's guild even for an old fight.
        S_GuildBaseData myGuild = Project2App.instance.m_GuildSystem.m_MyGuildData;
        selfData.guildIcon1 = myGuild.icon1;
        selfData.guildIcon2 = myGuild.icon2;
        selfData.guildIcon3 = myGuild.icon3;
        selfData.guildName = myGuild.guildName;

        ChannelRecordPlayerInfo rivalData = new ChannelRecordPlayerInfo();
        rivalData.roleName = recordData.ComBatData.rivalRoleName;
        rivalData.openID = recordData.ComBatData.rivalOpenID;
        rivalData.gameLv = recordData.ComBatData.rivalGameLv;
        rivalData.pvpExp = recordData.ComBatData.rivalPvpExp;
        rivalData.guildIcon1 = recordData.ComBatData.rivalGuildIcon1;
        rivalData.guildIcon2 = recordData.ComBatData.rivalGuildIcon2;
        rivalData.guildIcon3 = recordData.ComBatData.rivalGuildIcon3;
        rivalData.guildName = recordData.ComBatData.rivalGuildName;

        m_ResultWinText.gameObject.SetActive(false);
        m_ResultLoseText.gameObject.SetActive(false);
        // iType 1 puts the player on the attacker side, and the attack counts as won at 50% damage
        // or more. Any other type makes the player the defender, who wins only below 50%. At
        // exactly 50%, the attacker wins and the defender loses.
        if (recordData.iType == 1)
        {
            SetAttackerInfo(selfData);
            SetDefenderInfo(rivalData);
            if (recordData.ComBatData.damagePercent >= 50)
            {
                m_WinLight.gameObject.SetActive(true);
                m_ResultWinText.gameObject.SetActive(true);
                m_ResultWinText.text = GameDataDB.StrID(4603);
            }
            else
            {
                m_WinLight.gameObject.SetActive(false);
                m_ResultLoseText.gameObject.SetActive(true);
                m_ResultLoseText.text = GameDataDB.StrID(4604);
            }
        }
        else
        {
            SetAttackerInfo(rivalData);
            SetDefenderInfo(selfData);
            if (recordData.ComBatData.damagePercent < 50)
            {
                m_WinLight.gameObject.SetActive(true);
                m_ResultWinText.gameObject.SetActive(true);
                m_ResultWinText.text = GameDataDB.StrID(4605);
            }
            else
            {
                m_WinLight.gameObject.SetActive(false);
                m_ResultLoseText.gameObject.SetActive(true);
                m_ResultLoseText.text = GameDataDB.StrID(4606);
            }
        }

        // A practice fight shows the same StrID(184) string in all three reward fields, with a
        // neutral grey gradient and the alternate frame sprite.
        if (recordData.ComBatData.flag.Practice)
        {
            m_FrameBG.SetSprite("SortListBG_2");
            m_GoldValueText.text = GameDataDB.StrID(184);
            m_ScoreValueText.text = GameDataDB.StrID(184);

            m_SoulValueText.text = GameDataDB.StrID(184);
            TMPro.VertexGradient vertColor = m_ScoreValueText.colorGradient;
            vertColor.topLeft = new Color32(234, 234, 234, 255);
            vertColor.topRight = new Color32(255, 255, 255, 255);
            vertColor.bottomLeft = new Color32(157, 157, 157, 255);
            vertColor.bottomRight = new Color32(158, 158, 158, 255);
            m_ScoreValueText.colorGradient = vertColor;
        }
        else
        {
            m_FrameBG.SetSprite("SortListBG");
            // Gold and soul use N0 with the current culture's group separators, such as 12345 as
            // "12,345" in an English culture. The score change prints as a plain signed number.
            m_GoldValueText.text = string.Format("{0:N0}", recordData.ComBatData.gotGold);
            m_SoulValueText.text = string.Format("{0:N0}", recordData.ComBatData.gotSP);
            m_ScoreValueText.text = string.Format("{0}", recordData.ComBatData.gotPvpExp);

            TMPro.VertexGradient vertColor = m_ScoreValueText.colorGradient;
            // The score change is green when positive, red when negative and neutral grey when
            // zero.
            if (recordData.ComBatData.gotPvpExp > 0)
            {
                vertColor.topLeft = new Color32(51, 216, 0, 255);
                vertColor.topRight = new Color32(51, 216, 0, 255);
                vertColor.bottomLeft = new Color32(0, 144, 7, 255);
                vertColor.bottomRight = new Color32(0, 144, 7, 255);
            }
            else if(recordData.ComBatData.gotPvpExp < 0)
            {
                vertColor.topLeft = new Color32(255, 29 , 29, 255);
                vertColor.topRight = new Color32(255, 29, 29, 255);
                vertColor.bottomLeft = new Color32(195, 55, 0, 255);
                vertColor.bottomRight = new Color32(195, 55, 0, 255);
            }
            else
            {
                vertColor.topLeft = new Color32(234, 234, 234, 255);
                vertColor.topRight = new Color32(255, 255, 255, 255);
                vertColor.bottomLeft = new Color32(157, 157, 157, 255);
                vertColor.bottomRight = new Color32(158, 158, 158, 255);
            }
            m_ScoreValueText.colorGradient = vertColor;
        }
        // The rank icon always follows the player's own iPvpExp, whichever side the player is on.
        m_ScoreValueIcon.SetSpriteByExp(recordData.ComBatData.iPvpExp);

        // Needs at least six ids in atkTroopTmpID. An id of 0 or below leaves the slot empty. An
        // id of 1000 or more is looked up as a citizen, and a missing entry stays empty. Ids from
        // 1 to 999 hold a row and column, so 203 becomes row 2 and column 3.
        for (int iNo = 0; iNo < 6; iNo++)
        {
            int id = recordData.ComBatData.atkTroopTmpID[iNo];
            m_CitizenSlot[iNo].SetEmpty();
            if (id <= 0)
                continue;
            if (id >= 1000)
            {
                S_Citizen_Tmp citizenData = GameDataDB.CitizenDB.GetData(id);
                if (citizenData == null)
                {
                    m_CitizenSlot[iNo].SetEmpty();
                }
                else
                {
                    m_CitizenSlot[iNo].SetData(citizenData);
                }
            }
            else
            {
                int row = id / 100;
                int col = id % 100;
                m_CitizenSlot[iNo].SetGodPowerData(row, col);
            }
        }
        // A replay expires three days after the fight. It stays available only while time remains,
        // the Replay flag is set and SharedReplay is not. Otherwise the button is disabled,
        // covered by its disable sprite and given half-transparent text.
        DateTime replayExpiredTime = recordData.ComBatData.createTime;
        replayExpiredTime = replayExpiredTime.AddDays(3);
        TimeSpan replayTime = Dalvitix2DUtility.RemainTime(replayExpiredTime);
        Color color = m_ReplayButtonText.color;
        if (replayTime.TotalSeconds > 0 && recordData.ComBatData.flag.Replay && !recordData.ComBatData.flag.SharedReplay)
        {
            m_DateText.text = string.Format(GameDataDB.StrID(4607), Dalvitix2DUtility.TimeSpanToString(replayTime));
            m_ReplayButton.enabled = true;
            m_ReplayButtonDisableSprite.gameObject.SetActive(false);
            color.a = 1;
        }
        else
        {
            m_DateText.text = GameDataDB.StrID(4608);
            m_ReplayButton.enabled = false;
            m_ReplayButtonDisableSprite.gameObject.SetActive(true);
            color.a = 0.5f;
        }
        m_DateText.GetComponent<DalvitixShadowText>().UpdateFont();
        m_ReplayButtonText.color = color;
        m_CombatHistory = recordData.ComBatData;
    }
    void SetAttackerInfo(ChannelRecordPlayerInfo attackerInfo)
    {
        m_AttackerName.text = attackerInfo.roleName;
        m_AttackerHeadPicture.SetFacebookID(Dalvitix2DUtility.GetRealOpenID(attackerInfo.openID));
        
        m_AttackerPvpIcon.SetSpriteByExp(attackerInfo.pvpExp);
        m_AttackerPvpScore.text = attackerInfo.pvpExp.ToString();
        // The level line puts the StrID(164) label in a <sub> rich-text tag before the number.
        m_AttackerLv.text = string.Format("<sub>{0}</sub>{1}", GameDataDB.StrID(164), attackerInfo.gameLv);
        // A null or empty guild name hides both the flag and the name, so a player without a guild
        // shows neither.
        if (!string.IsNullOrEmpty(attackerInfo.guildName))
        {
            m_AttackerGuildFlag.SetFlag(attackerInfo.guildIcon1, attackerInfo.guildIcon2, attackerInfo.guildIcon3);
            m_AttackerGuildName.text = attackerInfo.guildName;
            m_AttackerGuildFlag.gameObject.SetActive(true);
            m_AttackerGuildName.gameObject.SetActive(true);
        }
        else
        {
            m_AttackerGuildFlag.gameObject.SetActive(false);
            m_AttackerGuildName.gameObject.SetActive(false);
        }
    }

    void SetDefenderInfo(ChannelRecordPlayerInfo defenderInfo)
    {
        m_DefenderName.text = defenderInfo.roleName;
        m_DefenderHeadPicture.SetFacebookID(Dalvitix2DUtility.GetRealOpenID(defenderInfo.openID));

        m_DefenderPvpIcon.SetSpriteByExp(defenderInfo.pvpExp);
        m_DefenderPvpScore.text = defenderInfo.pvpExp.ToString();
        m_DefenderLv.text = string.Format("<sub>{0}</sub>{1}", GameDataDB.StrID(164), defenderInfo.gameLv);
        if (!string.IsNullOrEmpty(defenderInfo.guildName))
        {
            m_DefenderGuildFlag.SetFlag(defenderInfo.guildIcon1, defenderInfo.guildIcon2, defenderInfo.guildIcon3);
            m_DefenderGuildName.text = defenderInfo.guildName;
            m_DefenderGuildFlag.gameObject.SetActive(true);
            m_DefenderGuildName.gameObject.SetActive(true);
        }
        else
        {
            m_DefenderGuildFlag.gameObject.SetActive(false);
            m_DefenderGuildName.gameObject.SetActive(false);
        }
    }

    void OnCloseButtonClick(tk2dUIItem uiItem)
    {
        CloseEX();
    }

    /// <summary>
    /// Uses the record stored by the last SetUI. The wait indicator appears only when GetReplay
    /// returns true, and a false result leaves the window unchanged.
    /// </summary>
    void OnReplayButtonClick(tk2dUIItem uiItem)
    {
        if (JsonSlot_Combat.GetReplay(m_CombatHistory.combatDBID))
        {
            GUIWaitServerResponse.instance.Show();
        }
    }
}
