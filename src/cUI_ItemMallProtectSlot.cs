/*
 * Shows the protection item slot with a cooldown line: while the player's protection cooldown is
 * still running the slot is greyed out and shows the time left; otherwise it shows how long a
 * cooldown this purchase would start, based on the listing's Count.
 */
using System;
using UnityEngine;

public class cUI_ItemMallProtectSlot : cUI_ItemMallBaseSlot
{
    #region 覆寫函數

    public TextMesh m_CoolDownTitleText;
    public TextMesh m_CoolDownTimeText;

    public override void Init(GameObject GameObjectParent)
    {
        base.Init(GameObjectParent);

        m_CoolDownTitleText = GameObjectParent.transform.Find("ButtonGraphic/CoolDownContent/CoolDownTitleText")
            .GetComponent<TextMesh>();
        m_CoolDownTimeText = GameObjectParent.transform.Find("ButtonGraphic/CoolDownContent/CoolDownTimeText")
            .GetComponent<TextMesh>();
    }

    public override void SetData(S_ItemMall_Tmp sData)
    {
        if (sData == null)
            return;

        // The overlay is cleared after base.SetData so each call decides it only from the current
        // cooldown.
        base.SetData(sData);

        // 檢查是否可以購買
        m_BaseSprite_Disable.gameObject.SetActive(false);

        // Remaining time is measured against the player's stored protection cooldown time.
        var remainTime = Dalvitix2DUtility.RemainTime(Project2App.instance.roleSystem.m_PlayerRoleData.baseRoleData.protectCD);
        if (remainTime.TotalSeconds > 0.0f)
        {
            m_BaseSprite_Disable.gameObject.SetActive(true);

            m_CoolDownTitleText.text = GameDataDB.StrID(1416);
            m_CoolDownTimeText.text = string.Format("{0}", Dalvitix2DUtility.TimeSpanToString(remainTime));
        }
        else
        {
            // 設定一個將要冷卻的時間
            var willCool = new TimeSpan(sData.Count*5, 0, 0);
            m_CoolDownTitleText.text = GameDataDB.StrID(1417);
            m_CoolDownTimeText.text = string.Format("{0}", Dalvitix2DUtility.TimeSpanToString(willCool));
        }
    }

    public override void SetEmpty()
    {
        base.SetEmpty();
    }

    #endregion
}
