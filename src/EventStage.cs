/*
 * Holds the data for an event list and drives its scrolling list. EventShowData pairs the slot
 * data shown in each row with the detail data, and EventNewData holds a template id and an end
 * time. EventDynamicListController shows a list of EventSlotData, keeps the selected data index in
 * m_NowClickID and reports clicks through m_CallBackFunc. CheckIfShowNew records new events once
 * their row lies inside the scroll area.
 */
using UnityEngine;
using System.Collections.Generic;
public class EventSlotData
{
	public int m_TmpID;
	
	public string m_Name;//活動名字，字串用 GameDataDB.StrID 處理
	public string m_IconID;//圖，從 UI 圖片表抓
	
	public int m_PveProgress;//區域進度
	public int m_PveLv;//區域顯示難度 
	
	public int m_Cycle;//(天)活動週期，如果只有一天就填1
	public int m_BeginHour;//(時)每天活動開始時間
	
	public System.DateTime m_EndTime;//活動總結束時間
	public int m_NowProgress;//活動進度
	public int m_MaxProgress;//活動進度
	public bool m_IsNew;
}

public class EventInfoData
{
	public string m_Info;//說明照抄之前的活動
	
	//照抄既有的
	public int m_PassCondition;
	public int m_CastleTmpID;//0 表示沒有要顯示城堡
	public int m_GoldReward;//也不用顯示0
	public List<ENUM_GiftType> m_BonusType = new List<ENUM_GiftType>();//【會出現】試跟顯示這些，如劍、靈魂 ，但不一定會每個都填，所以會在外面套一個loop
	public int m_SoulReward;//【看有沒有寫】靈魂的獎金，因為可變，應該不會用剛才那個類型來填，而是另外一個欄位。
}

public class EventShowData
{
	public EventSlotData m_SlotData = new EventSlotData();
	public EventInfoData m_InfoData = new EventInfoData();
}

public class EventNewData
{
	public int m_TmpID;
	public System.DateTime m_EndTime;
}

[System.Serializable]
public class EventDynamicListController : DynamicListController
{
	/// <summary>
	/// Null until SetListToShow is called, and GetDisplayDataCount reads its Count.
	/// </summary>
	private List<EventSlotData> m_DataToShow;

	public tk2dSprite m_ArrowTop ;
	public tk2dSprite m_ArrowBottom ;
	
	/// <summary>
	/// Data index of the selected row, or -1 when the list is empty.
	/// </summary>
	public int m_NowClickID{ get; private set; }
	
	public System.Action<int> m_CallBackFunc;
	
	/// <summary>
	/// Selection starts at the first row.
	/// </summary>
	public EventDynamicListController(){ m_NowClickID = 0; }
	
	public void SetListToShow(List<EventSlotData> list)
	{
		m_DataToShow = list;
		// Clamps the selection to the new list. An empty list gives -1 and an out-of-range index
		// falls back to 0, so a selection of 5 with a new list of 3 rows becomes 0. A valid index
		// is kept.
		if( m_DataToShow.Count == 0 )
		{
			m_NowClickID = -1;
		}
		else if( m_NowClickID < 0 || m_NowClickID >= m_DataToShow.Count )
		{
			m_NowClickID = 0;
		}
	}
	public override void CreateListGraphics()
	{
		base.CreateListGraphics();
		// Click handlers are attached to the pooled items right after the base class creates them,
		// so rows keep them as they are reused.
		foreach(var item in m_UnusedContentItems)
		{
			var l_Slot = item.GetComponent < cUI_EventListSlot >();
			l_Slot.m_ItemButton.OnClickUIItem += OnSlotButtonClick;
		}
	}
	
	protected override void CustomizeListObject( Transform contentRoot, int itemId )
	{
		base.CustomizeListObject(contentRoot,itemId);
		var slot = contentRoot.gameObject.GetComponent<cUI_EventListSlot>();
		slot.SetData(m_DataToShow[ itemId ]);
		// The highlight is decided by data index, so it follows the right row as rows are recycled
		// during scrolling.
		if(itemId == m_NowClickID)
			slot.SetSelected(true);
		else
			slot.SetSelected(false);
	}

