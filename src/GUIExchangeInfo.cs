/// <summary>
/// The exchange panel. While an exchange is under way (m_Info.m_From_type not NULL) GUIRoot takes
/// no clicks.
/// </summary>
public class GUIExchangeInfo : Singleton<GUIExchangeInfo>
{
    public enum From_type
    {
        NULL,
        Building,
    }

    public class ExchangeInfo
    {
        public From_type m_From_type = From_type.NULL;
    }

    public ExchangeInfo m_Info = new ExchangeInfo();

    /// <summary>
    /// The front-most UI item under the pointer; scroll-area masks do not stop the ray.
    /// </summary>
    public static tk2dUIItem RaycastForUIItemIgnoreUIMask()
    {
        return tk2dUIManager.Instance.RaycastItem(UnityEngine.Input.mousePosition);
    }
}
