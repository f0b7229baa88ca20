/*
 * Builds a scrolling list of mall entries from ItemMallDB and tracks which one is selected.
 * InitDisplayData fills m_DisplayData2, and the list shows nothing until it does.
 * CreateListGraphics wires each pooled slot created by the base DynamicListController to
 * OnSlotButtonClick, and CustomizeListObject fills each visible slot from the entry at its index.
 * The selection is held both as a data index (m_NowClickID) and as that entry's GUID
 * (m_NowClickGUID). A click turns a slot position into that index, RefreshSelectContent moves the
 * highlight, and the description and chip-count getters read the selected entry.
 */
using UnityEngine;
using System.Collections.Generic;

public class ItemMallSpecialItemData
{
	public int m_Type;
	public string m_Name;
	public string m_Description;
}

[System.Serializable]
public class SpecialItemDynamicListController : DynamicListController
{
	public tk2dSprite m_Arrow_L;
	public tk2dSprite m_Arrow_R;
	public List<cUI_ItemMallSpecialItemSlot> m_SlotList = new List<cUI_ItemMallSpecialItemSlot>();
	public List<S_ItemMall_Tmp> m_DisplayData2 = new List<S_ItemMall_Tmp>();

	/// <summary>
	/// Index into m_DisplayData2 of the selected entry, not a slot index; it starts at 0, so the
	/// first entry is selected.
	/// </summary>
	public int m_NowClickID { get; private set; }
	/// <summary>
	/// GUID of the selected entry; it stays -1 until InitClickGUID or RefreshSelectContent records
	/// one.
	/// </summary>
	public int m_NowClickGUID { get; private set; }

	public SpecialItemDynamicListController()
	{
		m_NowClickID = 0;
		m_NowClickGUID = -1;
	}

	/// <summary>
	/// Copies the GUID of the entry at m_NowClickID into m_NowClickGUID. An index past the end, for
	/// example after the list shrank, is reset to 0 first. Does nothing on an empty list.
	/// </summary>
	public void InitClickGUID()
	{
		if(m_DisplayData2 == null || m_DisplayData2.Count == 0)
		{
			return;
		}

		if(m_NowClickID >= m_DisplayData2.Count)
		{
			m_NowClickID = 0;
		}
		S_ItemMall_Tmp data = m_DisplayData2[m_NowClickID];
		if(data == null)
		{
			return;
		}

		m_NowClickGUID = data.GetGUID();
	}

	/// <summary>
	/// Rebuilds the list from IDs 13990 to 13999 and then 14000 to 14999, in ascending order,
	/// skipping IDs with no record and records whose Show is 0.
	/// </summary>
	public void InitDisplayData()
	{
		m_DisplayData2.Clear();

		//^ 特別商品
		for(int i = 13990; i <= 13999; ++i)
		{
			S_ItemMall_Tmp data = GameDataDB.ItemMallDB.GetData(i);

			if(null == data)
			{
				continue;
			}

			// 不顯示
			if(0 == data.Show)
			{
				continue;
			}

			m_DisplayData2.Add(data);
		}

		//^ 道具
		for(int i = 14000; i <= 14999; ++i)
		{
			S_ItemMall_Tmp data = GameDataDB.ItemMallDB.GetData(i);
			if(null == data)
			{
				continue;
			}

			// 不顯示
			if(0 == data.Show)
			{
				continue;
			}

			// 數量為零 (商品販賣數量隱藏)
			int Amount = 0;
			// 取得玩家道具資訊
			S_ItemData ItemData = Project2App.instance.roleSystem.GetRoleData().GetItemData_ByItemDBFID(data.GetGUID());
			if(null != ItemData)
			{
				Amount += ItemData.count;
			}
			if(Amount <= 0)
			{
				continue;
			}

			m_DisplayData2.Add(data);
		}
	}

	public override int GetDisplayDataCount()
	{
		return m_DisplayData2.Count;
	}

	/// <summary>
	/// After the base creates the slot objects, each slot's button is hooked to OnSlotButtonClick
	/// and its script is kept in m_SlotList, which later maps a content transform or a GUID back to
	/// a slot.
	/// </summary>
	public override void CreateListGraphics()
	{
		base.CreateListGraphics();

		foreach(Transform contentRoot in m_UnusedContentItems)
		{
			cUI_ItemMallSpecialItemSlot script = contentRoot.GetComponent<cUI_ItemMallSpecialItemSlot>();

			script.m_ItemButton.OnClickUIItem += OnSlotButtonClick;
			m_SlotList.Add(script);
        }
    }

