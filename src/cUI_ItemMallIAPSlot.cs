/*
 * Fills one item-mall slot for a real-money product, on top of cUI_ItemMallBaseSlot. Init caches
 * child widgets by fixed paths and remembers where the countdown text sits; SetData then shows the
 * sale date range, the purchase limit, a newbie-pack banner, the store price and any discount.
 * Both the date range and the newbie pack set m_EndTime and raise m_DoUpdate, and UpdateRemainTime
 * redraws the countdown from m_EndTime and returns true once it has run out. The price comes from
 * the matching entry in GUIItemMall's list of purchasable items, found by comparing LocalId with
 * the listing's GooglePlayID.
 */
using System;
using UnityEngine;

public class cUI_ItemMallIAPSlot : cUI_ItemMallBaseSlot
{
    #region 覆寫函數

    public GameObject m_LimitContent;
    public GameObject m_TimeLimitedContent;
    public TMPro.TextMeshPro m_TimeLimitedText;
    public GameObject m_LimitTimeContent;
    public TextMesh m_LimitTimeText;
    public TextMesh m_RemainTimeText;
    public TextMesh m_LimitBuyText;
    public TextMesh m_LimitBuyCount;
    public TextMesh PriceTextMesh;
    public TextMesh PrediscountedPriceTextMesh;

    public override void Init(GameObject GameObjectParent)
    {
        base.Init(GameObjectParent);

        m_TimeLimitedContent = GameObjectParent.transform.Find("ButtonGraphic/TimeLimited").gameObject;
        m_TimeLimitedText = m_TimeLimitedContent.transform.Find("BG/Limited").GetComponent<TMPro.TextMeshPro>();
        m_LimitContent = GameObjectParent.transform.Find("ButtonGraphic/LimitContent").gameObject;
        m_LimitTimeContent = GameObjectParent.transform.Find("ButtonGraphic/LimitContent/LimitTimeContent").gameObject;
        m_LimitTimeText = m_LimitTimeContent.transform.Find("LimitTimeText").GetComponent<TextMesh>();
        m_RemainTimeText = m_LimitTimeContent.transform.Find("RemainTimeText").GetComponent<TextMesh>();
        // Init must run before SetData, which moves the countdown back to this saved position on
        // every call; without Init the restore would use a zero vector.
        m_RemainTimePos = m_RemainTimeText.transform.localPosition;
        m_LimitBuyText = m_LimitContent.transform.Find("LimitBuyText").GetComponent<TextMesh>();
        m_LimitBuyCount = m_LimitContent.transform.Find("LimitBuyCount").GetComponent<TextMesh>();
        PriceTextMesh = GameObjectParent.transform.Find("ButtonGraphic/MoneyBGSprite/MoneyIcon/PriceTextMesh")
            .GetComponent<TextMesh>();
        PrediscountedPriceTextMesh =
            GameObjectParent.transform.Find("ButtonGraphic/MoneyBGSprite/MoneyIcon/PrediscountedPriceTextMesh")
                .GetComponent<TextMesh>();
    }

