/*
 * Shows an exchange shop with one tab per distinct tab name in the exchange table. A fixed set of
 * menu slots pages over the chosen tab's exchanges that the local player's sex and career allow. A
 * tab is flagged when one of its exchanges is affordable now, and each slot shows how many times
 * it can be afforded. Clicking a slot hands the exchange ID and this panel's object to UIShare;
 * exchange or retrieve results rebuild the flags and current page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Game;
using App.Net;
using App.Codecs;
using App.PetPlacement;
using StringResources;

[AddComponentMenu("Scripts/GUI/Single/UIExchange")]
public class UIExchange : IBaseUI<UIExchange> 
{
	public UIGroupSelectTab m_groupTab;
	public NormalMenuItem[] m_exchangeMenus;
	public UIButtonMessage m_pageUp;
	public UIButtonMessage m_pageDown;
	
	private int m_curExchangePage;

	// Use this for initialization
	void Start() 
	{
        MonoSingleton<UIManager>.Instance.regeditSceneReleaseUI(gameObject);
		MonoSingleton<UIManager>.Instance.regeditLocalEvent(this);
	}
	
	public override void reset(params object[] arg)
	{
		// Optional arguments are the tab index and page index as boxed ints; missing ones default
		// to 0.
		int iSelectTabIndex = 0;
		int iPageIndex = 0;
		if (arg != null)
		{
			if (arg.Length > 0)
			{
				iSelectTabIndex = (int)arg[0];
			}
			if (arg.Length > 1)
			{
				iPageIndex = (int)arg[1];
			}
		}

		resetTabs();
		resetTabFlags();
		selectTab(iSelectTabIndex, iPageIndex);
	}
	
	private void resetTabs()
	{
		// Tab单依据兑换配置表
		List<string> tabList = new List<string>();
		List<object> tabParamList = new List<object>();
        Dictionary<ushort, ExchangeConfig> itemMap = Singleton<TableLoader>.Instance.GetTable<ExchangeConfig>();
		foreach (var itemData in itemMap)
		{
			ExchangeConfig item = itemData.Value;
			if (!string.IsNullOrEmpty(item.TabName) && !tabList.Contains(item.TabName))
			{
				tabList.Add(item.TabName);
				tabParamList.Add(item.TabName);
			}
		}
		m_groupTab.setItems(tabList, null, tabParamList);
		m_groupTab.setSelectIndex(0, false);
	}
	
	private void resetTabFlags()
	{
		int itemCount = m_groupTab.getItemCount();
		for (int i = 0; i < itemCount; i++)
		{
			UIGroupSelectTabItem tabItem = m_groupTab.m_listItem[i];
			// Each flag label is created once per tab item and reused on later refreshes.
			if (tabItem.m_flag == null)
			{
				tabItem.m_flag = new GameObject("LabelFlag").AddComponent<UILabel>();
				tabItem.m_flag.gameObject.layer = tabItem.gameObject.layer;
				tabItem.m_flag.cachedTransform.parent = tabItem.m_cachedTransform;
				tabItem.m_flag.font = MonoSingleton<UIManager>.Instance.m_uiFont;
				tabItem.m_flag.depth = tabItem.m_text.depth + 1;
				tabItem.m_flag.cachedTransform.localPosition = new Vector3(50, 8, tabItem.m_text.cachedTransform.localPosition.z);
				tabItem.m_flag.cachedTransform.localScale = new Vector3(20, 20, 1);
			}
			
			// A tab is flagged if any filtered exchange has every cost item in the needed count.
			// An exchange with no cost items counts as affordable, and a tab with no exchanges
			// stays unflagged.
			bool flag = false;
			string tabType = (string)m_groupTab.getItemUserData(i);
			List<ushort> exchangeIDList = filterExchangeID(tabType);
			for (int j = 0, jLen = exchangeIDList.Count; j < jLen; j++)
			{
				ExchangeConfig item = Singleton<TableLoader>.Instance.GetRow<ExchangeConfig>(exchangeIDList[j]);
				flag = true;
				for (int k = 0, kLen = item.CostItemIds.Count; k < kLen; k++)
				{
					if (Singleton<BagManager>.Instance.GetItemCount(item.CostItemIds[k]) < item.CostCounts[k])
					{
						flag = false;
						break;
					}
				}
				if (flag)
				{
					break;
				}
			}

			m_groupTab.setItemFlag(i, flag ? StringTable.GetString152() : string.Empty);
		}
	}

	private void selectTab(int selectTabIndex, int pageIndex)
	{
		// select tab 
		m_groupTab.setSelectIndex(selectTabIndex, false);
		
		// build page menu
		m_curExchangePage = pageIndex;
		string tabType = (string)m_groupTab.getItemUserData(m_groupTab.getCurSelectIndex());
		List<ushort> itemList = filterExchangeID(tabType);
		
		int pageSize = m_exchangeMenus.Length;
		int itemCount = itemList.Count;
		// Ceiling division: 7 exchanges over 4 slots give 2 pages. With none, pageCount is 0 and
		// both page buttons end up disabled on page 0.
		int pageCount = itemCount / pageSize + (itemCount % pageSize == 0 ? 0 : 1);

		// 按键处理
		m_pageUp.setButtonDisable(m_curExchangePage <= 0);
		m_pageDown.setButtonDisable(m_curExchangePage >= pageCount - 1);

		// 列表处理
		for (int i = 0; i < pageSize; i++)
		{
			NormalMenuItem item = m_exchangeMenus[i];
			// Slot i on page p shows exchange p·slots + i; slots past the end are hidden.
			int itemIndex = pageSize * m_curExchangePage + i;
			if (itemIndex < itemCount)
			{
				item.gameObject.SetActive(true);
				ushort exchangeID = itemList[itemIndex];
				ExchangeConfig exchangeItem = Singleton<TableLoader>.Instance.GetRow<ExchangeConfig>(exchangeID);
				item.label.text = exchangeItem.Name;
				item.callBackObj = MonoSingleton<UIShare>.Instance.gameObject;
				item.callBackFun = StringTable.GetString327();
				item.callBackParam = new object[] { exchangeID, base.gameObject };
				

				if (item.m_flag == null)
				{
					item.m_flag = new GameObject("LabelFlag").AddComponent<UILabel>();
					item.m_flag.gameObject.layer = item.gameObject.layer;
					item.m_flag.cachedTransform.parent = item.cacheTrans;
					item.m_flag.font = MonoSingleton<UIManager>.Instance.m_uiFont;
					item.m_flag.depth = item.label.depth + 1;
					item.m_flag.pivot = UIWidget.WidgetPivot.TopRight;
					item.m_flag.cachedTransform.localPosition = new Vector3(195, 24, item.label.cachedTransform.localPosition.z);
					item.m_flag.cachedTransform.localScale = new Vector3(20, 20, 1);
				}
				
				ExchangeConfig exchangeData = Singleton<TableLoader>.Instance.GetRow<ExchangeConfig>(exchangeID);
				// The count is the smallest owned/needed quotient over the cost items, by integer
				// division. For example, 7 of an item needing 2 and 5 of one needing 5 give min(3,
				// 1) = 1. With no cost items it stays -1, and the label is empty unless the count
				// is positive.
				int allCount = -1;
				for (int j = 0, jLen = exchangeData.CostItemIds.Count; j < jLen; j++)
				{
					int itemRequireCount = Singleton<BagManager>.Instance.GetItemCount(exchangeData.CostItemIds[j]);
					int costItemCount = itemRequireCount / exchangeData.CostCounts[j];
					if (allCount == -1 || allCount > costItemCount)
					{
						allCount = costItemCount;
					}
				}

				item.m_flag.text = allCount > 0 ? string.Format(StringTable.GetString328(), allCount) : string.Empty;
			}
			else
			{
				item.gameObject.SetActive(false);
			}
		}
	}
	
	private List<ushort> filterExchangeID(string tabType)
	{
		// Keeps exchanges in tabType whose reward item accepts the player's sex (or Pad.Any) and
		// career (or 0). Table keys are returned in enumeration order.
		Flags myCareer = MonoSingleton<SceneMng>.Instance.m_localPlayer.m_roleInfo.CareerInfo.Career;
        Pad mySex = MonoSingleton<SceneMng>.Instance.m_localPlayer.m_roleInfo.Sex;
		
		List<ushort> exchangeIDList = new List<ushort>();
        Dictionary<ushort, ExchangeConfig> itemMap = Singleton<TableLoader>.Instance.GetTable<ExchangeConfig>();
		foreach(var itemData in itemMap)
		{
			ExchangeConfig item = itemData.Value;
			if (!item.TabName.Equals(tabType))
			{
				continue;
			}
			
			ItemTemplate exchangeItem = Singleton<TableLoader>.Instance.GetRow<ItemTemplate>(item.ItemId);
            if (exchangeItem.RequiredSex != Pad.Any && exchangeItem.RequiredSex != mySex)
			{
				continue;
			}
			
			if (exchangeItem.RequiredCareer != 0 && exchangeItem.RequiredCareer != myCareer)
			{
				continue;
			}

			exchangeIDList.Add(itemData.Key);
		}
		return exchangeIDList;
	}
	
	
	#region overridable function
	public override void onLocalProtocol(ResultCode protocol, object[] param)
	{
		if (!isShow())
			return;
		
		switch (protocol)
		{
		// Bag counts may have changed, so flags and the current page are rebuilt while staying on
		// the same page.
		case ResultCode.ItemExchange:
		case ResultCode.RetrieveItemFinish:
		{
			resetTabFlags();
			selectTab(m_groupTab.getCurSelectIndex(), m_curExchangePage);
			break;
		}
		default:
			break;
		}
	}
	#endregion
	
	
	#region local message

	private void onClose()
	{
		hide();
	}
	
	/// <summary>
	/// Switching tab always starts at the first page.
	/// </summary>
	private void onSelectTab(string tabName)
	{
		// reset list
		selectTab(m_groupTab.getCurSelectIndex(), 0);
	}
	
	/// <summary>
	/// selectTab does not clamp the page, so the buttons' disabled state is what keeps the index in
	/// range.
	/// </summary>
	private void onClickPageUp()
	{
		selectTab(m_groupTab.getCurSelectIndex(), m_curExchangePage - 1);
	}
	
	private void onClickPageDown()
	{
		selectTab(m_groupTab.getCurSelectIndex(), m_curExchangePage + 1);
	}
	
	#endregion
}
