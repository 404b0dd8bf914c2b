/*
 * Runs a card combining panel that takes five cards from the bag and sends them in one request.
 * onRecvItemFromBag fills the first empty slot, and onPopItemToBag returns a card. Placing a card
 * limits the bag to cards of the same level, and emptying every slot restores the plain card
 * filter. resetOther counts filled slots to set the rate text and enable OK only at five.
 * onNetProtocol passes the reply to recvResult, which refills the slots from returned bag indexes
 * and shows the outcome.
 */
using UnityEngine;
using System;
using Game;
using App.Display;
using App.Codecs;
using App.Net;
using App.PetPlacement;
using StringResources;

// 卡牌合成
[AddComponentMenu("Scripts/GUI/Single/UICardSynthesis")]
public class UICardSynthesis : IBaseUI<UICardSynthesis>
{
	// select tab
	public UIGroupSelectTab m_groupTabs;
	/// <summary>
	/// Indexed 0 to 4 by every loop here, so the array must hold at least five slots.
	/// </summary>
	public ItemSlot[] m_stuffSlot;
	public UILabel m_labelSuccRate;
	public UIButtonMessage m_btnOK;

	/// <summary>
	/// Gives 1.0 only when all five templates are non-null, and 0 otherwise.
	/// </summary>
	public static float getSuccRate(ItemTemplate _card1, ItemTemplate _card2, ItemTemplate _card3, ItemTemplate _card4, ItemTemplate _card5)
	{
		if(_card1 != null && _card2 != null && _card3 != null && _card4 != null && _card5 != null)
		{
			return 1.0f;
		}

		return 0f;
	}

	void Start()
	{
		MonoSingleton<UIManager>.instance.regeditSceneReleaseUI(this.gameObject);
		MonoSingleton<NetMng>.instance.regeditNetEvent(this);
	}

	public override void reset(params object[] _param)
	{
		// Slots are emptied before the bag filter and labels are rebuilt.
		clear();

		Route bag_type = Route.MIN;
		Scope bag_page = Scope.MIN;
		if(UIBag.isSimpleShow())
		{
			bag_type = MonoSingleton<UIBag>.instance.m_curBagType;
			bag_page = MonoSingleton<UIBag>.instance.m_curBagPage;
		}

		FilterGroup locker = new FilterGroup();
		locker.OwnerObject = this.gameObject;
		ItemFilter item_locker = new ItemFilter();
		// Until a card is placed, the bag only accepts items matching PLAYER_CARD.
		item_locker.StateFilter = Frame.PLAYER_CARD;
		locker.Filters.Add(item_locker);
		
		UIBag.simpleShow(bag_type, bag_page, locker, true);

		resetOther();

		// Tab 1 is this panel's tab; the tabs are then laid out as in the socketing panel.
		m_groupTabs.setSelectIndex(1, false);

		m_groupTabs.m_listItem[4].gameObject.SetActive(Singleton<ActivityRewards>.Instance.GetCurrentVipLevel().m_canSelect);

		// 重新排列tab页，隐藏第一页
		m_groupTabs.m_listItem[2].m_cachedTransform.localPosition  = new Vector3(0 * 105, 0, 0);
		m_groupTabs.m_listItem[3].m_cachedTransform.localPosition  = new Vector3(1 * 105, 0, 0);
		m_groupTabs.m_listItem[1].m_cachedTransform.localPosition  = new Vector3(2 * 105, 0, 0);
		m_groupTabs.m_listItem[4].m_cachedTransform.localPosition  = new Vector3(3 * 105, 0, 0);
		m_groupTabs.m_listItem[0].m_cachedTransform.localPosition  = new Vector3(99999, 0, 0);
	}

	private void resetOther()
	{
		int wTmpCount = 0;
		// Counts slots holding a template, e.g. three filled slots give 3.
		for(int i = 0; i < (int)3 + (int)2; ++i)
		{
			if(m_stuffSlot[i].itemBase != null)
			{
				++wTmpCount;
			}
		}

		if(wTmpCount == (int)3 + (int)2)
		{
			float wSuccRate = getSuccRate(m_stuffSlot[0].itemBase, m_stuffSlot[1].itemBase, m_stuffSlot[2].itemBase, m_stuffSlot[3].itemBase, m_stuffSlot[4].itemBase);
			// With five filled slots the rate is 1.0, so the text shows min(100, 100) = 100.
			m_labelSuccRate.text = string.Format(StringTable.GetString259(), Mathf.Min(100.0f, (wSuccRate * 100.0f)));
		}
		else
		{
			m_labelSuccRate.text = StringTable.GetString260();
		}

		// OK is enabled only when all five slots are filled.
		m_btnOK.setButtonDisable(wTmpCount < (int)3 + (int)2);
	}

