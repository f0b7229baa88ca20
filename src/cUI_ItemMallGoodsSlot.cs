/*
 * Fills one item-mall goods slot with a listing's data, on top of what cUI_ItemMallBaseSlot shows.
 * Init must run first: it looks up each child widget by a fixed path under the slot object and
 * caches it in the public fields that SetData later writes to. SetData then works through the
 * listing in a fixed order: sell-count label, level requirement, sale date range, purchase limit,
 * owned amount or current cap, and last the disabled overlay. A level shortfall found early is
 * kept in a local flag and only becomes the overlay at the end, so later steps can hide the
 * requirement text and the slot still stays unbuyable.
 */
using UnityEngine;
using System;
using TMPro;

[AddComponentMenu("QUAROVO/Client/UI/ItemMall/cUI_ItemMallGoodsSlot")]	
public class cUI_ItemMallGoodsSlot : cUI_ItemMallBaseSlot
{
	#region 外部接口
	public TextMeshPro m_SellCountText;						// 販賣個數說明
	public TextMesh m_NeedText;								// 需求個數
	
	public GameObject m_LimitContent;						// 限定開始結束時間的UI
	public GameObject m_LimitTimeContent;					// 限定開始結束時間的UI(內容)
	public TextMesh m_LimitTimeText;						// 在時間區內
	public TextMesh m_RemainTimeText;						// 剩餘時間
	public TextMesh m_LimitBuyText;							// 限定只能購買幾個
	public TextMesh m_LimitBuyCount;						// 已經購買幾個
	public TextMesh m_HaveCountText;						// 已經擁有幾個
	
	public tk2dSlicedSprite m_MaxContent;					// 滿背包顯示
	public TextMesh m_MaxTxt;								// 文字
	#endregion
	
	#region 覆寫函數
	public override void Init (GameObject GameObjectParent) 
	{
		base.Init(GameObjectParent);
		
		// Each path is fixed relative to the slot object, so renaming or moving a child in the
		// prefab makes Find return null and the GetComponent or gameObject call on that result
		// throw.
		m_SellCountText = GameObjectParent.transform.Find("ButtonGraphic/IconSprite/SellCountText").GetComponent<TextMeshPro>();
		m_NeedText = GameObjectParent.transform.Find("ButtonGraphic/NeedText").GetComponent<TextMesh>();
		m_LimitContent = GameObjectParent.transform.Find("ButtonGraphic/LimitContent").gameObject;
		m_LimitTimeContent = GameObjectParent.transform.Find("ButtonGraphic/LimitContent/LimitTimeContent").gameObject;
		m_LimitTimeText = m_LimitTimeContent.transform.Find("LimitTimeText").GetComponent<TextMesh>();
		m_RemainTimeText = m_LimitTimeContent.transform.Find("RemainTimeText").GetComponent<TextMesh>();
		// The countdown text is hidden here and nothing in this class shows it again, so goods
		// slots never display a remaining time.
		m_RemainTimeText.gameObject.SetActive(false);
		m_LimitBuyText = m_LimitContent.transform.Find("LimitBuyText").GetComponent<TextMesh>();
		m_LimitBuyCount = m_LimitContent.transform.Find("LimitBuyCount").GetComponent<TextMesh>();
		m_HaveCountText = GameObjectParent.transform.Find("ButtonGraphic/HaveContent/HaveCountText").GetComponent<TextMesh>();
		
		m_MaxContent = GameObjectParent.transform.Find("ButtonGraphic/HaveContent/MaxContent").GetComponent<tk2dSlicedSprite>();
		m_MaxTxt = m_MaxContent.transform.Find("MaxText").GetComponent<TextMesh>();
		// The full-bag label text is set once here; SetData only toggles m_MaxContent on and off.
		m_MaxTxt.text = GameDataDB.StrID(174);
	}
	
