using UnityEngine;

/// <summary>
/// What every item mall slot shows: name, price, discount badge and the greyed-out cover. Init
/// finds the parts under the slot's object by path.
/// </summary>
public class cUI_ItemMallBaseSlot : MonoBehaviour
{
    public GameObject m_Root;
    public TextMesh m_NameText;
    public TextMesh m_NormalMoneyText;
    public tk2dSlicedSprite m_BaseSprite_Disable;
    public GameObject m_FlareEffect;
    public GameObject m_PercentContent;
    public TextMesh m_PercentText;
    public bool m_IsBigSlot;
    public string m_LocalID;

    public virtual void Init(GameObject GameObjectParent)
    {
        m_Root = GameObjectParent;
        Transform graphic = GameObjectParent.transform.Find("ButtonGraphic");
        m_NameText = graphic.Find("NameText").GetComponent<TextMesh>();
        m_NormalMoneyText = graphic.Find("MoneyBGSprite/MoneyIcon/MoneyText").GetComponent<TextMesh>();
        m_BaseSprite_Disable = graphic.Find("BaseSprite_Disable").GetComponent<tk2dSlicedSprite>();
        m_FlareEffect = graphic.Find("FlareEffect").gameObject;
        m_PercentContent = graphic.Find("PercentContent").gameObject;
        m_PercentText = m_PercentContent.transform.Find("PercentText").GetComponent<TextMesh>();
    }

    /// <summary>
    /// Shows the item with its table price; the badge and flare start hidden.
    /// </summary>
    public virtual void SetData(S_ItemMall_Tmp sData)
    {
        m_Root.SetActive(true);
        m_NameText.text = sData.Name_CH;
        m_NormalMoneyText.text = string.Format("{0:N0}", sData.Price);
        m_NormalMoneyText.gameObject.SetActive(true);
        m_PercentContent.SetActive(false);
        m_FlareEffect.SetActive(false);
        m_BaseSprite_Disable.gameObject.SetActive(false);
    }

    public virtual void SetEmpty()
    {
        m_Root.SetActive(false);
    }
}
