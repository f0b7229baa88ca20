using System;
using UnityEngine;

/// <summary>
/// The slot (bonus wheel) window: its reward items, one marked as got after a spin.
/// </summary>
public class GUISlotReward : Singleton<GUISlotReward>
{
    public GameObject[] m_RewardGotMarks = new GameObject[0];
    public int m_RewardItemGot = -1;

    /// <summary>
    /// Time until the next free spin; zero when one is ready.
    /// </summary>
    public TimeSpan GetSlotAvailableTime()
    {
        TimeSpan remain = Dalvitix2DUtility.RemainTime(Project2App.instance.roleSystem.GetRoleData().slotBonusData.nextFreeSpinTime);
        return remain.Ticks > 0 ? remain : TimeSpan.Zero;
    }

    public void SetRewardItemGot(int index)
    {
        m_RewardItemGot = index;
        for (int i = 0; i < m_RewardGotMarks.Length; i++)
        {
            m_RewardGotMarks[i].SetActive(i == index);
        }
    }
}
