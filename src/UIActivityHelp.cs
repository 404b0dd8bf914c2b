/*
 * Drives an activity window whose left tab list comes from the ActivityConfig table and whose
 * right side switches between four panels by activity id. reset reads optional arguments, rebuilds
 * the tabs, flags tabs with something pending and selects one. selectTab then fills the matching
 * panel from ActivityRewards state and the table. Claim buttons, the activation code box and day
 * and week joins send requests or run checks, and onLocalProtocol redraws the shown reward tab and
 * all tab flags when result codes arrive. Day and week activities show three at a time, with the
 * block start and page kept in fields.
 */
using UnityEngine;

using System;
using System.Collections.Generic;

using StringResources;
using App.Levels;
using Game;
using App.PetPlacement;
using App.Codecs;
using App.Net;


[AddComponentMenu("Scripts/GUI/Single/UIActivityHelp")]
public class UIActivityHelp : IBaseUI<UIActivityHelp>
{
	// 左边tab组
	public UIGroupSelectTab m_groupTab;
	public UIDraggablePanel m_tabListPanel;
	
	// normal标签信息
	public GameObject m_normalRoot;
	public UILabel m_normalDescText;

	// 达标礼包信息
	public GameObject m_commonRewardRoot;
	public UILabel m_commonRewardName;
	public UILabel m_commonRewardDesc;
	public UIButtonMessage m_commonRewardBtn;
	public UISprite m_commonRewardBtnBg;
	public UILabel m_commonRewardBtnLabel;
	public GameObject[] m_commonRewardGroups;
	public UILabel[] m_commonRewardTitles;
	/// <summary>
	/// A flat array of ten groups by five slots, indexed group * 5 + slot; resetCommonRewards needs
	/// at least 50 slots and ten groups and titles.
	/// </summary>
	public ItemSlot[] m_commonRewardSlots;
	public UIDraggablePanel m_commonRewardDragPanel;

	// 激活码信息
	public GameObject m_activationPackageRoot;
	public UIInput m_activationPackageInput;
	public UILabel m_activationPackageDesc;

	// 日期与周期性信息
	public GameObject m_dayAndWeekActivityRoot;
	public UIButtonMessage m_dayAndWeekActivityPageUp;
	public UIButtonMessage m_dayAndWeekActivityPageDown;
	public ActivityItem[] m_dayAndWeekActivityItems;
	/// <summary>
	/// The first ActivityConfig id of the day and week block on show and its zero-based page, kept
	/// so paging and resetDayAndWeekActivityExternal redraw the same view.
	/// </summary>
	private int m_curDayAndWeekActivityStartIndex = 0;
	private int m_curDayAndWeekActivityPage = 0;

	// tab的范围
	private int m_startActivityID = 0;
	private int m_endActivityID = 99999;
	
	private void Start()
	{
		MonoSingleton<UIManager>.Instance.regeditSceneReleaseUI(gameObject);
		MonoSingleton<UIManager>.Instance.regeditLocalEvent(this);
	}
	
	public override void reset(params object[] args)
	{
		m_startActivityID = 0;
		m_endActivityID = 999999;

		int index = 0;
		// Arguments are optional and positional: tab index, then first and last activity id. Each
		// must be a boxed int, or the cast throws.
		if (args != null)
		{
			if (args.Length > 0)
			{
				index = (int)args[0];
			}
			if (args.Length > 1)
			{
				m_startActivityID = (int)args[1];
			}
			if (args.Length > 2)
			{
				m_endActivityID = (int)args[2];
			}
		}

		// Order matters: the flags and the selection read the tab items that resetTabs just set.
		resetTabs();
		resetTabFlags();
		selectTab(index);
	}

	void resetTabs()
	{
		List<string> items = new List<string>();
		List<object> itemsUserData = new List<object>();

		Dictionary<ushort, ActivityConfig> activitys = Singleton<TableLoader>.Instance.GetTable<ActivityConfig>();
		foreach (KeyValuePair<ushort, ActivityConfig> kv in activitys)
		{
			if (kv.Key < m_startActivityID)
			{
				continue;
			}

			if (kv.Key > m_endActivityID)
			{
				continue;
			}

			// Keys 101 to 1000 never get their own tab; tabs 51 to 100 page through blocks of ids
			// starting at 101.
			if (kv.Key >= 101 && kv.Key <= 1000)
			{
				continue;
			}

			items.Add(kv.Value.Name);
			// The key is stored boxed as a ushort, and every reader casts the user data back to
			// ushort, so it must keep that type.
			itemsUserData.Add(kv.Key);
		}

		m_groupTab.setItems(items, null, itemsUserData);
		m_groupTab.setSelectIndex(0);
	}

