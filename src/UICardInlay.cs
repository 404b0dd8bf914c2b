/*
 * Runs a socketing panel where a card from the bag gets gems placed into up to three sockets. Bag
 * clicks go through putItem, which puts the item into the card slot or the selected socket, lowers
 * its bag count by one, then calls resetOther and resetBagLocker to refresh flags, the OK button
 * and the bag filter. The selection effect's current owner marks the chosen socket, and
 * getSelectGemSlot and getSelectGemSlotColor read it. onOK sends the request and leaves the button
 * disabled until onNetProtocol hands the reply to recvResult, which reloads the card from the bag.
 */
using UnityEngine;
using System;
using Game;
using App.Display;
using App.Net;
using App.PetPlacement;
using StringResources;

// 宝石镶嵌
[AddComponentMenu("Scripts/GUI/Single/UICardMosaic")]
public class UICardInlay : IBaseUI<UICardInlay>
{
	/// <summary>
	/// Holds a one-count copy of the chosen card; its item is the per-instance socket state and its
	/// itemBase is the template with each socket's type.
	/// </summary>
	public ItemSlot m_cardSlot;
	/// <summary>
	/// The three gem sockets map to the card's m_gemType1, m_gemType2 and m_gemType3 fields and to
	/// socket indexes 0, 1 and 2 in the request.
	/// </summary>
	public ItemSlot m_gemSlot_1;
	public ItemSlot m_gemSlot_2;
	public ItemSlot m_gemSlot_3;
	/// <summary>
	/// Flag sprites beside the sockets, set in resetOther from the socket type and from whether the
	/// card already has that socket filled.
	/// </summary>
	public UISprite m_flag_1;
	public UISprite m_flag_2;
	public UISprite m_flag_3;
	public UIButtonMessage m_btnOK;

	// select tab
	public UIGroupSelectTab m_groupTabs;

	/// <summary>
	/// Its m_curOwner is the icon of the selected socket, or null when none is selected, and it is
	/// the only record of which socket is selected.
	/// </summary>
	private SelectedEffect m_selectedEffect;


	protected override void Awake()
	{
		// The base setup runs before the selection effect is created.
		base.Awake();

		m_selectedEffect = SelectedEffect.createParticle(null, StringTable.GetString183());
	}

	void Start()
	{
		// Registers the panel to be released with the scene and to receive network events, which
		// onNetProtocol filters.
		MonoSingleton<UIManager>.instance.regeditSceneReleaseUI(this.gameObject);
		MonoSingleton<NetMng>.instance.regeditNetEvent(this);
	}

	public override void reset(params object[] _param)
	{
		// When the bag is already open its current type and page are kept; otherwise the MIN
		// values are passed.
		Route bag_type = Route.MIN;
		Scope bag_page = Scope.MIN;
		if(UIBag.isSimpleShow())
		{
			bag_type = MonoSingleton<UIBag>.instance.m_curBagType;
			bag_page = MonoSingleton<UIBag>.instance.m_curBagPage;
		}

		// The initial bag filter, owned by this panel, only uses a NORMAL category filter;
		// resetBagLocker later replaces it with socket-specific rules.
		FilterGroup locker = new FilterGroup();
		locker.OwnerObject = this.gameObject;
		ItemFilter item_locker = new ItemFilter();
		item_locker.CategoryFilter = Stage.NORMAL;
		locker.Filters.Add(item_locker);

		UIBag.simpleShow(bag_type, bag_page, locker, true);

		// 重设selectslot
		m_cardSlot.setData(null, null, StringTable.GetString230(), null, false);

		// 重设
		resetOther();

		// Tab 3 is this panel's own tab in onSelectTab.
		m_groupTabs.setSelectIndex(3, false);

		// Tab 4 is visible only when the current VIP level's m_canSelect is true.
		m_groupTabs.m_listItem[4].gameObject.SetActive(Singleton<ActivityRewards>.Instance.GetCurrentVipLevel().m_canSelect);

		// 重新排列tab页，隐藏第一页
		m_groupTabs.m_listItem[2].m_cachedTransform.localPosition  = new Vector3(0 * 105, 0, 0);
		// Tabs 2, 3, 1 and 4 are laid out left to right at x 0, 105, 210 and 315, and tab 0 is
		// moved to x 99999, outside the row.
		m_groupTabs.m_listItem[3].m_cachedTransform.localPosition  = new Vector3(1 * 105, 0, 0);
		m_groupTabs.m_listItem[1].m_cachedTransform.localPosition  = new Vector3(2 * 105, 0, 0);
		m_groupTabs.m_listItem[4].m_cachedTransform.localPosition  = new Vector3(3 * 105, 0, 0);
		m_groupTabs.m_listItem[0].m_cachedTransform.localPosition  = new Vector3(99999, 0, 0);
	}

