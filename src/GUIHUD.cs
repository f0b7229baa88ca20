using UnityEngine;

/// <summary>
/// The lobby HUD; other windows hang under its anchors.
/// </summary>
public class GUIHUD : Singleton<GUIHUD>
{
    public Transform m_MiddleRightAnchor;
}
