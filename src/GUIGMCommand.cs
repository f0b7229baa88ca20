using UnityEngine;

/// <summary>
/// The GM console. Without its prefab it makes its text input itself.
/// </summary>
public class GUIGMCommand : Singleton<GUIGMCommand>
{
    public tk2dUITextInput m_TextInput;

    void Awake()
    {
        if (m_TextInput == null)
        {
            GameObject input = new GameObject("TextInput");
            input.transform.SetParent(transform, false);
            m_TextInput = input.AddComponent<tk2dUITextInput>();
        }
    }
}
