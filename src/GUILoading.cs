/// <summary>
/// The loading screen: counts the resources loaded and logs each one's name.
/// </summary>
public class GUILoading : Singleton<GUILoading>
{
    public int m_ResourceValue;

    public void AddResourceValue(string resourceName)
    {
        m_ResourceValue++;
        DalvitixDebug.Log(MsgLv.ENUM_LoadTime, "Loaded " + resourceName);
    }
}
