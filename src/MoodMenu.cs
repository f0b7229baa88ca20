/*
 * A slide-out mood menu for the current combat. Each mood button reports its pick through the
 * number after the underscore in its parent's name, and the chosen icon appears on the collapsed
 * tab. SendMood sends the choice to the server and to the local combat history. The open or closed
 * flag is read from and saved to game system data. Each change starts a coroutine that moves the
 * panel along x between 120 and -120. Once SendMood sets m_IsSendMood, ShowPanel no longer
 * reactivates the menu.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

public class MoodMenu : MonoBehaviour
{
    public tk2dUIItem m_OpenMenuButton;
    public GameObject[] m_MoodList;

    public int m_ChooseMoodID;
    private GameObject m_LastLight;

    public GameObject m_ChooseMoodShow;

    private bool m_IsOpenMood;
    private bool m_IsSendMood;
    private float m_MoodOpenEffectTime = 0.45f;

    void Awake()
    {
        m_ChooseMoodShow.SetActive(false);
    }

    void Start()
    {
        for (int i = 0; i < m_MoodList.Length; i++)
        {
            // Each mood entry needs a child named "Button" with a tk2dUIItem, and the entry's own
            // name must have the underscore-and-number form parsed in SetMoodClick.
            m_MoodList[i].transform.FindChild("Button").GetComponent<tk2dUIItem>().OnClickUIItem += SetMoodClick;
        }

        m_OpenMenuButton.OnClickUIItem += OnOpenMenuOpenClick;

        m_IsOpenMood = Project2App.instance.m_GameDataManager.m_GameSystemData.OpenMoodMenu;
        // A menu saved as open slides into place on start, while a closed one snaps straight to
        // its closed position.
        bool needShowEffect = m_IsOpenMood;
        SetMenuPosition(m_IsOpenMood, needShowEffect);
    }

    public void ShowPanel()
    {
        if (m_IsSendMood)   //是否選過才說話，防呆針對當按下表情選項又確認戰鬥結果會再度跳出表情選項畫面
        {
            return;
        }

        gameObject.SetActive(true);
    }

    void SetMoodClick(tk2dUIItem clickedUIItem)
    {
        // A parent named "Mood_3" splits into "Mood" and "3", giving ID 3. A name without an
        // underscore or a number after it makes this throw.
        string[] moodIndex = clickedUIItem.transform.parent.name.Split('_');
        int index = int.Parse(moodIndex[1]);
        DalvitixDebug.Log(MsgLv.ENUM_Mood, "按到的Index = {0}", index);
        m_ChooseMoodID = index;

        // Only the previous highlight is turned off, so at most one Light child is lit at a time.
        if (m_LastLight != null)
        {
            m_LastLight.SetActive(false);
        }
        m_LastLight = clickedUIItem.transform.FindChild("Light").gameObject;
        m_LastLight.SetActive(true);

        // Picking a mood collapses the menu. Because the ID is now non-zero, SetMenuPosition also
        // shows the chosen icon.
        m_IsOpenMood = false;
        SetMenuPosition(m_IsOpenMood, true);

        string resName = string.Format("Icon_emotions_{0}", index);
        m_ChooseMoodShow.transform.FindChild("Icon").GetComponent<tk2dSprite>().SetSprite(resName);
    }

    private void OnOpenMenuOpenClick(tk2dUIItem clickedUIItem)
    {
        m_IsOpenMood = !m_IsOpenMood;
        // Saved right away, so the next Start restores the same open or closed position.
        Project2App.instance.m_GameDataManager.m_GameSystemData.OpenMoodMenu = m_IsOpenMood;

        SetMenuPosition(m_IsOpenMood, true);
        Project2App.instance.m_GameDataManager.SaveData();
    }

    public void SendMood()
    {//關閉表情選項
        gameObject.SetActive(false);
        // Set before the checks below, so the menu stays closed for ShowPanel even when nothing
        // was sent because no mood was picked or this is a replay.
        m_IsSendMood = true;

        //如果沒選過就不送出
        if (m_ChooseMoodID == 0)
        {
            return;
        }

        //回放模式就不送出
        bool IsReplayMode = Project2App.instance.combatManager.IsReplayMode;
        if (IsReplayMode == true)
        {
            return;
        }

        S_CombatData combatData = Project2App.instance.combatManager.GetCombatData();

        // Sent to the server first, then recorded in the local combat history under the same
        // combat ID.
        JsonSlot_Combat.SendMood(combatData.combatDBID, combatData.defRoleDBID, m_ChooseMoodID);

        Project2App.instance.m_CombatHistoryManager.UpdateAtkCombatMood(combatData.combatDBID, m_ChooseMoodID);
    }

    /// <summary>
    /// isOpen: 將開啟或關閉表情畫面
    /// needShowEffect: 移動到定點，不需要做動畫
    /// </summary>
    /// <param name="isOpen"></param>
    /// <param name="needShowEffect"></param>
    private void SetMenuPosition(bool isOpen, bool needShowEffect = true)
    {
        // 「選完表情」一開始收套組要秀出被選中的表情
        if (m_ChooseMoodID == 0)
        {
            m_ChooseMoodShow.SetActive(false);
        }
        else
        {
            // The chosen icon is visible only while the menu is collapsed.
            m_ChooseMoodShow.SetActive(!isOpen);
        }

        float startX, endX;
        if (isOpen)
        {
            startX = 120; endX = -120;
        }
        else
        {
            startX = -120; endX = 120;
        }
        // The coroutine first jumps to startX, so every call replays the full slide from the far
        // end, not from the current position.
        StartCoroutine(MoodMoveEffect(startX, endX, m_MoodOpenEffectTime, needShowEffect));
        
    }

    private IEnumerator MoodMoveEffect(float startX, float endX, float needTime, bool needShowEffect)
    {
        float vectorS = endX - startX;
        // Going from 120 to -120 over 0.45 seconds gives a speed of about -533 units per second.
        float speed = vectorS / needTime;

        transform.localPosition = new Vector3(startX, -160, -250);

        float nowTime = 0;

        // If needShowEffect is false the loop is skipped and only the final jump runs. The y and z
        // values stay fixed at -160 and -250.
        while (nowTime <= needTime && needShowEffect)
        {
            float ds = speed * Time.deltaTime;

            transform.localPosition = transform.localPosition + new Vector3(ds, 0, 0);

            nowTime += Time.deltaTime;
            yield return null;
        }
        // The final jump removes the overshoot left by the last frame's step.
        transform.localPosition = new Vector3(endX, -160, -250);
    }
}
