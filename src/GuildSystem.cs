/// <summary>
/// The player's guild; an empty guild name means none.
/// </summary>
public class GuildSystem
{
    public S_GuildBaseData m_MyGuildData = new S_GuildBaseData();
}
