using UnityEngine;

/// <summary>
/// A drop shadow under a TextMesh, two units down and right.
/// </summary>
public class DalvitixShadowText : DalvitixTextEffect
{
    static readonly Vector3[] m_Offsets = { new Vector3(2, -2, 0.1f) };

    protected override Vector3[] Offsets
    {
        get { return m_Offsets; }
    }
}
