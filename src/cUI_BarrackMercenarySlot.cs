/*
 * A citizen slot that shows one mercenary in a barrack view. SetSlotType chooses an add, locked or
 * hired look after resetting the frame, the content and the button. SetData fills the hired look
 * from the citizen template and the mercenary record. In someone else's barrack, clicking the slot
 * opens its CitizenSimpleMsg panel with HP, attack and defense values and their quality sprites.
 * It also registers that panel and the button on GUIBarrack.
 */
using UnityEngine;

public class cUI_BarrackMercenarySlot : cUI_CitizenSlot
{
    public ENUM_BARRACK_MERCENARY_SLOT_TYPE m_SlotType { get; private set; }

    public tk2dSprite m_AddIcon;
    public TextMesh m_LockText;

    public int m_RoleDBID;

    public bool m_MyOwnBarrack = false;                 //是否為自己的部隊系統顯示畫面              
    private S_MercenaryIn m_MercenaryData = null;       //外抄部隊資訊//市民資訊
    public GameObject m_CitizenSimpleMsgObj;            //enableObj

    protected virtual void Awake()
    {
    }

    public void SetData(S_MercenaryIn mercenaryData,bool isMyOwnBarrack)
    {
        m_MyOwnBarrack = isMyOwnBarrack;

        string resName = null;

        // An unknown template returns before any field changes. The slot then keeps its earlier
        // data, and m_MercenaryData may stay null, which makes clicks do nothing.
        S_Citizen_Tmp citizenTemplateData = GameDataDB.CitizenDB.GetData(mercenaryData.tmpID);
        if (citizenTemplateData == null)
        {
            return;
        }

        m_MercenaryData = mercenaryData;
        m_RoleDBID = mercenaryData.fromRoleDBID;

        //設定市民市民ICON
        if (m_IconSprite.SetSprite(citizenTemplateData.ResID) == false)
        {
            Debug.LogWarning("Resources can't find! CitizenTempleteID: " + citizenTemplateData.GUID + ", ResID: " + citizenTemplateData.ResID);
        }

        //星數
        resName = "Icon_Star" + citizenTemplateData.StarLV;
        // Star level 3 gives "Icon_Star3" here and "Frame1_Star3" for the frame.
        m_StarIcon.SetSprite(resName);
        //等級
        m_LVText.text = string.Format("<sub>{0}</sub>{1}", GameDataDB.StrID(164), mercenaryData.normalLV);
        //底圖星數
        resName = "Frame1_Star" + citizenTemplateData.StarLV;
        // SetSlotType resets the frame to "Frame1_new", so this star frame stays only if SetData
        // runs after SetSlotType.
        m_Frame.SetSprite(resName);

        //偵測市民是否被點選
        m_ItemButton.OnClickUIItem -= OnVisitShowMercenaryData;
        // Removing before adding keeps exactly one subscription, however often SetData runs.
        m_ItemButton.OnClickUIItem += OnVisitShowMercenaryData;

        // The panel child is optional. When it is absent, m_CitizenSimpleMsgObj keeps whatever it
        // held before.
        if (transform.Find("CitizenSimpleMsg") != null)  //如果是招募部隊，那就沒市每平常情報
        {
            m_CitizenSimpleMsgObj = transform.Find("CitizenSimpleMsg").gameObject;
            m_CitizenSimpleMsgObj.SetActive(false);
        }
        // Slots in your own barrack keep whatever button state SetSlotType gave them.
        if (isMyOwnBarrack == false)
        {
            m_ItemButton.enabled = true; //因為父物件有村設定enable false所以這邊先打開
        }

        
        m_DebugText.text = string.Empty;
        m_DebugText.gameObject.SetActive(false);
    }

