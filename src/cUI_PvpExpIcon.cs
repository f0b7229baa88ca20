using UnityEngine;

/// <summary>
/// The PVP rank badge of a score: one rank every m_ExpPerRank points, up to m_MaxRank.
/// </summary>
public class cUI_PvpExpIcon : MonoBehaviour
{
    public const int m_ExpPerRank = 500;
    public const int m_MaxRank = 9;

    public void SetSpriteByExp(int exp)
    {
        GetComponent<tk2dSprite>().SetSprite("Icon_PvpRank" + Mathf.Clamp(exp / m_ExpPerRank, 0, m_MaxRank));
    }
}
