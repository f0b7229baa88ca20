/*
 * A stand-alone slot component, not derived from the other mall slots, that shows an owned special
 * item with its amount, a full marker, and either a not-for-sale label or a price with an exchange
 * count. SetData reads the amount from the role's evolution points or from its inventory depending
 * on the GUID, then requests the icon texture; SetTexture is the callback that shows the icon once
 * it has loaded.
 */
using UnityEngine;
using TMPro;

[AddComponentMenu("QUAROVO/Client/UI/ItemMall/cUI_ItemMallSpecialItemSlot")]
public class cUI_ItemMallSpecialItemSlot : MonoBehaviour
{
    public int m_Type;

    #region 外部接口

    public int m_GUID;
    public tk2dUIItem m_ItemButton; // 按鈕
    public tk2dTextMesh m_DebugGUIDText; // debug GUID

    public tk2dSpriteFromTexture m_IconSprite; // icon圖片

    //兌換幾張公民
    public tk2dBaseSprite m_CitizenchipChangeAmountSprite;
    public TextMeshPro m_CitizenchipChangeAmountText;
    public TextMesh m_NameText; // 顯示文字
    public TextMesh m_NotSellText; // 不能賣的文字
    public tk2dSprite m_MoneyIcon; // 金錢類型

    //回收金額
    public TextMeshPro m_MoneyText;

    public TextMesh m_HaveAmountText; // 擁有數量
    public tk2dSlicedSprite m_MaxContent; // 滿背包顯示
    public TextMesh m_MaxTxt; // 文字

    public GameObject m_SelectContent; // 被選中顯示

    public tk2dSlicedSprite m_BaseSprite_Disable; // 不可點時顯示

    #endregion

    #region unity流程

    /// <summary>
    /// Fixed label texts are set once when the component starts; SetData only toggles their
    /// objects.
    /// </summary>
    private void Start()
    {
        m_NotSellText.text = GameDataDB.StrID(1404);
        m_MaxTxt.text = GameDataDB.StrID(174);
    }

    #endregion

    #region 內部函數

    /// <summary>
    /// No null check: a null listing throws on the first GetGUID call.
    /// </summary>
    public virtual void SetData(S_ItemMall_Tmp itemData)
    {
        int have = 0;
        if (itemData.GetGUID() <= 13999)
        {
            // GUIDs up to 13999 index the role's evolution points by GUID minus 13990, e.g. GUID
            // 13993 reads evolutionPoint[3]; these entries are shown as not for sale, with no
            // price or exchange count.
            have = Project2App.instance.roleSystem.GetRoleData().baseRoleData.evolutionPoint[itemData.GetGUID() - 13990];
            if (have >= 100000)
                m_MaxContent.gameObject.SetActive(true);
            else
                m_MaxContent.gameObject.SetActive(false);

            m_NotSellText.gameObject.SetActive(true);
            m_MoneyIcon.gameObject.SetActive(false);
            //兌換公民法則
            m_CitizenchipChangeAmountSprite.gameObject.SetActive(false);
        }
        else
        {
            var RoleItem = Project2App.instance.roleSystem.GetRoleData().GetItemData_ByItemDBFID(itemData.GetGUID());
            if (RoleItem != null)
            {
                have += RoleItem.count;
            }

            if (have <= 0)
            {
                // A zero amount is only logged; the slot is still filled in and shown.
                Debug.LogError("數量為0不應該顯示, GUID:" + itemData.GetGUID());
            }

            // MaxHeap -1 means no cap, so the full marker only appears for a capped item whose
            // owned count has reached the cap.
            if (have >= itemData.MaxHeap && itemData.MaxHeap != -1)
                m_MaxContent.gameObject.SetActive(true);
            else
                m_MaxContent.gameObject.SetActive(false);


            //公民法則
            var exchangeCount = have/itemData.Price;

            if (exchangeCount <= 0)
            {
                m_CitizenchipChangeAmountSprite.gameObject.SetActive(false);
            }
            else
            {
                m_CitizenchipChangeAmountSprite.gameObject.SetActive(true);
                m_CitizenchipChangeAmountText.text = exchangeCount.ToString();
            }

            m_NotSellText.gameObject.SetActive(false);
            m_MoneyIcon.gameObject.SetActive(true);
            m_MoneyText.text = string.Format("{0:N0}", itemData.Price);
        }

        m_HaveAmountText.text = string.Format("{0}{1}", GameDataDB.StrID(1423), have);

        // The icon stays hidden until the texture manager calls SetTexture, so a slow load leaves
        // an empty icon area rather than the previous item's icon.
        m_IconSprite.gameObject.SetActive(false);

        Project2App.instance.m_TextureManager.DoPreLoadTexture(itemData.IconResID, SetTexture);

        m_NameText.text = TextMeshHelper.WarpWord(itemData.Name_CH, 99);
        // The GUID is stored last, so other code reading m_GUID sees the item that was just shown.
        m_GUID = itemData.GetGUID();
    }

    private void SetTexture(Texture texture)
    {
        m_IconSprite.gameObject.SetActive(true);
        // Builds the sprite from the loaded texture at one pixel per meter, centred on the
        // sprite's origin.
        m_IconSprite.Create(tk2dSpriteCollectionSize.PixelsPerMeter(1.0f), texture,
            tk2dBaseSprite.Anchor.MiddleCenter);
    }

    #endregion
}