	void resetTabFlags()
	{
		for (int i = 0, len = m_groupTab.getItemCount(); i < len; i++)
		{
			UIGroupSelectTabItem tab = m_groupTab.m_listItem[i];
			// The flag label is created once per tab item and reused on later refreshes.
			if (tab.m_flag == null)
			{
				tab.m_flag = new GameObject(StringTable.GetString151()).AddComponent<UILabel>();
				tab.m_flag.gameObject.layer = tab.gameObject.layer;
				tab.m_flag.cachedTransform.parent = tab.m_cachedTransform;
				tab.m_flag.font = MonoSingleton<UIManager>.Instance.m_uiFont;
				tab.m_flag.depth = tab.m_text.depth + 1;
				tab.m_flag.cachedTransform.localPosition = new Vector3(50, 17.5f, tab.m_text.cachedTransform.localPosition.z);
				tab.m_flag.cachedTransform.localScale = new Vector3(20, 20, 1);
			}

			ushort id = (ushort)m_groupTab.getItemUserData(i);
			switch (id)
			{
			case 1: m_groupTab.setItemFlag(i, Singleton<ActivityRewards>.Instance.loginRewardClaimable ? StringTable.GetString152() : string.Empty); break;
			// For example, with onlineDaysState 3 and onlineDaysClaimed 2 the tab is flagged; once
			// claimed reaches 3 it is not.
			case 2: m_groupTab.setItemFlag(i, Singleton<ActivityRewards>.Instance.onlineDaysClaimed < Singleton<ActivityRewards>.Instance.onlineDaysState ? StringTable.GetString152() : string.Empty); break;
			case 3: m_groupTab.setItemFlag(i, (Singleton<ActivityRewards>.Instance.upgradeRewardState == 1 ? StringTable.GetString152() : string.Empty)); break;
			case 4: m_groupTab.setItemFlag(i, (Singleton<ActivityRewards>.Instance.powerRankRewardState == 1 ? StringTable.GetString152() : string.Empty)); break;
			case 5: m_groupTab.setItemFlag(i, (Singleton<ActivityRewards>.Instance.powerRewardState == 1 ? StringTable.GetString152() : string.Empty)); break;
			// Tabs without a dedicated state are flagged when ActivityRewards counts at least one
			// active activity for their id.
			default: m_groupTab.setItemFlag(i, Singleton<ActivityRewards>.Instance.CountActiveActivities(id) > 0 ? StringTable.GetString152() : string.Empty); break;
			}
		}
	}
	
