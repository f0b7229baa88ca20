/*
 * Keeps an ordered record of open UI panels, each with a close callback and a close condition, and
 * closes the most recently added panel when the mouse is released over no tk2d UI item. Update
 * watches presses and releases, and CloseUpperUI only ever inspects the last entry. AddOpenUI and
 * RemoveOpenUI keep the record in step with panels opening and closing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[PrefabAttribute("Prefabs/HUD/Menu/RootMenu")]
public class GUIRoot : Singleton<GUIRoot> {
    /// <summary>
    /// Pairs a panel's close action with the condition it accepts; Both lets any close condition
    /// pass the check in CloseUpperUI.
    /// </summary>
    public class UICloseData
    {
        public Action m_UICloseCB = null;
        public UICloseCondition m_CloseCondition = UICloseCondition.Both;
    }

    private tk2dUIItem m_KeyDownUIItem;
    /// <summary>
    /// Insertion order matters: the last key is treated as the topmost panel, so closing works like
    /// a stack.
    /// </summary>
    private OrderedDictionary<GameObject, UICloseData> m_UIOpenDic = new OrderedDictionary<GameObject, UICloseData>();

    protected virtual void Awake()
    {
    }
    //----------------------------------------------------------------
    //--------------------Instance Function---------------------------
    //----------------------------------------------------------------
    void Start()
    {
    }

    void Update()
    {
        // While the exchange info has a source, any recorded press is dropped and mouse input does
        // nothing here.
        if (Singleton<GUIExchangeInfo>.m_IsAwake && Singleton<GUIExchangeInfo>.instance.m_Info.m_From_type != GUIExchangeInfo.From_type.NULL)
        {
            m_KeyDownUIItem = null;
            return;
        }
        if (Singleton<GUIUserGuide>.m_IsAwake &&
            Singleton<GUIUserGuide>.instance.gameObject.activeInHierarchy) return;
        if (Singleton<GUIWaitServerResponse>.m_IsAwake &&
            Singleton<GUIWaitServerResponse>.instance.gameObject.activeInHierarchy) return;
        if (Input.GetKeyDown(KeyCode.Mouse0))
        {
            // Only a press that lands on a UI item is recorded; a press on empty space leaves the
            // field as it was.
            tk2dUIItem UIItem = GUIExchangeInfo.RaycastForUIItemIgnoreUIMask();
            if (UIItem != null)
            {
                m_KeyDownUIItem = UIItem;
            }
            return;
        }
        if (Input.GetKeyUp(KeyCode.Mouse0))
        {
            // A release that ends a press begun on a UI item is swallowed, so clicking a panel's
            // own controls never closes it.
            if (m_KeyDownUIItem != null)
            {
                m_KeyDownUIItem = null;
                return;
            }
            // With no recorded press, the top panel is closed only if the release point is also
            // outside every UI item.
            tk2dUIItem UIItem = GUIExchangeInfo.RaycastForUIItemIgnoreUIMask();
            if (UIItem == null)
            {
                CloseUpperUI(UICloseCondition.MouseUp);
            }
            m_KeyDownUIItem = null;
        }
        else if (Input.GetKeyDown(KeyCode.Backspace))
        {
        }
    }
    public override void Open()
    {
        gameObject.SetActive(true);
    }
    public override void Close()
    {
        base.Close();
    }

    //================================================================

    public void AddOpenUI(cSingleton gui, UICloseCondition closeCondition = UICloseCondition.Both)
    {
        // The stored callback closes the panel through its own CloseEX.
        Action closeAct = delegate () {
            gui.CloseEX();
        };

        AddOpenUI(gui.gameObject, closeAct, closeCondition);
    }

    public void AddOpenUI(GameObject uiObj, Action closeUICB, UICloseCondition closeCondition)
    {
        // A repeated add is ignored, so the first callback and condition stay in force.
        if (m_UIOpenDic.ContainsKey(uiObj))
        {
            return;
        }

        UICloseData data = new UICloseData();
        data.m_CloseCondition = closeCondition;
        data.m_UICloseCB = closeUICB;

        m_UIOpenDic.Add(uiObj, data);
    }

    public void RemoveOpenUI(cSingleton gui)
    {
        RemoveOpenUI(gui.gameObject);
    }

    public void RemoveOpenUI(GameObject uiObj)
    {
        if (!m_UIOpenDic.ContainsKey(uiObj))
        {
            return;
        }

        m_UIOpenDic.Remove(uiObj);
    }

    public void CloseUpperUI(UICloseCondition closeCondition)
    {
        int count = m_UIOpenDic.Count;
        if (count == 0) return;

        int index = 0;
        GameObject removeObj = null;
        // Takes the last key, the panel opened last; with count 3, index reaches 3 on the third key.
        foreach (GameObject uiObj in m_UIOpenDic.Keys)
        {
            ++index;
            if (index == count)
            {
                removeObj = uiObj;
            }
        }

        if (removeObj == null)
        {
            Debug.LogError("錯誤，關閉的介面不存在!!");
            return;
        }

        UICloseData uiData = m_UIOpenDic[removeObj];
        if (uiData == null)
        {
            Debug.LogError("錯誤，closeData資料不存在!!");
            return;
        }

        // For example, an entry set to MouseUp closes on a MouseUp request, but an entry with any
        // other non-Both condition stays open and, being last, keeps every panel below it from
        // closing this way.
        if (uiData.m_CloseCondition != UICloseCondition.Both &&
            uiData.m_CloseCondition != closeCondition)
        {
            DalvitixDebug.Log(MsgLv.ENUM_UIRoot, "關閉條件不同(目前關閉方式 = {0},此頁面關閉條件 = {1})，此頁面 {2} 不關閉"
                , closeCondition.ToString(), uiData.m_CloseCondition.ToString(), removeObj.name);
            return;
        }

        //市民介面不用teach 帥民宰倉庫
        bool CitizenHomeNotTeach = removeObj.name == Singleton<GUICitizenListNew_Mini>.instance.gameObject.name &&
            Singleton<GUIBuilding>.instance.m_UnitTemplete.Type == ENUM_UnitType.ENUM_UnitType_Bunker
            && !Singleton<GUIUserGuide>.instance.UserGuidePlayedCheckByGUID(16) &&
            !Singleton<GUIBuilding>.instance.isHaveguard;

        // In that case a message box is shown instead and the panel stays registered.
        if (CitizenHomeNotTeach)
        {
            Singleton<GUIMessageBox>.instance.Show(GameDataDB.StrID(1719)
                , GameDataDB.StrID(1718), ENUM_MessageBoxType.OK);
            return;
        }

        // The entry is removed before the callback runs, so a callback that calls RemoveOpenUI
        // finds nothing left to remove.
        Action CloseCB = uiData.m_UICloseCB;
        m_UIOpenDic.Remove(removeObj);

        if (CloseCB != null)
        {
            CloseCB();
        }
    }
}//GUIRoot
