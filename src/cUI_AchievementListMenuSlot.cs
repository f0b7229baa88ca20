/*
 * Fills one achievement row from an AchievementShowData. It sets the title, the detail text with
 * its target filled in, an optional clamped progress bar, the button look for the achievement's
 * state, and the first gift's icon and count. Each of the four SetSlot methods sets the status
 * icon, whether the button is enabled, the icon sprite and the visibility of the button text.
 * SetData caches the button background sprite that SetSlotAchieved and SetSlotGoTo use, so it has
 * to run before them.
 */
using UnityEngine;
using System;
using TMPro;

public class cUI_AchievementListMenuSlot : MonoBehaviour 
{
    public tk2dSprite   m_StatusIcon;       // Achieved _3y_complete

    public tk2dSprite   m_TypeIcon;         // 圖示
    public TextMesh     m_GiftTitleText;    // 獎勵文字
    public TextMesh     m_TitleText;        // 成就標題
    public SmartTextMesh m_DetailText;      // 成就內容

    public TextMeshPro  m_ProgressText;     // 完成度文字
    public tk2dUIProgressBar m_ProgressBar; //完成度進度條
    public tk2dSprite   m_GiftIcon;        //獎勵物品icon
    public tk2dSprite   m_StarIcon;         //星數 Icon
    public TextMeshPro  m_GiftValue;        //獎勵物品數字

    public tk2dUIItem   m_Button;
    private tk2dSprite m_ButtonBg;
    public tk2dSprite   m_DisabledButton;

    public tk2dSprite   m_Icon;             //Icon_CanGet / Icon_Lock
    public TextMesh     m_ButtonText;       //前往

    /// <summary>
    /// 一個slot要setdata給資料而已
    /// </summary>
    /// <param name="data"></param>
    public void SetData(AchievementShowData data)
    {
        m_GiftTitleText.text = GameDataDB.StrID(2210);
        
        m_TypeIcon.SetSprite( data.IconName );
        
        m_TitleText.text = data.Name;
        string detail = data.Note;
        // Cached on every SetData. SetSlotAchieved and SetSlotGoTo set sprites on it.
        m_ButtonBg = m_Button.transform.FindChild("ButtonGraphic").GetComponent<tk2dSprite>();
        switch (data.GUID)
        {
            // For citizen level, FinishCond is a unit template ID and that template's level fills
            // {0}. For player level, FinishCond itself is the number. Any other GUID keeps Note as
            // it is.
            case (int)ENUM_Achievement_ID.OneCitizenLv:   
                {
                    S_Unit_Tmp dataUnit = GameDataDB.UnitDB.GetData(data.FinishCond);
                    detail = string.Format(detail, dataUnit.Level); 
                }
                break;
            case (int)ENUM_Achievement_ID.PlayerLv:
                {
                    detail = string.Format(detail, data.FinishCond); 
                }
                break;
        }
        m_DetailText.UnwrappedText = detail;
        // Marks the new text so SmartTextMesh lays it out again.
        m_DetailText.NeedsLayout = true;

        // 數量進度相關

        if (data.ShowProgressBar)
        {
            int progress = data.Progress;
            // Progress is capped at the target, so 120 of 100 shows "100/100" with a full bar.
            if (progress > data.FinishCond)
            {
                progress = data.FinishCond;
            }

            m_ProgressBar.gameObject.SetActive(true);

            // Example: 30 of 120 gives a bar value of 0.25.
            m_ProgressBar.Value = (float)progress / (float)data.FinishCond;
            // N0 adds group separators and no decimals, so 1500 of 2000 reads like "1,500/2,000"
            // depending on culture.
            m_ProgressText.text = String.Format("{0:N0}/{1:N0}", progress, data.FinishCond);
        }
        else
        { // 沒有完成度進度條就 Disable
            m_ProgressBar.gameObject.SetActive(false);
        }

        // 對這個slot的格式化 
        switch (data.State)
        {
            case ENUM_Achievement_State.InProgress:
                // In-progress achievements 13, 14 and 15 get a go-to button; every other
                // in-progress one is shown as locked.
                if(data.GUID == 14 || data.GUID == 15 || data.GUID == 13) // GUID == 14 竭力維持作戰部隊數量、GUID 15 要塞中居住市民數量
                {
                    SetSlotGoTo();
                }else
                {
                    SetSlotNotAchieved();
                }
                break;
            case ENUM_Achievement_State.Achieved: 
                SetSlotAchieved(); 
                break;
            case ENUM_Achievement_State.FinishLastStage: 
                SetSlotFinishLastStage(); 
                break;
        }

        // Only the first gift is shown, so Gifts needs at least one entry.
        S_GiftData giftData = data.GiftData.Gifts[0];
        //獎勵物數量
        m_GiftValue.text = string.Format("{0:N0}", giftData.Count);
        SpriteHelper.SetGiftIconSprite(m_GiftIcon, m_StarIcon, giftData.Type, giftData.ID, data.GiftData.CitizenGUID);
    }

