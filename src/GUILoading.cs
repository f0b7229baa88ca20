using UnityEngine;

/// <summary>
/// The loading screen: counts the resources loaded and shows the last one's name.
/// </summary>
public class GUILoading : Singleton<GUILoading>
{
    public TextMesh m_ResourceText;
    public int m_ResourceValue;

    public void AddResourceValue(string resourceName)
    {
        m_ResourceValue++;
        DalvitixDebug.Log(MsgLv.ENUM_LoadTime, "Loaded " + resourceName);
        if (m_ResourceText != null)
        {
            m_ResourceText.text = resourceName;
        }
    }
}