	protected override void ClearListObject(Transform contentRoot)
	{
		base.ClearListObject(contentRoot);
	}
	
	public override void UpdateListGraphics()
	{
		base.UpdateListGraphics();
		
		// 正常顯示上下箭頭
		m_ArrowTop.gameObject.SetActive( true ) ;
		m_ArrowBottom.gameObject.SetActive( true ) ;
		
		// 如果全部裝下只 關閉上下箭頭
		if( m_ScrollableArea.ContentLength <= m_ScrollableArea.VisibleAreaLength )
		{
			m_ArrowTop.gameObject.SetActive( false ) ;
			m_ArrowBottom.gameObject.SetActive( false ) ;
		}
		// 地一個箭頭永遠不見
		else if( m_ScrollableArea.Value <= 0.0f )
		{
			// 這裏用 <= 是因為有些機種會有進位問題 會將他取約分為大於 0
			m_ArrowTop.gameObject.SetActive( false ) ;
		}
		// 到了最後一個 把下面那個關起來 沒有的即現實有的
		else if( m_ScrollableArea.Value >= 1.0f )
		{
			m_ArrowBottom.gameObject.SetActive( false ) ;
		}
	}
	
	public override int GetDisplayDataCount()
	{
		return m_DataToShow.Count ;
	}
	
	public void OnSlotButtonClick(tk2dUIItem uiItem)
	{
		int nowIndex = 0;
		int tmpSlotIndex = -1;
		// All cached rows lose their highlight first.
		foreach(var slot in m_CachedContentItems)
		{
			var eventSlot = slot.GetComponent<cUI_EventListSlot>();
			eventSlot.SetSelected(false);
		}
		// Finds which cached row holds the clicked button. Adding m_FirstCachedItem turns that
		// position into a data index, so a first cached item of 4 and the third row give 6.
		foreach(var slot in m_CachedContentItems)
		{
			if(uiItem.transform.IsChildOf(slot))
			{
				tmpSlotIndex = nowIndex;
				break;
			}
			nowIndex += 1;
		}
		m_NowClickID  = m_FirstCachedItem + tmpSlotIndex;
		
		// If no row matched, tmpSlotIndex stays -1; with m_FirstCachedItem at 0 that gives -1, and
		// no callback is made.
		if(m_NowClickID < 0 || m_NowClickID > m_DataToShow.Count)
			return;
		
		m_CallBackFunc.Invoke(m_NowClickID);
	}
	
	
	public void CheckIfShowNew(tk2dUIScrollableArea scrollableArea)
	{
		// Row positions are tested against the bounds of the scroll area's collider.
		var l_Bound = scrollableArea.gameObject.GetComponent<BoxCollider>().bounds;
		int slotIndex = 0;
		foreach(var slot in m_CachedContentItems)
		{
			// Cached row n shows data item m_FirstCachedItem + n.
			var data = m_DataToShow[slotIndex + m_FirstCachedItem];
			if(Project2App.instance.m_GameDataManager.m_GameSystemData.CheckIfNewEvent(data.m_TmpID) == true)
			{
				var tmpTransform = slot.FindChild("Background").transform;
				// The row's z is replaced with the centre of the bounds, so only x and y decide
				// whether the row is inside the area.
				var targetPos = new Vector3(tmpTransform.position.x,
				                            tmpTransform.position.y,
				                            l_Bound.center.z);
				if(l_Bound.Contains (targetPos) == true)
				{
					// A new event whose row is inside the area is recorded with its end time and
					// saved at once.
					Project2App.instance.m_GameDataManager.m_GameSystemData.AddNewEvent(data.m_TmpID,data.m_EndTime);
					Project2App.instance.m_GameDataManager.SaveData();
				}
			}
			slotIndex += 1;
		}
	}

}