	void selectTab(int index)
	{
		m_groupTab.setSelectIndex(index);
		ushort id = (ushort)m_groupTab.getItemUserData(m_groupTab.getCurSelectIndex());
		ActivityConfig activity = Singleton<TableLoader>.Instance.GetRow<ActivityConfig>(id);
		// Ids 1 to 7 share the common reward panel, 10 shows the activation code panel, 51 to 100
		// show the paged day and week list, and any other id shows the plain description.
		if (id == 1)
		{
			m_normalRoot.SetActive(false);
			m_commonRewardRoot.SetActive(true);
			m_activationPackageRoot.SetActive(false);
			m_dayAndWeekActivityRoot.SetActive(false);

			resetLoginReward(activity);
		}
		else if (id == 2)
		{
			m_normalRoot.SetActive(false);
			m_commonRewardRoot.SetActive(true);
			m_activationPackageRoot.SetActive(false);
			m_dayAndWeekActivityRoot.SetActive(false);

			resetOnlineDaysReward(activity);
		}
		else if (id == 3)
		{
			m_normalRoot.SetActive(false);
			m_commonRewardRoot.SetActive(true);
			m_activationPackageRoot.SetActive(false);
			m_dayAndWeekActivityRoot.SetActive(false);
			
			resetUpgradeReward(activity);
		}
		else if (id == 4)
		{
			m_normalRoot.SetActive(false);
			m_commonRewardRoot.SetActive(true);
			m_activationPackageRoot.SetActive(false);
			m_dayAndWeekActivityRoot.SetActive(false);
			
			resetPowerRankReward(activity);
		}
		else if (id == 5)
		{
			m_normalRoot.SetActive(false);
			m_commonRewardRoot.SetActive(true);
			m_activationPackageRoot.SetActive(false);
			m_dayAndWeekActivityRoot.SetActive(false);
			
			resetPowerReward(activity);
		}
		else if (id == 6)
		{
			m_normalRoot.SetActive(false);
			m_commonRewardRoot.SetActive(true);
			m_activationPackageRoot.SetActive(false);
			m_dayAndWeekActivityRoot.SetActive(false);

			resetBlessingReward(activity);
		}
		else if (id == 7)
		{
			m_normalRoot.SetActive(false);
			m_commonRewardRoot.SetActive(true);
			m_activationPackageRoot.SetActive(false);
			m_dayAndWeekActivityRoot.SetActive(false);
			
			resetEveryDayReplenishReward(activity);
		}
		else if (id == 10)
		{
			m_normalRoot.SetActive(false);
			m_commonRewardRoot.SetActive(false);
			m_activationPackageRoot.SetActive(true);
			m_dayAndWeekActivityRoot.SetActive(false);
			
			resetActivationPackage(activity);
		}
		else if (id >= 51 && id <= 100)
		{
			m_normalRoot.SetActive(false);
			m_commonRewardRoot.SetActive(false);
			m_activationPackageRoot.SetActive(false);
			m_dayAndWeekActivityRoot.SetActive(true);

			// Each tab id owns a block of 50 ids: 51 starts at 101, 52 at 151, and 60 at 551.
			int startindex = 101 + (id - 51) * 50;

			resetDayAndWeekActivity(startindex, 0);
		}
		else
		{
			m_normalRoot.SetActive(true);
			m_commonRewardRoot.SetActive(false);
			m_activationPackageRoot.SetActive(false);
			m_dayAndWeekActivityRoot.SetActive(false);

			resetNormal(activity);
		}
	}

	// 显示激励组
	int resetCommonRewards(ActivityConfig activity)
	{
		// Times holds title:item entries separated by semicolons. Each entry must contain a colon
		// or array2[1] throws, and entries past the tenth are ignored.
		string[] array = activity.Times.Split(';');
		int num = array.Length;
		for (int i = 0; i < 10; i++)
		{
			if (i >= num)
			{
				m_commonRewardGroups[i].SetActive(false);
			}
			else
			{
				m_commonRewardGroups[i].SetActive(true);
				string[] array2 = array[i].Split(':');
				m_commonRewardTitles[i].text = array2[0];
				// The second field passes through GameTime.F to give the ItemTemplate id whose
				// effects list the items shown.
				ItemTemplate rewardTemplate = Singleton<TableLoader>.Instance.GetRow<ItemTemplate>((ushort)GameTime.F(array2[1]));
				List<ItemEffectEntry> list = rewardTemplate.GetEntries((Frame)47);
				int count = list.Count;
				// Up to five effects fill the group's slots from each effect's Amount and Extra;
				// the remaining slots are cleared so items from an earlier tab do not linger.
				for (int j = 0; j < 5; j++)
				{
					if (j < count)
					{
						ItemInstance item = new ItemInstance();
						ItemTemplate template = Singleton<TableLoader>.Instance.GetRow<ItemTemplate>((ushort)list[j].Amount);
						item.Level = (ushort)list[j].Amount;
						item.MaxTempCount = list[j].Extra;
						item.SetTempCount((int)item.MaxTempCount);
						m_commonRewardSlots[i * 5 + j].setData(item, template, StringTable.GetString153(), null);
					}
					else
					{
						m_commonRewardSlots[i * 5 + j].setData(null, null, StringTable.GetString153(), null);
					}
				}
			}
		}
		// Scrolls the reward list back to its start on every redraw.
		m_commonRewardDragPanel.SetDragAmountLate(0f, 0f, false);
		return num;
	}
	