	public override void clear(params object[] param)
	{
		base.clear(param);

		// 重设selectslot
		for(int i = 0; i < (int)3 + (int)2; ++i)
		{
			m_stuffSlot[i].setData(null, null, StringTable.GetString254(), null, false);
		}
	}

	public override void onNetProtocol(int _protocol, CommandCode _pro, System.Object[] _param)
	{
		if(!isShow()) return;

		if(_pro == CommandCode.IM_CARD_COMPOSE)
		{
			recvResult(_param);
		}
	}

	private void recvResult(System.Object[] _param)
	{
		// Parameters 0 to 4 are bag indexes for each slot and parameter 5 is the success flag.
		Singleton<BagManager>.Instance.RefreshDurability();

		for(int i = 0; i < (int)3 + (int)2; ++i)
		{
			byte wResultIndex = (byte)_param[i];
			ItemInstance wItemRemoved = null;
			// 255, or an index with no bag slot, leaves that slot empty.
			if(wResultIndex != 255)
			{
				wItemRemoved = Singleton<BagManager>.Instance.GetSlot((int)wResultIndex);
			}

			if(wItemRemoved != null)
			{
				// 从背包数据中排除此物品
				wItemRemoved.setAmount(wItemRemoved.getAmount() - 1);
				MonoSingleton<UIBag>.instance.refreshItemSlotGlobalIndex(wItemRemoved.m_globalIndex, false);
				ItemInstance wCard = wItemRemoved.clone();
				wCard.m_amount = (ushort)1;
				wCard.setAmount(1);

				m_stuffSlot[i].setData(wCard, Singleton<TableLoader>.Instance.GetRow<ItemTemplate>(wItemRemoved.m_dataIndex), StringTable.GetString254(), null, false);

				// locker
				MonoSingleton<UIBag>.instance.m_bagLocker.Clear();

				ItemFilter condition_locker = new ItemFilter();
				condition_locker.StateFilter = Frame.PLAYER_CARD;
				condition_locker.MinLevel = m_stuffSlot[i].itemBase.m_level;
				condition_locker.MaxLevel = m_stuffSlot[i].itemBase.m_level;
				MonoSingleton<UIBag>.instance.m_bagLocker.Filters.Add(condition_locker);

				MonoSingleton<UIBag>.instance.refreshAllItemSlot(false);
			}
			else
			{
				m_stuffSlot[i].setData(null, null, StringTable.GetString254(), null, false);
			}
		}

		// The success flag only selects the effect, sound and tip.
		bool wSucceed = (bool)_param[(int)3 + (int)2];
		if(wSucceed)
		{
			// 特效
			MonoSingleton<EffectMng>.instance.generateEffect(StringTable.GetString240(), m_stuffSlot[0].cacheTrans, 3.0f);

			MonoSingleton<AudioMng>.instance.playUISE(MonoSingleton<AudioMng>.instance.m_acDefaultSynthesis);
			// 提示
			MonoSingleton<Text2DMng>.instance.addText2DTip(StringTable.GetString261(), 28.0f);
		}
		else
		{
			// 提示
			MonoSingleton<Text2DMng>.instance.addText2DTip(StringTable.GetString262(), 28.0f);
		}

		resetOther();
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
		// The card goes into the first empty slot, checked from 0 to 4.
		for(int i = 0; i < (int)3 + (int)2; ++i)
		{
			if(m_stuffSlot[i].itemBase == null)
			{
				// 从背包数据中排除此物品
				_item.setAmount(_item.getAmount() - 1);
				MonoSingleton<UIBag>.instance.refreshItemSlotGlobalIndex(_item.m_globalIndex, false);

				ItemInstance wCard = _item.clone();
				wCard.m_amount = (ushort)1;
				wCard.setAmount(1);
				m_stuffSlot[i].setData(wCard, Singleton<TableLoader>.Instance.GetRow<ItemTemplate>(_item.m_dataIndex), StringTable.GetString254(), null, false);
				resetOther();

				// locker
				MonoSingleton<UIBag>.instance.m_bagLocker.Clear();

				// MinLevel and MaxLevel both equal the placed card's level, so a level 4 card lets
				// only level 4 cards be picked.
				ItemFilter condition_locker = new ItemFilter();
				condition_locker.StateFilter = Frame.PLAYER_CARD;
				condition_locker.MinLevel = m_stuffSlot[i].itemBase.m_level;
				condition_locker.MaxLevel = m_stuffSlot[i].itemBase.m_level;
				MonoSingleton<UIBag>.instance.m_bagLocker.Filters.Add(condition_locker);

				MonoSingleton<UIBag>.instance.refreshAllItemSlot(false);

				return;
			}
		}

		// Reached only when all five slots are full.
		MonoSingleton<Text2DMng>.instance.addText2DTip(StringTable.GetString263(), 28.0f);
	}

