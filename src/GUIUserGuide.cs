using System.Collections.Generic;

/// <summary>
/// The user guide (tutorial) overlay and the guide steps already played.
/// </summary>
public class GUIUserGuide : Singleton<GUIUserGuide>
{
    public List<int> m_PlayedGuideGUIDs = new List<int>();

    public bool UserGuidePlayedCheckByGUID(int guid)
    {
        return m_PlayedGuideGUIDs.Contains(guid);
    }
}