	void resetLoginReward(ActivityConfig activity)
	{
		// The request goes out first, but the panel is drawn from the values ActivityRewards holds
		// now; onLocalProtocol redraws this tab when its result code arrives.
		Singleton<ActivityRewards>.Instance.RequestLoginReward();
		// The day shown is clamped to 1 through 5, so a day of 8 shows as 5.
		int selectIndex = Mathf.Clamp((int)Singleton<ActivityRewards>.Instance.loginRewardDay, 1, 5);
		m_commonRewardName.text = string.Format(StringTable.GetString154(), selectIndex);
		m_commonRewardDesc.text = StringTable.GetString155();
		resetCommonRewards(activity);

		m_commonRewardBtn.gameObject.SetActive(true);
		// The button is enabled only while loginRewardClaimable is true, the same condition that
		// flags the tab.
		if (Singleton<ActivityRewards>.Instance.loginRewardClaimable == true)
		{
			m_commonRewardBtn.setButtonDisable(false);
			m_commonRewardBtnLabel.text = StringTable.GetString156();
		}
		else
		{
			m_commonRewardBtn.setButtonDisable(true);
			m_commonRewardBtnLabel.text = StringTable.GetString157();
		}
	}

	void resetOnlineDaysReward(ActivityConfig activity)
	{
		Singleton<ActivityRewards>.Instance.RequestOnlineDaysReward();
		int selectIndex = Mathf.Clamp((int)Singleton<ActivityRewards>.Instance.onlineDaysState, 0, 7);
		m_commonRewardName.text = string.Format(StringTable.GetString158(), selectIndex);
		m_commonRewardDesc.text = StringTable.GetString159();
		resetCommonRewards(activity);

		m_commonRewardBtn.gameObject.SetActive(true);
		// There are three states: nothing reached disables the button, claimed below reached
		// enables it, and claimed at or above reached disables it with the other label.
		if (Singleton<ActivityRewards>.Instance.onlineDaysState == 0)
		{
			m_commonRewardBtn.setButtonDisable(true);
			m_commonRewardBtnLabel.text = StringTable.GetString156();
		}
		else if (Singleton<ActivityRewards>.Instance.onlineDaysClaimed < Singleton<ActivityRewards>.Instance.onlineDaysState)
		{
			m_commonRewardBtn.setButtonDisable(false);
			m_commonRewardBtnLabel.text = StringTable.GetString156();
		}
		else
		{
			m_commonRewardBtn.setButtonDisable(true);
			m_commonRewardBtnLabel.text = StringTable.GetString157();
		}
	}
	
	void resetUpgradeReward(ActivityConfig activity)
	{
		Singleton<ActivityRewards>.Instance.RequestUpgradeReward(false);
		m_commonRewardName.text = string.Format(StringTable.GetString160(), MonoSingleton<SceneMng>.Instance.m_localPlayer.m_roleInfo.amf.akx);
		m_commonRewardDesc.text = StringTable.GetString159();
		resetCommonRewards(activity);
		
		m_commonRewardBtn.gameObject.SetActive(true);
		// State 0 and any value above 1 disable the button, and only 1 enables it, which matches
		// the tab flag; the rank and power tabs follow the same scheme.
		if (Singleton<ActivityRewards>.Instance.upgradeRewardState == 0)
		{
			m_commonRewardBtn.setButtonDisable(true);
			m_commonRewardBtnLabel.text = StringTable.GetString156();
		}
		else if (Singleton<ActivityRewards>.Instance.upgradeRewardState == 1)
		{
			m_commonRewardBtn.setButtonDisable(false);
			m_commonRewardBtnLabel.text = StringTable.GetString156();
		}
		else
		{
			m_commonRewardBtn.setButtonDisable(true);
			m_commonRewardBtnLabel.text = StringTable.GetString157();
		}
	}
	
