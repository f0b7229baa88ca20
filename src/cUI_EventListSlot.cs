using UnityEngine;

/// <summary>
/// A row of the event list: name, the new-event mark and the selection highlight.
/// </summary>
public class cUI_EventListSlot : MonoBehaviour
{
    public tk2dUIItem m_ItemButton;
    public TextMesh m_NameText;
    public GameObject m_NewIcon;
    public GameObject m_SelectContent;

    public void SetData(EventSlotData data)
    {
        m_NameText.text = data.m_Name;
        m_NewIcon.SetActive(data.m_IsNew);
    }

    public void SetSelected(bool selected)
    {
        m_SelectContent.SetActive(selected);
    }
}