    public void SetData(S_ItemMall_Tmp sData, int buyCount)
    {
        if (sData == null)
            return;

        base.SetData(sData);

        // 檢查限定時間
        m_LimitTimeContent.SetActive(false);
        m_RemainTimeText.gameObject.SetActive(false);
        // A starter pack hides the date text and moves the countdown onto it; both are put back.
        m_LimitTimeText.gameObject.SetActive(true);
        m_RemainTimeText.transform.localPosition = m_RemainTimePos;
        // Cleared on each call so a reused slot stops counting down unless this listing sets an
        // end time again.
        m_DoUpdate = false;
        if (sData.BeginTime != "-1" && sData.EndTime != "-1")
        {
            m_LimitTimeContent.SetActive(true);

            DateTime BeginTime = sData.GetBeginTime();
            DateTime EndTime = sData.GetEndTime();

            // Both dates are converted to local time before formatting, and the local EndTime is
            // also what the countdown measures against.
            BeginTime = BeginTime.ToLocalTime();
            EndTime = EndTime.ToLocalTime();
            if (m_IsBigSlot)
            {
                m_LimitTimeText.text = TextMeshHelper.WarpWord(
                    string.Format("{0}/{1}/{2}~[L]{3}/{4}/{5}",
                        BeginTime.Year, BeginTime.Month, BeginTime.Day,
                        EndTime.Year, EndTime.Month, EndTime.Day), 12);
            }
            else
            {
                m_LimitTimeText.text = TextMeshHelper.WarpWord(
                    string.Format("{0}/{1}/{2}~[L]{3}/{4}/{5}",
                        BeginTime.Year, BeginTime.Month, BeginTime.Day,
                        EndTime.Year, EndTime.Month, EndTime.Day), 12);
            }

            // m_DoUpdate is raised even when the window has already ended; the countdown text only
            // appears while time remains.
            TimeSpan RemainTime = Dalvitix2DUtility.RemainTime(EndTime);
            m_EndTime = EndTime;
            m_DoUpdate = true;

            if (RemainTime.TotalSeconds > 0.0f)
            {
                m_RemainTimeText.gameObject.SetActive(true);
                m_RemainTimeText.text = string.Format(GameDataDB.StrID(1406), Dalvitix2DUtility.TimeSpanToString(RemainTime));
            }
        }

        // 是不是新手禮包
        bool NewbieOnSale = Dalvitix2DUtility.CheckIfNewbieOnSale(sData.GetGUID());

        // 檢查限購個數
        m_LimitBuyText.gameObject.SetActive(false);
        m_LimitBuyCount.gameObject.SetActive(false);
        // A purchase limit hides the date countdown, but the newbie block below runs afterwards
        // and can show it again.
        if (sData.MaxBuyCount > 0)
        {
            m_RemainTimeText.gameObject.SetActive(false);

            m_LimitBuyText.text = string.Format(GameDataDB.StrID(1405), sData.MaxBuyCount);
            m_LimitBuyText.gameObject.SetActive(true);

            Vector3 LimitBuyTextPos = m_LimitBuyText.transform.localPosition;
            // A newbie pack shows its own second line from StrID(1457) even with a limit of 1;
            // otherwise the line shows buyCount against MaxBuyCount, e.g. 1 and 3.
            if (sData.MaxBuyCount > 1 || NewbieOnSale)
            {
                m_LimitBuyCount.gameObject.SetActive(true);
                if (NewbieOnSale)
                {
                    m_LimitBuyCount.text = string.Format(GameDataDB.StrID(1457));
                }
                else
                {
                    m_LimitBuyCount.text = string.Format(GameDataDB.StrID(1452), buyCount, sData.MaxBuyCount);
                }

                LimitBuyTextPos.y = 25;
            }
            else
            {
                LimitBuyTextPos.y = 0;
            }

            m_LimitBuyText.transform.localPosition = LimitBuyTextPos;
        }

        // 首冲优惠（新手礼包）
        m_TimeLimitedContent.SetActive(false);
        // For a newbie pack the countdown replaces the date text, placed at the date text's
        // position and running to one day after the role's creation time; this overrides any end
        // time from the sale window.
        if (NewbieOnSale)
        {
            m_TimeLimitedContent.SetActive(true);
            m_TimeLimitedText.text = string.Format(GameDataDB.StrID(1456));

            DateTime HideTime = Project2App.instance.roleSystem.GetRoleData().baseRoleData.createTime.AddDays(1);
            TimeSpan RemainTime = Dalvitix2DUtility.RemainTime(HideTime);

            m_LimitTimeContent.SetActive(true);
            m_RemainTimeText.gameObject.SetActive(true);
            m_LimitTimeText.gameObject.SetActive(false);

            m_RemainTimeText.text = string.Format(GameDataDB.StrID(1406), Dalvitix2DUtility.TimeSpanToString(RemainTime));
            m_RemainTimeText.gameObject.transform.localPosition = m_LimitTimeText.gameObject.transform.localPosition;

            m_EndTime = HideTime;
            m_DoUpdate = true;
        }

        //獲取Google官方貨幣名稱
        m_LocalID = sData.GooglePlayID;
        var priceText = string.Empty;
        float localPrice = 0;
        // Stops at the first product whose LocalId matches; with no match the price text stays
        // empty and localPrice stays 0.
        foreach (var tmpPurchasableItem in Singleton<GUIItemMall>.instance.m_IAP_Items)
        {
            if (tmpPurchasableItem.LocalId == sData.GooglePlayID)
            {
                priceText = tmpPurchasableItem.localizedPriceString;
                localPrice = (float) tmpPurchasableItem.priceInLocalCurrency;
                break;
            }
        }

        //判斷是不是整數，是的話就不需要小數點
        var findOutZero = priceText.Split('.');
        // A price with only zeros after the point loses ".00", e.g. "$5.00" becomes "$5". A price
        // with more than digits after the point, e.g. "5.00 €" or "1.234,56 €", stays as it is.
        int decimals;
        // The ".00" test needs the text after the first point to parse as an integer, so a suffix
        // such as " €" fails the parse and the text is kept.
        if (findOutZero.Length >= 2)
        {
            if (int.TryParse(findOutZero[1], out decimals) && decimals == 0)
            {
                priceText = priceText.Replace(".00", string.Empty);
            }
        }

        // The base slot's in-game money text is hidden; the price label shows the store price only
        // when one was found.
        m_NormalMoneyText.gameObject.SetActive(false);
        if (!string.IsNullOrEmpty(priceText))
        {
            PriceTextMesh.text = priceText;
            PriceTextMesh.gameObject.SetActive(true);
            PriceTextMesh.GetComponent<DalvitixOutlineText>().UpdateFont();
        }
        else
        {
            PriceTextMesh.gameObject.SetActive(false);
        }

        //折扣問題
        if (sData.Discount < 100)
        {
            if (!m_FlareEffect.activeInHierarchy)
            {
                m_FlareEffect.SetActive(true);
            }

            m_PercentContent.SetActive(true);
            m_PercentText.text = string.Format("{0:N0}%", (100 - sData.Discount));

            PrediscountedPriceTextMesh.gameObject.SetActive(true);

            // The pre-discount price is worked back from the store price: localPrice 4.99 with
            // Discount 50 gives 9.98.
            var destPriceFloat = localPrice/(sData.Discount/100.0f);
            string priceNumberText = null;
            // findOutZero was split before ".00" was removed, so it still reflects the store's
            // original string. The number is formatted with or without decimals to match that
            // string, so that removing it from priceText leaves only the currency part, e.g.
            // "$4.99" minus "4.99" leaves "$".
            if (findOutZero.Length >= 2)
            {
                if (int.TryParse(findOutZero[1], out decimals) && decimals == 0)
                {
                    priceNumberText = string.Format("{0:N0}", localPrice);
                }
                else
                {
                    priceNumberText = string.Format("{0:N2}", localPrice);
                }
            }

            string currencyPart = string.IsNullOrEmpty(priceNumberText)
                ? priceText
                : priceText.Replace(priceNumberText, string.Empty);
            // This split uses priceText after ".00" removal. For "$5.00" at Discount 50, priceText
            // is "$5", the currency part is "$", and this branch is skipped, giving "$10" with no
            // decimals; "$4.99" keeps its point and gives "$9.98".
            if (priceText.Split('.').Length >= 2)
            {
                PrediscountedPriceTextMesh.text = string.Format("{0}{1:N}", currencyPart, destPriceFloat);
            }
            else
            {
                PrediscountedPriceTextMesh.text = string.Format("{0}{1:N0}", currencyPart, destPriceFloat);
            }

            PriceTextMesh.text = string.Format("{0:N0}", priceText);
            // The outline text components are refreshed after each text change so their outlines
            // match the new strings.
            PriceTextMesh.GetComponent<DalvitixOutlineText>().UpdateFont();
            PrediscountedPriceTextMesh.GetComponent<DalvitixOutlineText>().UpdateFont();
        }
        else
        {
            PrediscountedPriceTextMesh.gameObject.SetActive(false);
        }
    }

    public override void SetEmpty()
    {
        base.SetEmpty();
    }

    public bool UpdateRemainTime()
    {
        // Reads m_EndTime as set by the last SetData; before any end time is set it holds the
        // default DateTime.
        var RemainTime = Dalvitix2DUtility.RemainTime(m_EndTime);
        m_RemainTimeText.text = string.Format(GameDataDB.StrID(1406), Dalvitix2DUtility.TimeSpanToString(RemainTime));

        // 倒數到時候需要通知外面
        if (RemainTime.TotalSeconds < 0.0f)
            return true;

        return false;
    }

    #endregion

    #region 內部變數

    private DateTime m_EndTime = new DateTime();
    private Vector3 m_RemainTimePos;

    #endregion

    #region 外部接口

    /// <summary>
    /// Public read, private write: only SetData turns it on, when the slot has an end time worth
    /// counting down to.
    /// </summary>
    public bool m_DoUpdate { get; private set; }

    #endregion
}