	// 重设其它
	private void resetOther()
	{
		// 没有放入卡牌
		if(m_cardSlot.item == null)
		{
			// With no card, all three flags and sockets get the empty sprites, the button is
			// disabled and the selection is cleared.
			m_flag_1.spriteName = StringTable.GetString244();
			m_flag_2.spriteName = StringTable.GetString244();
			m_flag_3.spriteName = StringTable.GetString244();
			m_gemSlot_1.setData(null, null, StringTable.GetString245(), null, true);
			m_gemSlot_2.setData(null, null, StringTable.GetString245(), null, true);
			m_gemSlot_3.setData(null, null, StringTable.GetString245(), null, true);
			m_btnOK.setButtonDisable(true);
			m_selectedEffect.reset(null, SelectedEffect.TYPE.eNormal);
		}
		else
		{
			// A zero in the card instance's socket field picks getGemFlag1, any other value picks
			// getGemFlag2; both are keyed by the template's socket type.
			m_flag_1.spriteName = (m_cardSlot.item.m_gemType1 == 0 ? getGemFlag1(m_cardSlot.itemBase.m_gemType1) : getGemFlag2(m_cardSlot.itemBase.m_gemType1));
			m_flag_2.spriteName = (m_cardSlot.item.m_gemType2 == 0 ? getGemFlag1(m_cardSlot.itemBase.m_gemType2) : getGemFlag2(m_cardSlot.itemBase.m_gemType2));
			m_flag_3.spriteName = (m_cardSlot.item.m_gemType3 == 0 ? getGemFlag1(m_cardSlot.itemBase.m_gemType3) : getGemFlag2(m_cardSlot.itemBase.m_gemType3));

			// OK is enabled only while at least one socket holds a gem.
			m_btnOK.setButtonDisable(!(m_gemSlot_1.item != null || m_gemSlot_2.item != null || m_gemSlot_3.item != null));
		}
	}

	/// <summary>
	/// Rebuilds the bag filter: the NORMAL category filter always, and once a card is placed, an
	/// extra check against the selected socket's type.
	/// </summary>
	private void resetBagLocker()
	{
		MonoSingleton<UIBag>.instance.m_bagLocker.Clear();

		ItemFilter item_locker = new ItemFilter();
		item_locker.CategoryFilter = Stage.NORMAL;
		MonoSingleton<UIBag>.instance.m_bagLocker.Filters.Add(item_locker);

		if(m_cardSlot.itemBase != null)
		{
			ItemFilter condition_locker = new ItemFilter();
			condition_locker.ExtraCheck = new ItemFilter.MatchCallback(ItemFilter.MatchesWithCheck);
			// This is 0 when no socket is selected.
			condition_locker.ExtraCheckArg = getSelectGemSlotColor();
			MonoSingleton<UIBag>.instance.m_bagLocker.Filters.Add(condition_locker);
		}

		// The bag slots are redrawn so the new filter takes effect.
		MonoSingleton<UIBag>.instance.refreshAllItemSlot(true);
	}

	/// <summary>
	/// Maps socket types 1 to 3 to a sprite name; any other type, including 0, gets the same sprite
	/// used for an empty card.
	/// </summary>
	private string getGemFlag1(byte _val)
	{
		switch(_val)
		{
			case 1: return StringTable.GetString246();
			case 2: return StringTable.GetString247();
			case 3: return StringTable.GetString248();
			default: return StringTable.GetString244();
		}
	}

	/// <summary>
	/// Same mapping as getGemFlag1 but with a second set of sprites, used for sockets the card
	/// instance reports as filled.
	/// </summary>
	private string getGemFlag2(byte _val)
	{
		switch(_val)
		{
			case 1: return StringTable.GetString249();
			case 2: return StringTable.GetString250();
			case 3: return StringTable.GetString251();
			default: return StringTable.GetString244();
		}
	}