	public void SetData(S_ItemMall_Tmp sData, int buyCount)
	{
		// A null listing leaves the slot showing whatever it held before; base.SetData is not
		// reached.
		if(sData == null) return;
		
		base.SetData(sData);
		
		if(sData.ServiceType == ENUM_ItemMallServiceType.ENUM_IMService_AddMax_Worker ||
		   sData.ServiceType == ENUM_ItemMallServiceType.ENUM_IMService_AddMax_Citizen ||
		   sData.ServiceType == ENUM_ItemMallServiceType.ENUM_IMService_AddMax_BarrackStarLv)
		{
			// The three cap-raising services show the amount as an increase, e.g. Count 1500 gives
			// "+1,500" under an en-US culture, while other listings show a quantity such as
			// "x1,500".
			m_SellCountText.text = string.Format("+{0:N0}", sData.Count);
		}
		else
		{
			m_SellCountText.text = string.Format("x{0:N0}", sData.Count);	
		}
		
		m_SellCountText.gameObject.SetActive(true);
		// Any listing with a purchase limit (MaxBuyCount 0 or more) or a Priceless money type
		// hides the amount label set just above.
		if(sData.MoneyType == ENUM_MoneyType.ENUM_MoneyType_Priceless ||
			sData.MaxBuyCount >= 0)
		{
			m_SellCountText.gameObject.SetActive(false);
		}
		
		// 檢查需求等級
		bool DoSell = true;
		
		// Barrack-star listings are gated on barrack level and every other listing on castle
		// level. For example, RequireLV 10 with castle level 8 sets DoSell false and shows the
		// requirement text with 10 filled in.
		if(sData.ServiceType == ENUM_ItemMallServiceType.ENUM_IMService_AddMax_BarrackStarLv)
		{
			int BarrackLv = Project2App.instance.roleSystem.GetRoleData().GetBarrackLv();
			
			m_NeedText.gameObject.SetActive(false);	
			
			if(BarrackLv < sData.RequireLV)
			{
				DoSell = false;
				
				m_NeedText.text = string.Format(GameDataDB.StrID(169), sData.RequireLV);
				m_NeedText.gameObject.SetActive(true);	
			}
		}
		else
		{
			int CastleLv = Project2App.instance.roleSystem.GetRoleData().GetCastleLv();

			m_NeedText.gameObject.SetActive(false);	
		
			if(CastleLv < sData.RequireLV)
			{
				DoSell = false;
				
				m_NeedText.text = string.Format(GameDataDB.StrID(106), sData.RequireLV);
				m_NeedText.gameObject.SetActive(true);	
			}
		}
		
		m_LimitTimeContent.SetActive(false);
		// "-1" marks an open end of the sale window. Each bounded case hides the level requirement
		// text but leaves DoSell unchanged, so a slot with a level shortfall is still greyed out
		// at the end. With both ends "-1" the date content stays hidden.
		if(sData.BeginTime != "-1" && sData.EndTime != "-1")
		{
			m_NeedText.gameObject.SetActive(false);
			
			m_LimitTimeContent.SetActive(true);
			
			DateTime BeginTime = sData.GetBeginTime();
			DateTime EndTime = sData.GetEndTime();
			
			m_LimitTimeText.text =  TextMeshHelper.WarpWord(string.Format("{0}/{1}/{2}~[L]{3}/{4}/{5}",
				BeginTime.Year, BeginTime.Month, BeginTime.Day,
				EndTime.Year, EndTime.Month, EndTime.Day),12);
		}
		else if(sData.BeginTime != "-1" && sData.EndTime == "-1")
		{
			m_NeedText.gameObject.SetActive(false);
			
			m_LimitTimeContent.SetActive(true);
			
			DateTime BeginTime = sData.GetBeginTime();
			m_LimitTimeText.text = TextMeshHelper.WarpWord(string.Format("{0}/{1}/{2}~",
				BeginTime.Year, BeginTime.Month, BeginTime.Day),12);
		}
		else if(sData.BeginTime == "-1" && sData.EndTime != "-1")
		{
			m_NeedText.gameObject.SetActive(false);
			
			m_LimitTimeContent.SetActive(true);
			
			DateTime EndTime = sData.GetEndTime();
			m_LimitTimeText.text = TextMeshHelper.WarpWord(string.Format("~{0}/{1}/{2}",
				EndTime.Year, EndTime.Month, EndTime.Day),12);
		}
		
		// 檢查限購個數
		m_MaxContent.gameObject.SetActive(false);
		
		// A negative MaxBuyCount means no limit, so the owned amount is shown instead of the limit
		// texts.
		if(sData.MaxBuyCount < 0)
		{
			m_HaveCountText.gameObject.SetActive(true);
			
			m_LimitBuyText.gameObject.SetActive(false);
			m_LimitBuyCount.gameObject.SetActive(false);
		}
		else
		{
			m_HaveCountText.gameObject.SetActive(false);
			
			// MaxBuyCount 0 shows neither limit line and leaves the have-count hidden as well.
			if(sData.MaxBuyCount > 0)
			{
				m_LimitBuyText.text = string.Format(GameDataDB.StrID(1405), sData.MaxBuyCount);
				m_LimitBuyText.gameObject.SetActive(true);
			}
			else
			{
				m_LimitBuyText.gameObject.SetActive(false);
			}
			
			Vector3 LimitBuyTextPos = m_LimitBuyText.transform.localPosition;
			// With more than one allowed purchase, the bought/limit line appears and the limit
			// text moves up to y 25 to make room; e.g. MaxBuyCount 3 and buyCount 1 format
			// StrID(1452) with 1 and 3. A limit of 1 keeps the text at y 0.
			if(sData.MaxBuyCount > 1)
			{
				m_LimitBuyCount.gameObject.SetActive(true);
				m_LimitBuyCount.text = string.Format(GameDataDB.StrID(1452), buyCount, sData.MaxBuyCount);
				
				LimitBuyTextPos.y = 25;
			}
			else
			{
				m_LimitBuyCount.gameObject.SetActive(false);
				LimitBuyTextPos.y = 0;
			}

			m_LimitBuyText.transform.localPosition = LimitBuyTextPos;
		}
		
		// 檢查物品
		if(sData.ServiceType == ENUM_ItemMallServiceType.ENUM_IMService_Item_Normal)
		{
			int have = 0;
			
			// The owned amount is the count of the single inventory entry matching the listing's
			// GUID, or 0 when the role has none.
			S_ItemData HaveItem = Project2App.instance.roleSystem.GetRoleData().GetItemData_ByItemDBFID(sData.GetGUID());
			
			if(HaveItem != null)
			{
				have += HaveItem.count;
			}
			
			m_HaveCountText.text = string.Format("{0}{1:N0}",GameDataDB.StrID(1423),have);
			// MaxHeap -1 means no stack cap; otherwise owning at least MaxHeap shows the full
			// marker, though it does not disable the slot.
			if(sData.MaxHeap != -1 && have >= sData.MaxHeap)
			{
				m_MaxContent.gameObject.SetActive(true);
			}
		}
		else
		{	// 檢查額度
			// For cap-raising services the "have" figure is the role's current maximum for that
			// resource; any other service type shows 0.
			int have = 0;
			if(sData.ServiceType == ENUM_ItemMallServiceType.ENUM_IMService_AddMax_Worker)
			{
				have = Project2App.instance.roleSystem.GetRoleData().GetResourceMaxNow(ENUM_ResourceMaxType.ENUM_ResourceMax_Worker);	
			}
			else if(sData.ServiceType == ENUM_ItemMallServiceType.ENUM_IMService_AddMax_Citizen)
			{
				have = Project2App.instance.roleSystem.GetRoleData().GetResourceMaxNow(ENUM_ResourceMaxType.ENUM_ResourceMax_Citizen);
			}
			else if(sData.ServiceType == ENUM_ItemMallServiceType.ENUM_IMService_AddMax_BarrackStarLv)
			{
				have = Project2App.instance.roleSystem.GetRoleData().GetResourceMaxNow(ENUM_ResourceMaxType.ENUM_ResourceMax_BarrackStarLv);
			}
			m_HaveCountText.text = string.Format("{0}{1:N0}",GameDataDB.StrID(1423),have);
		}
		
		// 檢查是否可以購買
		m_BaseSprite_Disable.gameObject.SetActive(false);
		
		// The overlay is reset first so a slot reused for a listing that passes the level check
		// becomes clickable again.
		if(DoSell == false)
		{
			m_BaseSprite_Disable.gameObject.SetActive(true);	
		}
	}
	
	public override void SetEmpty ()
	{
		base.SetEmpty ();
	}
	#endregion
}
