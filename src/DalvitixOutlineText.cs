using UnityEngine;

/// <summary>
/// A one-unit outline round a TextMesh.
/// </summary>
public class DalvitixOutlineText : DalvitixTextEffect
{
    static readonly Vector3[] m_Offsets =
    {
        new Vector3(-1, 0, 0.1f), new Vector3(1, 0, 0.1f), new Vector3(0, -1, 0.1f), new Vector3(0, 1, 0.1f)
    };

    protected override Vector3[] Offsets
    {
        get { return m_Offsets; }
    }
}
