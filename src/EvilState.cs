/*
 * Shows a countdown to the role's evil state and switches which of two objects is visible. Each
 * frame, Update subtracts Time.realtimeSinceStartup from the stored end time. While time remains
 * it prints what is left; once it runs out, a ReadyToEvil state becomes Evil. ShowEvilState maps
 * the shared state to which object is active. It runs on enable, on every frame, and whenever the
 * data raises its show action, which is subscribed only between OnEnable and OnDisable.
 */
using UnityEngine;
using TMPro;

/// <summary>
/// v1:離開畫面後，進入時檢查玩家資料作廢邏輯，應該只用倒數時間來判斷
/// 汙染系統：Switch_Dirty
/// </summary>
public class EvilState : MonoBehaviour
{
    
    public GameObject m_ReadyToEvilObj;
    public GameObject m_EvilObj;
    public GameObject m_PromptObj;
    public tk2dUIItem m_OpenPromptButton;
    public TextMeshPro m_LastTimeToEvilMsg;

    private float m_TurnToEvilEndTime;

    /// <summary>
    /// Handlers are hooked once here and never unhooked. The prompt shows while the button is held
    /// down and closes on release.
    /// </summary>
    void Awake()
    {
        m_OpenPromptButton.OnDownUIItem += ShowPrompt;
        m_OpenPromptButton.OnReleaseUIItem += ClosePrompt;
    }

    // Use this for initialization
    void Start()
    {
        m_PromptObj.SetActive(false);
    }

    void OnEnable()
    {
        // Subscribing before the immediate refresh keeps later state changes in sync, and
        // OnDisable removes the same handler so a disabled component is not refreshed.
        Project2App.instance.roleSystem.GetRoleData().evilStateData.m_ShowEvilStateAction += ShowEvilState;
        ShowEvilState();
    }

    void OnDisable()
    {
        Project2App.instance.roleSystem.GetRoleData().evilStateData.m_ShowEvilStateAction -= ShowEvilState;
    }
    
    // Update is called once per frame
    void Update()
    {
        EvilStateData data = Project2App.instance.roleSystem.GetRoleData().evilStateData;


        // Both values are on the realtimeSinceStartup clock. For example, an end time of 130.5 at
        // 100 seconds gives 30.5 seconds left.
        float timeSpan = data.fTurnToEvilEndTime - Time.realtimeSinceStartup;



        // Only ReadyToEvil changes state at zero. Any other state is left alone, and the countdown
        // text keeps its last value.
        if (timeSpan <= 0)
        {
            if (data.emEvilState == ENUM_EvilState.ENUM_EvilState_ReadyToEvil)
            {
                data.emEvilState = ENUM_EvilState.ENUM_EvilState_Evil;

                m_ReadyToEvilObj.SetActive(false);
                m_EvilObj.SetActive(true);
            }
        }
        else
        {
            // The cast to long drops the fraction, so 30.5 seconds is shown as 30 and 0.9 seconds
            // as 0.
            m_LastTimeToEvilMsg.text = string.Format(GameDataDB.StrID(1070), Dalvitix2DUtility.TimeSpanToString((long)timeSpan) );
        }

        // Runs every frame, so the two objects follow the data even when another system changes
        // the state.
        ShowEvilState();
    }
    public void ShowEvilState()
    {
        EvilStateData data = Project2App.instance.roleSystem.GetRoleData().evilStateData;

        if (data.emEvilState == ENUM_EvilState.ENUM_EvilState_ReadyToEvil)
        {
            m_ReadyToEvilObj.SetActive(true);
            m_EvilObj.SetActive(false);
        }
        else if (data.emEvilState == ENUM_EvilState.ENUM_EvilState_Evil)
        {
            m_EvilObj.SetActive(true);
            m_ReadyToEvilObj.SetActive(false);
        }
        else
        {
            // Any state other than ReadyToEvil or Evil hides both objects.
            m_ReadyToEvilObj.SetActive(false);
            m_EvilObj.SetActive(false);
        }
    }

    void ShowPrompt(tk2dUIItem clickedUIItem)
    {
        m_PromptObj.SetActive(true);
    }

    void ClosePrompt(tk2dUIItem clickedUIItem)
    {
        m_PromptObj.SetActive(false);
    }
}