	/// <summary>
	/// Finds the socket whose icon is the selection effect's owner, checking sockets 1, 2 and 3 in
	/// order; returns null when none matches.
	/// </summary>
	private ItemSlot getSelectGemSlot()
	{
		if(m_gemSlot_1.icon.Equals(m_selectedEffect.m_curOwner))
		{
			return m_gemSlot_1;
		}
		else if(m_gemSlot_2.icon.Equals(m_selectedEffect.m_curOwner))
		{
			return m_gemSlot_2;
		}
		else if(m_gemSlot_3.icon.Equals(m_selectedEffect.m_curOwner))
		{
			return m_gemSlot_3;
		}

		return null;
	}

	/// <summary>
	/// Returns the card template's type for the selected socket, or 0 when no socket is selected;
	/// m_cardSlot.itemBase must be non-null when a socket matches.
	/// </summary>
	private byte getSelectGemSlotColor()
	{
		if(m_gemSlot_1.icon.Equals(m_selectedEffect.m_curOwner))
		{
			return m_cardSlot.itemBase.m_gemType1;
		}
		else if(m_gemSlot_2.icon.Equals(m_selectedEffect.m_curOwner))
		{
			return m_cardSlot.itemBase.m_gemType2;
		}
		else if(m_gemSlot_3.icon.Equals(m_selectedEffect.m_curOwner))
		{
			return m_cardSlot.itemBase.m_gemType3;
		}

		return 0;
	}

	/// <summary>
	/// Gives the card template's m_cardStage, or Weight.MIN when no card is placed.
	/// </summary>
	private Weight getCurCardStage()
	{
		if(m_cardSlot.itemBase != null)
		{
			return m_cardSlot.itemBase.m_cardStage;
		}

		return Weight.MIN;
	}

	public override void onNetProtocol(int _protocol, CommandCode _pro, System.Object[] _param)
	{
		// Replies are ignored while the panel is hidden.
		if(!isShow()) return;

		CommandCode wTmpProtocol = _pro;
		if(wTmpProtocol == CommandCode.ITEM_GEM_INLAY)
		{
			recvResult(_param);
		}
	}

	/// <summary>
	/// The first parameter is a bag slot index; 255 takes the second branch, any other value
	/// reloads the card from that slot, e.g. 7 passes GetSlot(7) to putItem.
	/// </summary>
	private void recvResult(System.Object[] _param)
	{
		byte wResultIndex = (byte)_param[0];
		if(wResultIndex != 255)
		{
			// Going through putItem lowers that bag entry by one again, refills the card slot,
			// clears the sockets and reselects the first open socket.
			putItem(Singleton<BagManager>.Instance.GetSlot((int)wResultIndex));
			MonoSingleton<EffectMng>.instance.generateEffect(StringTable.GetString240(), m_cardSlot.cacheTrans, 3.0f);
			MonoSingleton<AudioMng>.instance.playUISE(MonoSingleton<AudioMng>.instance.m_acDefaultSynthesis);
			MonoSingleton<Text2DMng>.instance.addText2DTip(StringTable.GetString252(), 28.0f);
		}
		else
		{
			// 提示
			MonoSingleton<Text2DMng>.instance.addText2DTip(StringTable.GetString253(), 28.0f);
			// Only resetOther runs here, so the placed card and gems stay as they were.
			resetOther();
		}
	}

	private void onClose()
	{
		this.hide();
	}

	/// <summary>
	/// 点击背包内中的道具
	/// </summary>
	private void onRecvItemFromBag(ItemInstance _item)
	{
		putItem(_item);
	}

