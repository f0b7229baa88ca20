using System.Collections.Generic;

/// <summary>
/// The chat channels' data: the zone messages received (the newest MaxZoneMessage) and whether
/// one arrived while the zone tab was hidden.
/// </summary>
public class ChannelSystem
{
    const int MaxZoneMessage = 50;

    public List<S_ZoneMessageData> m_ZoneMessages = new List<S_ZoneMessageData>();
    public bool m_HasNewZoneMessage;

    public void AddZoneMessage(S_ZoneMessageData data)
    {
        m_ZoneMessages.Add(data);
        if (m_ZoneMessages.Count > MaxZoneMessage)
        {
            m_ZoneMessages.RemoveAt(0);
        }
    }

    public void SetNewZoneMessage()
    {
        m_HasNewZoneMessage = true;
    }
}
