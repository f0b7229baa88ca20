/// <summary>
/// The battle HUD. The camera takes no drag while the pointer is over one of its items.
/// </summary>
public class GUIHUDFight : Singleton<GUIHUDFight>
{
    public bool IsOnEatInputCollider()
    {
        if (!gameObject.activeInHierarchy)
        {
            return false;
        }
        tk2dUIItem item = GUIExchangeInfo.RaycastForUIItemIgnoreUIMask();
        return item != null && item.transform.IsChildOf(transform);
    }
}
