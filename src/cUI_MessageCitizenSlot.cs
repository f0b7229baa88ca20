using UnityEngine;

/// <summary>
/// A troop slot in a message (a citizen or a god power), over an object with the children
/// IconSprite and StarIcon.
/// </summary>
public class cUI_MessageCitizenSlot
{
    public tk2dSprite m_IconSprite;
    public tk2dSprite m_StarIcon;

    public void Init(GameObject slotObj)
    {
        m_IconSprite = slotObj.transform.Find("IconSprite").GetComponent<tk2dSprite>();
        m_StarIcon = slotObj.transform.Find("StarIcon").GetComponent<tk2dSprite>();
    }

    public void SetEmpty()
    {
        m_IconSprite.gameObject.SetActive(false);
        m_StarIcon.gameObject.SetActive(false);
    }

    public void SetData(S_Citizen_Tmp citizen)
    {
        SpriteHelper.SetGiftIconSprite(m_IconSprite, m_StarIcon, ENUM_GiftType.ENUM_GiftType_Citizen, 0, citizen.GUID);
        m_IconSprite.gameObject.SetActive(true);
    }

    /// <summary>
    /// A god power by its row and column in the god power table.
    /// </summary>
    public void SetGodPowerData(int row, int col)
    {
        m_IconSprite.SetSprite(string.Format("Icon_GodPower{0}_{1}", row, col));
        m_IconSprite.gameObject.SetActive(true);
        m_StarIcon.gameObject.SetActive(false);
    }
}
