using DG.Tweening;
using Unibill;
using UnityEngine;

/// <summary>
/// The item mall window. m_IAP_Items are the store's products, taken when the mall opens.
/// </summary>
public class GUIItemMall : Singleton<GUIItemMall>
{
    public PurchasableItem[] m_IAP_Items = new PurchasableItem[0];
    public Transform m_ActionButton;

    public override void Open()
    {
        m_IAP_Items = Unibiller.AllPurchasableItems;
        base.Open();
    }

    /// <summary>
    /// Pops the action button (grows it and lets it settle back) after a choice in the list.
    /// </summary>
    public void ScaleButton()
    {
        m_ActionButton.DOKill();
        m_ActionButton.localScale = Vector3.one;
        m_ActionButton.DOScale(new Vector3(1.2f, 1.2f, 1f), m_OPEN_SCALETIME).From(false).SetEase(Ease.OutQuart);
    }
}