    /// <summary>
    /// Achieved: check mark shown, button enabled with its achieved background, and the can-get
    /// icon in place of the text.
    /// </summary>
    public void SetSlotAchieved()
    {
        m_StatusIcon.gameObject.SetActive(true);

        // Button 可以按下的形象
        m_Button.enabled = true;
        m_ButtonBg.SetSprite("Button_03_3y");
        m_DisabledButton.gameObject.SetActive(false);

        // Icon
        m_Icon.SetSprite("Icon_CanGet");
        m_Icon.gameObject.SetActive(true);

        // Button Text
        m_ButtonText.gameObject.SetActive(false);   //要先在底圖隱藏掉前往按紐才能挑選
    }

    /// <summary>
    /// Not achieved: no check mark, button disabled under its disabled cover, lock icon shown.
    /// </summary>
    public void SetSlotNotAchieved()
    {
        m_StatusIcon.gameObject.SetActive(false);

        // Button 不能按
        m_Button.enabled = false;
        m_DisabledButton.gameObject.SetActive(true);

        // Icon
        m_Icon.SetSprite("Icon_Lock");
        m_Icon.gameObject.SetActive(true);

        // Button Text
        m_ButtonText.gameObject.SetActive(false);   //要先在底圖隱藏掉前往按紐才能挑選
    }

    /// <summary>
    /// Last stage finished: check mark and can-get icon, but the button stays disabled.
    /// </summary>
    public void SetSlotFinishLastStage()
    {
        // 打勾勾圖示
        m_StatusIcon.gameObject.SetActive(true);

        // Button 不能按
        m_Button.enabled = false;
        m_DisabledButton.gameObject.SetActive(true);

        // Icon
        m_Icon.SetSprite("Icon_CanGet");
        m_Icon.gameObject.SetActive(true);

        // Button Text
        m_ButtonText.gameObject.SetActive(false);   //要先在底圖隱藏掉前往按紐才能挑選
    }
    /// <summary>
    /// Go-to: button enabled, no icons, and the text from string 2211 shown instead.
    /// </summary>
    public void SetSlotGoTo()
    {
        m_StatusIcon.gameObject.SetActive(false);

        m_Button.enabled = true;
        m_ButtonBg.SetSprite("Button_03_3");
        m_DisabledButton.gameObject.SetActive(false);

        m_Icon.gameObject.SetActive(false);

        m_ButtonText.gameObject.SetActive(true);
        m_ButtonText.text = GameDataDB.StrID(2211);
    }

    /// <summary>
    /// Asks SmartTextMesh to lay out the detail text and applies it at once with ForceUpdate.
    /// </summary>
    public void UpdateDetail()
    {
        m_DetailText.NeedsLayout = true;
        m_DetailText.ForceUpdate();
    }
    
}
