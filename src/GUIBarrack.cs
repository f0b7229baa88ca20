using UnityEngine;

/// <summary>
/// The barrack window. It keeps the stats popup a mercenary slot opened, and a release of the
/// pointer off that slot's button closes the popup.
/// </summary>
public class GUIBarrack : Singleton<GUIBarrack>
{
    public GameObject m_NowEnableCitizenSimpleMsgObj;
    public GameObject m_NowSlotButtonBase;

    void Update()
    {
        if (m_NowEnableCitizenSimpleMsgObj == null || !Input.GetKeyUp(KeyCode.Mouse0))
        {
            return;
        }
        tk2dUIItem item = GUIExchangeInfo.RaycastForUIItemIgnoreUIMask();
        if (item != null && item.gameObject == m_NowSlotButtonBase)
        {
            return;
        }
        m_NowEnableCitizenSimpleMsgObj.SetActive(false);
        m_NowEnableCitizenSimpleMsgObj = null;
        m_NowSlotButtonBase = null;
    }
}
