/// <summary>
/// One side of a combat record as the record window shows it.
/// </summary>
public class ChannelRecordPlayerInfo
{
    public string roleName;
    public string openID;
    public int gameLv;
    public int pvpExp;
    public int guildIcon1;
    public int guildIcon2;
    public int guildIcon3;
    public string guildName;
}