	void resetPowerRankReward(ActivityConfig activity)
	{
		Singleton<ActivityRewards>.Instance.RequestPowerRankReward();
		m_commonRewardName.text = string.Format(StringTable.GetString161(), Singleton<ActivityRewards>.Instance.powerRankRewardValue > 0 ? Singleton<ActivityRewards>.Instance.powerRankRewardValue.ToString() : StringTable.GetString162());
		m_commonRewardDesc.text = StringTable.GetString163();
		resetCommonRewards(activity);
		
		m_commonRewardBtn.gameObject.SetActive(true);
		if (Singleton<ActivityRewards>.Instance.powerRankRewardState == 0)
		{
			m_commonRewardBtn.setButtonDisable(true);
			m_commonRewardBtnLabel.text = StringTable.GetString156();
		}
		else if (Singleton<ActivityRewards>.Instance.powerRankRewardState == 1)
		{
			m_commonRewardBtn.setButtonDisable(false);
			m_commonRewardBtnLabel.text = StringTable.GetString156();
		}
		else
		{
			m_commonRewardBtn.setButtonDisable(true);
			m_commonRewardBtnLabel.text = StringTable.GetString157();
		}
	}
	
	void resetPowerReward(ActivityConfig activity)
	{
		Singleton<ActivityRewards>.Instance.RequestPowerReward(false);
		m_commonRewardName.text = string.Format(StringTable.GetString164(), MonoSingleton<SceneMng>.Instance.m_localPlayer.m_roleInfo.amf.z());
		m_commonRewardDesc.text = StringTable.GetString159();
		resetCommonRewards(activity);
		
		m_commonRewardBtn.gameObject.SetActive(true);
		if (Singleton<ActivityRewards>.Instance.powerRewardState == 0)
		{
			m_commonRewardBtn.setButtonDisable(true);
			m_commonRewardBtnLabel.text = StringTable.GetString156();
		}
		else if (Singleton<ActivityRewards>.Instance.powerRewardState == 1)
		{
			m_commonRewardBtn.setButtonDisable(false);
			m_commonRewardBtnLabel.text = StringTable.GetString156();
		}
		else
		{
			m_commonRewardBtn.setButtonDisable(true);
			m_commonRewardBtnLabel.text = StringTable.GetString157();
		}
	}

	void resetBlessingReward(ActivityConfig activity)
	{
		Singleton<ActivityRewards>.Instance.RequestBlessingReward(false);
		m_commonRewardName.text = string.Format(StringTable.GetString165(), Singleton<ActivityRewards>.Instance.blessingState);
		m_commonRewardDesc.text = StringTable.GetString166();
		resetCommonRewards(activity);
		
		m_commonRewardBtn.gameObject.SetActive(true);
		// Any nonzero blessingState enables the button; the label is the same either way.
		if (Singleton<ActivityRewards>.Instance.blessingState == 0)
		{
			m_commonRewardBtn.setButtonDisable(true);
			m_commonRewardBtnLabel.text = StringTable.GetString167();
		}
		else
		{
			m_commonRewardBtn.setButtonDisable(false);
			m_commonRewardBtnLabel.text = StringTable.GetString167();
		}
	}

	void resetEveryDayReplenishReward(ActivityConfig activity)
	{
		m_commonRewardName.text = StringTable.GetString168();
		m_commonRewardDesc.text = StringTable.GetString169();
		resetCommonRewards(activity);
		
		// This tab hides the claim button, and the other reward tabs switch it back on themselves.
		m_commonRewardBtn.gameObject.SetActive(false);
	}
	
	void resetActivationPackage(ActivityConfig activity)
	{
		m_activationPackageInput.text = string.Empty;
		// The activity's Days text serves as the description, and the input is emptied on every
		// selection.
		m_activationPackageDesc.text = activity.Days;
	}

	void resetDayAndWeekActivity(int startIndex, int page)
	{
		int validnum = 0;
		int endindex = startIndex + 50;
		// Counts consecutive rows from startIndex, at most 50, and stops at the first missing id,
		// so a gap leaves everything after it out of the page count.
		for (int i = startIndex; i < endindex; i++)
		{
			if (Singleton<TableLoader>.Instance.HasRow<ActivityConfig>((ushort)i) == false)
			{
				break;
			}
			validnum++;
		}
		
		// Ceiling division into pages of three: 7 rows give 2 + 1 = 3 pages.
		int maxpagenum = validnum / 3 + (validnum % 3 == 0 ? 0 : 1);
		
		m_curDayAndWeekActivityStartIndex = startIndex;
		m_curDayAndWeekActivityPage = page;

		for (int i = 0; i < 3; i++)
		{
			// Item i shows startIndex + page * 3 + i; on page 2 of a block at 101 these are 107,
			// 108 and 109, though only 107 is within a count of 7.
			ushort activityid = (ushort)(startIndex + m_curDayAndWeekActivityPage * 3 + i);
			m_dayAndWeekActivityItems[i].setActivity(activityid);
		}

		m_dayAndWeekActivityPageUp.setButtonDisable(m_curDayAndWeekActivityPage <= 0);
		// With no rows maxpagenum is 0, so both buttons end up disabled.
		m_dayAndWeekActivityPageDown.setButtonDisable(m_curDayAndWeekActivityPage >= maxpagenum - 1);
	}

