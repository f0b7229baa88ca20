using UnityEngine;

/// <summary>
/// The gift mark on a PVE stage ball.
/// </summary>
public class cUI_PveGiftIcon : MonoBehaviour
{
}