	/// <summary>
	/// 点击卡牌
	/// </summary>
	private void onClickStuff(ItemSlot _slot)
	{
		if(_slot.item != null)
		{
			UIShow.Options.reset();
			UIShow.Options.strContent = Singleton<BagManager>.Instance.BuildDescription(_slot.item, Singleton<TableLoader>.Instance.GetRow<ItemTemplate>(_slot.item.m_dataIndex), false, false, false);
			UIShow.Options.attachTarget = _slot.quality;

			if(_slot.itemBase.m_bagItemType == Stage.SOUL_PIECE)
			{
				UIShow.Options.strContent2 = Singleton<BagManager>.Instance.GetEquippedDescription(_slot.itemBase.m_itemTypeValue, true);
			}
			else if(_slot.itemBase.m_bagItemType == Stage.NORMAL)
			{
				UIShow.Options.strContent2 = Singleton<BagManager>.Instance.GetSlotDescription(_slot.item, _slot.itemBase, true);
			}

			// Adds an option that passes the slot back to this object.
			UIShow.Options.addOption(StringTable.GetString264(), this.gameObject, StringTable.GetString265(), _slot, true);

			UIShow.simpleShow();
		}
	}

	// MARK: UIShow操作
	/// <summary>
	/// 清除卡牌
	/// </summary>
	private void onPopItemToBag(ItemSlot _slot)
	{
		if(_slot.item != null)
		{
			// 添加物品
			ItemInstance wTmpItem = Singleton<BagManager>.Instance.GetSlot((int)_slot.item.m_globalIndex);
			if(wTmpItem != null)
			{
				// 恢复物品显示
				wTmpItem.setAmount(wTmpItem.getAmount() + 1);
				MonoSingleton<UIBag>.instance.refreshItemSlotGlobalIndex(wTmpItem.m_globalIndex, false);
			}

			_slot.setData(null, null, StringTable.GetString254(), null, false);
			resetOther();

			// While any slot is still filled, the same-level filter stays.
			for(int i = 0; i < (int)3 + (int)2; ++i)
			{
				if(m_stuffSlot[i].itemBase != null)
				{
					return;
				}
			}

			// locker
			MonoSingleton<UIBag>.instance.m_bagLocker.Clear();
			ItemFilter item_locker = new ItemFilter();
			item_locker.StateFilter = Frame.PLAYER_CARD;
			MonoSingleton<UIBag>.instance.m_bagLocker.Filters.Add(item_locker);
			MonoSingleton<UIBag>.instance.refreshAllItemSlot(false);
		}
	}

	private void onOK()
	{
		// Nothing is sent if the cost check fails.
		if(!Singleton<BagManager>.Instance.HasEnoughCost(default(Route), 0, true))
		{
			return;
		}

		// Reads all five slots' items, relying on OK being enabled only when all five are filled.
		MonoSingleton<NetMng>.instance.m_tcpSession.Send(CommandCode.IM_CARD_COMPOSE, m_stuffSlot[0].item.m_globalIndex, m_stuffSlot[1].item.m_globalIndex, m_stuffSlot[2].item.m_globalIndex, m_stuffSlot[3].item.m_globalIndex, m_stuffSlot[4].item.m_globalIndex);
		// The button stays disabled until the reply's resetOther recounts the slots.
		m_btnOK.setButtonDisable(true);
	}

	// MARK: UIGroupSelectTab

	// tab切换
	private void onSelectTab(int _index)
	{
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
}