	public void resetDayAndWeekActivityExternal()
	{
		ushort id = (ushort)m_groupTab.getItemUserData(m_groupTab.getCurSelectIndex());
		// Redraws only while a day and week tab is shown, keeping the stored start id and page.
		if (id >= 51 && id <= 100)
		{
			resetDayAndWeekActivity(m_curDayAndWeekActivityStartIndex, m_curDayAndWeekActivityPage);
		}
	}

	void resetNormal(ActivityConfig activity)
	{
		m_normalDescText.text = activity.Days;
		// Active descriptions are centred, and the others are pinned top-left at (-210, 190).
		if (activity.IsActive == true)
		{
			m_normalDescText.pivot = UIWidget.WidgetPivot.Center;
			m_normalDescText.cachedTransform.localPosition = Vector3.zero;
		}
		else
		{
			m_normalDescText.pivot = UIWidget.WidgetPivot.TopLeft;
			m_normalDescText.cachedTransform.localPosition = new Vector3(-210, 190, 0);
		}
	}
	
	public override void onLocalProtocol(ResultCode code, object[] args)
	{
		// Results are ignored while the window is hidden.
		if (isShow() == false)
		{
			return;
		}

		switch (code)
		{
		// Each result redraws its own tab only if that tab is selected, but the flags of all tabs
		// are always refreshed.
		case ResultCode.NormalActivity_LoginReward:
			{
				if ((ushort)m_groupTab.getItemUserData(m_groupTab.getCurSelectIndex()) == 1)
				{
					resetLoginReward(Singleton<TableLoader>.Instance.GetRow<ActivityConfig>((ushort)m_groupTab.getItemUserData(m_groupTab.getCurSelectIndex())));
				}
				resetTabFlags();
			}
			break;
		case ResultCode.NormalActivity_OnlineDaysReward:
			{
				if ((ushort)m_groupTab.getItemUserData(m_groupTab.getCurSelectIndex()) == 2)
				{
					resetOnlineDaysReward(Singleton<TableLoader>.Instance.GetRow<ActivityConfig>((ushort)m_groupTab.getItemUserData(m_groupTab.getCurSelectIndex())));
				}
				resetTabFlags();
			}
			break;
		case ResultCode.NormalActivity_UpgradeReward:
			{
				if ((ushort)m_groupTab.getItemUserData(m_groupTab.getCurSelectIndex()) == 3)
				{
					resetUpgradeReward(Singleton<TableLoader>.Instance.GetRow<ActivityConfig>((ushort)m_groupTab.getItemUserData(m_groupTab.getCurSelectIndex())));
				}
				resetTabFlags();
			}
			break;
		case ResultCode.NormalActivity_PowerRankReward:
			{
				if ((ushort)m_groupTab.getItemUserData(m_groupTab.getCurSelectIndex()) == 4)
				{
					resetPowerRankReward(Singleton<TableLoader>.Instance.GetRow<ActivityConfig>((ushort)m_groupTab.getItemUserData(m_groupTab.getCurSelectIndex())));
				}
				resetTabFlags();
			}
			break;
		case ResultCode.NormalActivity_PowerReward:
			{
				if ((ushort)m_groupTab.getItemUserData(m_groupTab.getCurSelectIndex()) == 5)
				{
					resetPowerReward(Singleton<TableLoader>.Instance.GetRow<ActivityConfig>((ushort)m_groupTab.getItemUserData(m_groupTab.getCurSelectIndex())));
				}
				resetTabFlags();
			}
			break;
		}
	}
	
