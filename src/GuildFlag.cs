using UnityEngine;

/// <summary>
/// A guild's flag: background, pattern and emblem, each a numbered sprite.
/// </summary>
public class GuildFlag : MonoBehaviour
{
    public tk2dSprite m_Background;
    public tk2dSprite m_Pattern;
    public tk2dSprite m_Emblem;

    public void SetFlag(int icon1, int icon2, int icon3)
    {
        m_Background.SetSprite("GuildFlag_BG" + icon1);
        m_Pattern.SetSprite("GuildFlag_Pattern" + icon2);
        m_Emblem.SetSprite("GuildFlag_Emblem" + icon3);
    }
}