    public void SetSlotType(ENUM_BARRACK_MERCENARY_SLOT_TYPE emType)
    {

        m_SlotType = emType;
        // Every type starts from the same base: content and icons hidden, plain white frame,
        // button disabled.
        m_MainContent.SetActive(false);
        m_AddIcon.gameObject.SetActive(false);
        m_LockText.gameObject.SetActive(false);
        m_Frame.color = Color.white;
        m_Frame.SetSprite("Frame1_new");

        m_ItemButton.enabled = false;

        switch (emType)
        {
            case ENUM_BARRACK_MERCENARY_SLOT_TYPE.ADD:
                m_AddIcon.gameObject.SetActive(true);
                m_ItemButton.enabled = true;
                // Add and lock slots use -1 to show that no role is attached. A hired slot keeps
                // the role ID set by SetData.
                m_RoleDBID = -1;
                break;
            case ENUM_BARRACK_MERCENARY_SLOT_TYPE.LOCK:
                m_LockText.gameObject.SetActive(true);
                //透明度降低
                Color color = m_Frame.color;
                // Alpha 1 becomes 0.5. The frame color is reset to white above, so repeated calls
                // do not keep halving it.
                color.a /= 2;
                m_Frame.color = color;
                m_RoleDBID = -1;
                break;
            case ENUM_BARRACK_MERCENARY_SLOT_TYPE.HIRED:
                m_MainContent.SetActive(true);
                m_ItemButton.enabled = true;
                break;
        }
    }

    public void SetLockTextLv(int Lv)
    {
        //解鎖_LV
        m_LockText.text = string.Format(GameDataDB.StrID(3562), Lv);
    }

    /// <summary>
    /// 外抄部隊//visit/別人的部隊,不是自己的部隊
    /// only在otherMercenary才會打開此功能
    /// </summary>
    /// <param name="clickedUIItem"></param>
    void OnVisitShowMercenaryData(tk2dUIItem clickedUIItem)
    {//otherMercenary才需要顯示對齊中心點的數值情報
        // Clicks in your own barrack, and clicks on a slot that has no mercenary data, do nothing.
        if (m_MyOwnBarrack == true)
        {
            return;
        }
        if (m_MercenaryData == null)
        {
            return;
        }
        
        
        //Control CitizenSimpleMsg Data And Open
        m_CitizenSimpleMsgObj.SetActive(true);
        Singleton<GUIBarrack>.instance.m_NowEnableCitizenSimpleMsgObj = m_CitizenSimpleMsgObj; //儲存為參考用(用來在點外面就可以關掉情報畫面)
        Singleton<GUIBarrack>.instance.m_NowSlotButtonBase = m_ItemButton.gameObject;         //儲存為參考用(.....)
        
        SetSimpleMsgValue("Hp", m_MercenaryData.maxHP);
        SetSimpleMsgValue("Atk", m_MercenaryData.attack);
        SetSimpleMsgValue("Def", m_MercenaryData.defense);

        // Each quality value is turned into a sprite name by GUISummonResult.GetQuilitySpriteName.
        SetSimpleMsgQuility("Hp", m_MercenaryData.quility_MaxHP);
        SetSimpleMsgQuility("Atk", m_MercenaryData.quility_Attack);
        SetSimpleMsgQuility("Def", m_MercenaryData.quility_Defense);
    }

    /// <summary>
    /// 修改cCitizenSimpleMsg上面的對應數值設置值	//sample:SetSimpleMsgValue("Hp",999);
    /// </summary>
    /// <param name="typeName">Hp,Atk,Def數值為何?</param>
    /// <param name="value">數值</param>
    void SetSimpleMsgValue(string typeName, int value)
    {
        //cCitizenSimpleMsg稱號
        string path = string.Format("AttributeIconContent/{0}/ValueText", typeName);
        TextMesh text = m_CitizenSimpleMsgObj.transform.FindChild(path).GetComponent<TextMesh>();
        text.text = value.ToString();
    }

    /// <summary>
    /// 修改cCitizenSimpleMsg上面的對應數值設置Quility
    /// </summary>
    /// <param name="typeName">Hp,Atk,Def數值為何?</param>
    /// <param name="quility">品質</param>
    void SetSimpleMsgQuility(string typeName, int quility)
    {
        //cCitizenSimpleMsg稱號
        string path = string.Format("AttributeIconContent/{0}/QuilitySprite", typeName);
        tk2dSprite sprite = m_CitizenSimpleMsgObj.transform.FindChild(path).GetComponent <tk2dSprite>();
        string spriteName = GUISummonResult.GetQuilitySpriteName(quility);
        sprite.SetSprite(spriteName);
    }
}