	void onClose()
	{
		hide();
	}
	
	void onSelectTab(ushort id)
	{
		// Selection follows the tab group's current index.
		selectTab(m_groupTab.getCurSelectIndex());
	}
	
	void onRecvCommonReward()
	{
		ushort id = (ushort)m_groupTab.getItemUserData(m_groupTab.getCurSelectIndex());
		switch (id)
		{
		// Ids 1 to 5 send their own claim command with a byte of 1; every other id, such as 6 or
		// 7, goes through the join checks instead.
		case 1: MonoSingleton<NetMng>.Instance.m_tcpSession.Send((CommandCode)99, (byte)1); break;
		case 2: MonoSingleton<NetMng>.Instance.m_tcpSession.Send((CommandCode)114, (byte)1); break;
		case 3: MonoSingleton<NetMng>.Instance.m_tcpSession.Send((CommandCode)115, (byte)1); break;
		case 4: MonoSingleton<NetMng>.Instance.m_tcpSession.Send((CommandCode)116, (byte)1); break;
		case 5: MonoSingleton<NetMng>.Instance.m_tcpSession.Send((CommandCode)118, (byte)1); break;
		default:onJoinDayAndWeekActivity(id); break;
		}
	}
	
	void onRecvActivationPackage()
	{
		// Empty input sends nothing and shows no message.
		if (string.IsNullOrEmpty(m_activationPackageInput.text) == false)
		{
			MonoSingleton<NetMng>.Instance.m_tcpSession.Send((CommandCode)106, m_activationPackageInput.text);
		}
	}

	void onDayAndWeekActivityPageUp()
	{
		// There is no bounds check here; the page buttons' disabled state keeps the page in range.
		resetDayAndWeekActivity(m_curDayAndWeekActivityStartIndex, m_curDayAndWeekActivityPage - 1);
	}

	void onDayAndWeekActivityPageDown()
	{
		resetDayAndWeekActivity(m_curDayAndWeekActivityStartIndex, m_curDayAndWeekActivityPage + 1);
	}

	void onJoinDayAndWeekActivity(ushort id)
	{
		ActivityConfig activity = Singleton<TableLoader>.Instance.GetRow<ActivityConfig>(id);
		RoleData role = MonoSingleton<SceneMng>.Instance.m_localPlayer.m_roleInfo;
		
		// Zero bounds mean open: StartHour 0 becomes 1 and EndHour 0 becomes 99, and role.amf.akx
		// must fall within them, inclusive.
		int minLevel = activity.StartHour == 0 ? 1 : activity.StartHour;
		int maxLevel = activity.EndHour == 0 ? 99 : activity.EndHour;
		
		if (role.amf.akx < minLevel || role.amf.akx > maxLevel)
		{
			MonoSingleton<Text2DMng>.Instance.addText2DTip(StringTable.GetString170(), 28f);
			return;
		}

		// The money check runs only when Effect.avk is positive, and a failed check ends the join
		// with nothing more done here.
		if (activity.Effect.avk > 0 && MonoSingleton<UIShare>.Instance.checkMoneyCostEnough(activity.Effect.avj, activity.Effect.avk) == false)
		{
			return;
		}
		
		// Source.a runs only after both checks pass.
		if (activity.Source != null)
		{
			activity.Source.a();
		}
	}

	void onClickItemSlot(ItemSlot slot)
	{
		// Empty slots, whose itemBase is null, open no tooltip.
		if (slot.itemBase != null)
		{
			UIShow.Options.reset();
			UIShow.Options.strContent = Singleton<BagManager>.Instance.BuildDescription(slot.item, slot.itemBase, false, false, false);
			UIShow.Options.attachTarget = slot.quality;
			// Two categories add a second content block from BagManager.
			if (slot.itemBase.Category == Stage.F)
			{
				UIShow.Options.strContent2 = Singleton<BagManager>.Instance.GetEquippedDescription(slot.itemBase.Effect, true);
			}
			else if (slot.itemBase.Category == Stage.e)
			{
				UIShow.Options.strContent2 = Singleton<BagManager>.Instance.GetSlotDescription(slot.item, slot.itemBase, true);
			}
			UIShow.simpleShow();
		}
	}
}