	/// <summary>
	/// Fills the slot whose transform is contentRoot with entry itemId. The highlight is cleared
	/// first so a recycled slot doesn't keep an old selection, then set again only when itemId
	/// equals m_NowClickID.
	/// </summary>
	protected override void CustomizeListObject(Transform contentRoot, int itemId)
	{
		base.CustomizeListObject(contentRoot, itemId);

		int slotIndex = m_SlotList.FindIndex(r => contentRoot.Equals(r.transform));
		if(slotIndex < 0)
		{
			return;
		}

		m_SlotList[slotIndex].SetData(m_DisplayData2[itemId]);
        m_SlotList[slotIndex].m_SelectContent.SetActive(false);

        if(m_NowClickID != -1)
		{
			if(itemId == m_NowClickID)
			{
				m_SlotList[slotIndex].m_SelectContent.SetActive(true);
			}
		}
	}

	/// <summary>
	/// Hides both arrows when the content fits. Otherwise the left arrow is hidden at the start
	/// (Value 0) and the right one at the end (Value 1).
	/// </summary>
	public override void UpdateListGraphics()
	{
		base.UpdateListGraphics();

		m_Arrow_L.gameObject.SetActive(true);
		m_Arrow_R.gameObject.SetActive(true);
		if(m_ScrollableArea.ContentLength <= m_ScrollableArea.VisibleAreaLength)
		{
			m_Arrow_L.gameObject.SetActive(false);
			m_Arrow_R.gameObject.SetActive(false);
		}
		else
		{
			if(m_ScrollableArea.Value <= 0.0f)
			{
				m_Arrow_L.gameObject.SetActive(false);
			}
			else if(m_ScrollableArea.Value >= 1.0f)
			{
				m_Arrow_R.gameObject.SetActive(false);
			}
		}
	}
	/// <summary>
	/// Selects an index and scrolls to (index + 1) / count; for example, index 2 of 5 entries gives
	/// 0.6.
	/// </summary>
	public void SetClickIndex(int index)
	{
		m_NowClickID = index;

		m_ScrollableArea.Value = (float)(index + 1) / (float)m_DisplayData2.Count;
	}

	private void RefreshSelectContent()
	{
		if(m_DisplayData2 == null || m_DisplayData2.Count == 0)
		{
			return;
		}
		if(m_NowClickID >= m_DisplayData2.Count)
		{
			m_NowClickID = 0;
		}

		S_ItemMall_Tmp itemdata = m_DisplayData2[m_NowClickID];
		if(itemdata == null)
		{
            Dalvitix2DUtility.DebugErrorLogForUnityEditor("RefreshSelectContent - Get data error!");
            return;
        }
		// Finds the slot currently showing the selected entry by matching GUIDs; if no slot shows
		// it, the existing highlights are left as they are.
		int slotIndex = m_SlotList.FindIndex(r => r.m_GUID.Equals(itemdata.GetGUID()));
		if(slotIndex < 0 || slotIndex >= m_SlotList.Count)
		{
			Dalvitix2DUtility.DebugErrorLogForUnityEditor("RefreshSelectContent - Can't find slot");
			return;
		}

		foreach(cUI_ItemMallSpecialItemSlot slot in m_SlotList)
		{
			slot.m_SelectContent.SetActive(false);
		}
		m_SlotList[slotIndex].m_SelectContent.SetActive(true);

		m_NowClickGUID = itemdata.GetGUID();
	
	}


    protected void OnSlotButtonClick(tk2dUIItem uiItem)
	{
		int index = 0;
		int slotIndex = -1;
		foreach(Transform contentRoot in m_CachedContentItems)
		{
			if(uiItem.transform.IsChildOf(contentRoot))
			{
				slotIndex = index;
				break;
			}

			++index;
		}

		// Slot position plus the first cached item's index gives the data index. For example, with
		// m_FirstCachedItem 4 and the third cached slot clicked, m_NowClickID becomes 6.
		m_NowClickID = m_FirstCachedItem + slotIndex;

        RefreshSelectContent();

		Singleton<GUIItemMall>.instance.ScaleButton();
	}

	public string GetDescription()
	{
		return m_DisplayData2[m_NowClickID].Note_CH;
	}

	/// <summary>
	/// Returns the count from Dalvitix2DUtility only when the selected GUID is between 14000 and
	/// 14999, the second range InitDisplayData reads; any other entry gives 0.
	/// </summary>
	public int GetCitizenChipChangeCount()
	{
		S_ItemMall_Tmp mall = m_DisplayData2[m_NowClickID];
		int nGUID = mall.GetGUID();
		int addCount = 0;
		// 公民點卡交換計算
		if(14000 <= nGUID && nGUID <= 14999)
		{
			addCount = Dalvitix2DUtility.GetCitizenChipCanChangeAmountByTemplate(mall);
		}
		return addCount;
	}
}