	/// <summary>
	/// Sorts an item into the card slot (template type NORMAL) or into the selected socket (any
	/// other type); a null item resets the whole panel.
	/// </summary>
	private void putItem(ItemInstance _item)
	{
		if(_item == null)
		{
			reset();
			return;
		}

		ItemTemplate wUWItem = Singleton<TableLoader>.Instance.GetRow<ItemTemplate>(_item.m_dataIndex);
		if(wUWItem.m_bagItemType == Stage.NORMAL)
		{
			// 显示卡牌
			{
				// A card already in the slot has its bag slot refreshed with true before being
				// replaced.
				if(m_cardSlot.item != null)
				{
					MonoSingleton<UIBag>.instance.refreshItemSlotGlobalIndex(m_cardSlot.item.m_globalIndex, true);
				}

				// 从背包数据中排除此物品
				_item.setAmount(_item.getAmount() - 1);
				// The bag count drops by one while the slot shows a clone set to 1, e.g. a stack
				// of 3 shows 2 in the bag.
				MonoSingleton<UIBag>.instance.refreshItemSlotGlobalIndex(_item.m_globalIndex, false);

				ItemInstance wCard = _item.clone();
				wCard.m_amount = (ushort)1;
				wCard.setAmount(1);
				m_cardSlot.setData(wCard, wUWItem, StringTable.GetString230(), null, false);
			}

			// 显示宝石
			if(m_gemSlot_1.item != null)
			{
				// Gems placed for the old card are released and all sockets emptied, since their
				// fit depends on the card.
				MonoSingleton<UIBag>.instance.refreshItemSlotGlobalIndex(m_gemSlot_1.item.m_globalIndex, true);
			}
			if(m_gemSlot_2.item != null)
			{
				MonoSingleton<UIBag>.instance.refreshItemSlotGlobalIndex(m_gemSlot_2.item.m_globalIndex, true);
			}
			if(m_gemSlot_3.item != null)
			{
				MonoSingleton<UIBag>.instance.refreshItemSlotGlobalIndex(m_gemSlot_3.item.m_globalIndex, true);
			}
			// Sockets the template lacks (type 0) get the same sprite as an empty card; the others
			// get the open-socket sprite.
			m_gemSlot_1.setData(null, null, (wUWItem.m_gemType1 == (byte)0) ? StringTable.GetString245() : StringTable.GetString254(), null, true);
			m_gemSlot_2.setData(null, null, (wUWItem.m_gemType2 == (byte)0) ? StringTable.GetString245() : StringTable.GetString254(), null, true);
			m_gemSlot_3.setData(null, null, (wUWItem.m_gemType3 == (byte)0) ? StringTable.GetString245() : StringTable.GetString254(), null, true);

			// 选中第一个未镶嵌的宝石孔
			if(wUWItem.m_gemType1 != (byte)0 && m_cardSlot.item.m_gemType1 == (byte)0)
			{
				// The first socket the template has and the instance has not yet filled is
				// selected.
				m_selectedEffect.reset(m_gemSlot_1.icon, SelectedEffect.TYPE.eNormal);
			}
			else if(wUWItem.m_gemType2 != (byte)0 && m_cardSlot.item.m_gemType2 == (byte)0)
			{
				m_selectedEffect.reset(m_gemSlot_2.icon, SelectedEffect.TYPE.eNormal);
			}
			else if(wUWItem.m_gemType3 != (byte)0 && m_cardSlot.item.m_gemType3 == (byte)0)
			{
				m_selectedEffect.reset(m_gemSlot_3.icon, SelectedEffect.TYPE.eNormal);
			}
			else
			{
				// When every existing socket is filled, socket 1 is selected if the template has
				// it, otherwise nothing is.
				m_selectedEffect.reset((wUWItem.m_gemType1 == (byte)0) ? null : m_gemSlot_1.icon, SelectedEffect.TYPE.eNormal);
			}
		}
		else
		{
			// 没有放入卡牌，无法镶嵌
			if(m_cardSlot.item == null)
			{
				MonoSingleton<Text2DMng>.instance.addText2DTip(StringTable.GetString255(), 28.0f);
				return;
			}

			ItemTemplate wTableItem = Singleton<TableLoader>.Instance.GetRow<ItemTemplate>(_item.m_dataIndex);
			// The first item function's value is used as the row index into the gem table.
			ushort wGemValue = (ushort)(wTableItem.m_itemFunction[0].m_value);
			GemData wGem = Singleton<TableLoader>.Instance.GetRow<GemData>(wGemValue);

			// 计算是哪个类
			ItemSlot wCurSelectSlot = getSelectGemSlot();
			// A gem goes only into the selected socket, and only when the card template's type for
			// that socket equals the gem's type.
			if(m_gemSlot_1.Equals(wCurSelectSlot) && m_cardSlot.itemBase.m_gemType1 == wGem.m_gemType)
			{
				// A gem already in that socket is released with true before the new one replaces
				// it.
				if(m_gemSlot_1.item != null)
				{
					MonoSingleton<UIBag>.instance.refreshItemSlotGlobalIndex(m_gemSlot_1.item.m_globalIndex, true);
				}

				// 从背包数据中排除此物品
				_item.setAmount(_item.getAmount() - 1);
				MonoSingleton<UIBag>.instance.refreshItemSlotGlobalIndex(_item.m_globalIndex, false);

				ItemInstance wGemItem = _item.clone();
				wGemItem.m_amount = (ushort)1;
				wGemItem.setAmount(1);
				m_gemSlot_1.setData(wGemItem, wTableItem, (m_cardSlot.itemBase.m_gemType1 == (byte)0) ? StringTable.GetString245() : StringTable.GetString254(), null, true);
			}
			else if(m_gemSlot_2.Equals(wCurSelectSlot) && m_cardSlot.itemBase.m_gemType2 == wGem.m_gemType)
			{
				if(m_gemSlot_2.item != null)
				{
					MonoSingleton<UIBag>.instance.refreshItemSlotGlobalIndex(m_gemSlot_2.item.m_globalIndex, true);
				}

				// 从背包数据中排除此物品
				_item.setAmount(_item.getAmount() - 1);
				MonoSingleton<UIBag>.instance.refreshItemSlotGlobalIndex(_item.m_globalIndex, false);

				ItemInstance wGemItem = _item.clone();
				wGemItem.m_amount = (ushort)1;
				wGemItem.setAmount(1);
				m_gemSlot_2.setData(wGemItem, wTableItem, (m_cardSlot.itemBase.m_gemType2 == (byte)0) ? StringTable.GetString245() : StringTable.GetString254(), null, true);
			}
			else if(m_gemSlot_3.Equals(wCurSelectSlot) && m_cardSlot.itemBase.m_gemType3 == wGem.m_gemType)
			{
				if(m_gemSlot_3.item != null)
				{
					MonoSingleton<UIBag>.instance.refreshItemSlotGlobalIndex(m_gemSlot_3.item.m_globalIndex, true);
				}

				// 从背包数据中排除此物品
				_item.setAmount(_item.getAmount() - 1);
				MonoSingleton<UIBag>.instance.refreshItemSlotGlobalIndex(_item.m_globalIndex, false);

				ItemInstance wGemItem = _item.clone();
				wGemItem.m_amount = (ushort)1;
				wGemItem.setAmount(1);
				m_gemSlot_3.setData(wGemItem, wTableItem, (m_cardSlot.itemBase.m_gemType3 == (byte)0) ? StringTable.GetString245() : StringTable.GetString254(), null, true);
			}
			else
			{
				// 镶嵌品与装备颜色不匹配
				MonoSingleton<Text2DMng>.instance.addText2DTip(StringTable.GetString256(), 28.0f);

				return;
			}
		}

		// Both card and gem placements end by refreshing flags, the button and the bag filter.
		resetOther();

		// locker
		resetBagLocker();
	}

