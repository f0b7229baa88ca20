using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Copies of this object's TextMesh drawn behind it at fixed offsets in one colour (an outline or a
/// shadow). UpdateFont, called after the text changes, makes the copies once and gives them the
/// text.
/// </summary>
public abstract class DalvitixTextEffect : MonoBehaviour
{
    public Color m_EffectColor = Color.black;
    public List<TextMesh> m_Copies;

    protected abstract Vector3[] Offsets { get; }

    public void UpdateFont()
    {
        TextMesh main = GetComponent<TextMesh>();
        if (m_Copies == null)
        {
            m_Copies = new List<TextMesh>();
            foreach (Vector3 offset in Offsets)
            {
                GameObject copy = new GameObject(GetType().Name);
                copy.transform.SetParent(transform, false);
                copy.transform.localPosition = offset;
                TextMesh mesh = copy.AddComponent<TextMesh>();
                mesh.color = m_EffectColor;
                m_Copies.Add(mesh);
            }
        }
        foreach (TextMesh copy in m_Copies)
        {
            copy.text = main.text;
        }
    }
}
