using UnityEngine;

/// <summary>
/// The parts of a citizen slot: icon, star, level, frame, button, content and a debug line.
/// </summary>
public class cUI_CitizenSlot : MonoBehaviour
{
    public tk2dSprite m_IconSprite;
    public tk2dSprite m_StarIcon;
    public TextMesh m_LVText;
    public tk2dSprite m_Frame;
    public tk2dUIItem m_ItemButton;
    public GameObject m_MainContent;
    public TextMesh m_DebugText;
}