	/// <summary>
	/// 确定镶嵌，没有结果，要等数据驱动
	/// </summary>
	private void onOK()
	{
		ItemSlot wCurSelectSlot = getSelectGemSlot();
		if(wCurSelectSlot == null)
		{
			return;
		}
		// Nothing is sent unless both a card and a gem are in place.
		if(m_cardSlot.item == null || wCurSelectSlot.item == null)
		{
			return;
		}

		// When the card instance already has the selected socket filled, a confirmation box is
		// shown instead of sending.
		if((m_gemSlot_1.Equals(wCurSelectSlot) && m_cardSlot.item.m_gemType1 != (byte)0)
			|| (m_gemSlot_2.Equals(wCurSelectSlot) && m_cardSlot.item.m_gemType2 != (byte)0)
			|| (m_gemSlot_3.Equals(wCurSelectSlot) && m_cardSlot.item.m_gemType3 != (byte)0))
		{
			UIMsgbox.instance.reset();
			UIMsgbox.instance.style = UIMsgbox.MsgboxStyle.OK_CANCEL_BTN;
			UIMsgbox.instance.strContent = StringTable.GetString257();
			UIMsgbox.instance.callbackObj = this.gameObject;
			UIMsgbox.instance.callbackFun = StringTable.GetString258();
			UIMsgbox.instance.owner = this.gameObject;
			UIMsgbox.instance.contentLineWidth = 0;

			UIMsgbox.simpleShow();

			return;
		}

		// Selected sockets 1, 2 and 3 give indexes 0, 1 and 2; e.g. socket 2 sends 1.
		byte wIndex = (byte)((m_gemSlot_1.Equals(wCurSelectSlot)) ? 0 : (m_gemSlot_2.Equals(wCurSelectSlot) ? 1 : 2));
		MonoSingleton<NetMng>.instance.m_tcpSession.Send(CommandCode.ITEM_GEM_INLAY, m_cardSlot.item.m_globalIndex, (byte)3, wCurSelectSlot.item.m_globalIndex, wIndex);
		
		// The button stays disabled until a reply reaches recvResult, whose success path reloads
		// the card and calls resetOther.
		m_btnOK.setButtonDisable(true);
	}

