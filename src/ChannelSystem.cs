using System.Collections.Generic;

/// <summary>
/// The chat channels' data: the zone messages received (the newest m_MaxZoneMessage) and whether
/// one arrived while the zone tab was hidden.
/// </summary>
public class ChannelSystem
{
    public int m_MaxZoneMessage = 50;
    public List<S_ZoneMessageData> m_ZoneMessages = new List<S_ZoneMessageData>();
    public bool m_HasNewZoneMessage;

    public void AddZoneMessage(S_ZoneMessageData data)
    {
        m_ZoneMessages.Add(data);
        if (m_ZoneMessages.Count > m_MaxZoneMessage)
        {
            m_ZoneMessages.RemoveAt(0);
        }
    }

    public void SetNewZoneMessage()
    {
        m_HasNewZoneMessage = true;
    }
}
