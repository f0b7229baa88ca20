/// <summary>
/// What this package was built for: its area (the string ID holding the area's current version;
/// the next ID holds the store page), its area version and distribution channel.
/// </summary>
public class DalvitixApkConfig
{
    static DalvitixApkConfig m_Holder;

    public int m_AreaID = 9000;
    public string m_AreaVersion = "1.0.0";
    public string m_DistributionChannelVersion = "1";

    public static DalvitixApkConfig GetHolder()
    {
        if (m_Holder == null)
        {
            m_Holder = new DalvitixApkConfig();
        }
        return m_Holder;
    }

    public int GetOwnAreaID()
    {
        return m_AreaID;
    }

    public string GetOwnAreaVerson()
    {
        return m_AreaVersion;
    }

    public string GetOwnDistributionChannelVerson()
    {
        return m_DistributionChannelVersion;
    }
}