	/// <summary>
	/// Repeats onOK's checks and send when the box result has bOK set; any other result leaves the
	/// panel unchanged.
	/// </summary>
	private void callbackOnOK(UIMsgbox.MsgboxResult _data)
	{
		if(_data.bOK)
		{
			ItemSlot wCurSelectSlot = getSelectGemSlot();
			if(wCurSelectSlot == null)
			{
				return;
			}
			if(m_cardSlot.item == null || wCurSelectSlot.item == null)
			{
				return;
			}

			byte wIndex = (byte)((m_gemSlot_1.Equals(wCurSelectSlot)) ? 0 : (m_gemSlot_2.Equals(wCurSelectSlot) ? 1 : 2));
			MonoSingleton<NetMng>.instance.m_tcpSession.Send(CommandCode.ITEM_GEM_INLAY, m_cardSlot.item.m_globalIndex, (byte)3, wCurSelectSlot.item.m_globalIndex, wIndex);
			
			m_btnOK.setButtonDisable(true);
		}
	}

	/// <summary>
	/// 点击镶嵌孔
	/// </summary>
	private void onClickStuff(ItemSlot _slot)
	{
		// Any slot holding a template shows a tooltip; soul pieces and cards add a second
		// description.
		if(_slot.itemBase != null)
		{
			UIShow.Options.reset();
			UIShow.Options.strContent = Singleton<BagManager>.Instance.BuildDescription(_slot.item, _slot.itemBase, false, false, false);
			UIShow.Options.attachTarget = _slot.quality;

			if(_slot.itemBase.m_bagItemType == Stage.SOUL_PIECE)
			{
				UIShow.Options.strContent2 = Singleton<BagManager>.Instance.GetEquippedDescription(_slot.itemBase.m_itemTypeValue, true);
			}
			else if(_slot.itemBase.m_bagItemType == Stage.NORMAL)
			{
				UIShow.Options.strContent2 = Singleton<BagManager>.Instance.GetSlotDescription(_slot.item, _slot.itemBase, true);
			}

			UIShow.simpleShow();
		}

		// Only a slot whose sprite differs from the one used for absent sockets can become
		// selected.
		if(!_slot.icon.spriteName.Equals(StringTable.GetString245()))
		{
			if(_slot.Equals(m_gemSlot_1) || _slot.Equals(m_gemSlot_2) || _slot.Equals(m_gemSlot_3))
			{
				// 旧的去掉全局蒙板，且选中隐藏
				if(!_slot.icon.Equals(m_selectedEffect.m_curOwner))
				{
					// Choosing a different socket releases every placed gem and empties all three
					// sockets, not just the new one.
					m_selectedEffect.reset(_slot.icon, SelectedEffect.TYPE.eNormal);

					// 蒙板
					if(m_gemSlot_1.item != null)
					{
						MonoSingleton<UIBag>.instance.refreshItemSlotGlobalIndex(m_gemSlot_1.item.m_globalIndex, true);
					}
					if(m_gemSlot_2.item != null)
					{
						MonoSingleton<UIBag>.instance.refreshItemSlotGlobalIndex(m_gemSlot_2.item.m_globalIndex, true);
					}
					if(m_gemSlot_3.item != null)
					{
						MonoSingleton<UIBag>.instance.refreshItemSlotGlobalIndex(m_gemSlot_3.item.m_globalIndex, true);
					}

					m_gemSlot_1.setData(null, null, (m_cardSlot.itemBase.m_gemType1 == (byte)0) ? StringTable.GetString245() : StringTable.GetString254(), null, true);
					m_gemSlot_2.setData(null, null, (m_cardSlot.itemBase.m_gemType2 == (byte)0) ? StringTable.GetString245() : StringTable.GetString254(), null, true);
					m_gemSlot_3.setData(null, null, (m_cardSlot.itemBase.m_gemType3 == (byte)0) ? StringTable.GetString245() : StringTable.GetString254(), null, true);
				}
			}
		}

		// locker
		resetBagLocker();
	}

	#region UIGroupSelectTab

	// tab切换
	private void onSelectTab(int _index)
	{
		// Indexes 0 to 4 open the matching panels, and other values do nothing.
		switch(_index)
		{
			case 0:
				UICardUpgrade.simpleShow();
				break;
			case 1:
				UICardSynthesis.simpleShow();
				break;
			case 2:
				UICardForge.simpleShow();
				break;
			case 3:
				UICardInlay.simpleShow();
				break;
			case 4:
				UIModifyPrefix.simpleShow();
				break;
			default:
				break;
		}
	}

	#endregion // UIGroupSelectTab
}
