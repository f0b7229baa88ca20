using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// The chat panel at the screen's side with its zone tab. The first opening builds the zone tab's
/// lines from the channel system and sets m_CreatedSlot[0]; each zone message then adds a line.
/// </summary>
public class GUIGuildChannel : Singleton<GUIGuildChannel>
{
    public GameObject m_ZoneChannel;
    public TextMesh m_ZoneMessageText;
    public GameObject m_ZoneTagNewIcon;
    public bool[] m_CreatedSlot = new bool[1];
    public float m_OutPosX = -600;
    public int m_MaxZoneLines = 8;

    public override void Open()
    {
        base.Open();
        if (!m_CreatedSlot[0])
        {
            m_ZoneMessageText.text = string.Empty;
            foreach (S_ZoneMessageData data in Project2App.instance.m_ChannelSystem.m_ZoneMessages)
            {
                AddZoneMessage(data);
            }
            m_CreatedSlot[0] = true;
        }
    }

    public void AddZoneMessage(S_ZoneMessageData data)
    {
        List<string> lines = new List<string>(m_ZoneMessageText.text.Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries));
        lines.Add(string.Format("{0}: {1}", data.roleName, data.content));
        if (lines.Count > m_MaxZoneLines)
        {
            lines.RemoveRange(0, lines.Count - m_MaxZoneLines);
        }
        m_ZoneMessageText.text = string.Join("\n", lines.ToArray());
    }

    public void UpdateTagNewIcon()
    {
        m_ZoneTagNewIcon.SetActive(Project2App.instance.m_ChannelSystem.m_HasNewZoneMessage);
    }

    /// <summary>
    /// Slides the panel off the screen's side so another window can take the screen.
    /// </summary>
    public void MoveOut()
    {
        transform.DOKill();
        transform.DOLocalMoveX(m_OutPosX, m_CLOSE_SCALETIME);
    }
}
