/*
 * Shows one VIP level's page: the player's progress toward the next level, the selected level's
 * title, description and up to five prize items, and a claim button. reset does all the drawing
 * and is called again for paging (with the level plus or minus one) and when a local top-up or
 * reward-flag result arrives. The shown level is always clamped to the valid range before use.
 * Claiming only sends a request; the later local result message triggers the redraw.
 */
using UnityEngine;
using System.Collections.Generic;
using Game;
using App.Codecs;
using App.Net;
using App.PetPlacement;
using StringResources;

[AddComponentMenu("Scripts/GUI/Single/UIVIP")]
public class UIVIP: IBaseUI<UIVIP>
{
	// VIP标题
	public UILabel m_vipFlag;
	// VIP描述
	public UILabel m_vipDesc;
	// VIP当前物品奖励
	public ItemSlot[] m_prizeSlots;
	// VIP奖励按钮
	public UIButtonMessage m_prizeBtn;
	// VIP等级进度条
	public UISlider m_replenishProcess;
	// VIP进度百分比 
	public UILabel m_replenishProcessLabel;
	// VIP充多少领取物品
	public UILabel m_replenishProcessLabel2;
	// VIP左翻页按钮
	public UIButtonMessage m_lastPage;
	// VIP右翻页按钮
	public UIButtonMessage m_nextPage;
	// 当前显示第几个VIP
	private int m_curVipLevel = 1;
	
	/// <summary>
	/// The local-event registration is what delivers results to onLocalProtocol.
	/// </summary>
	void Start()
	{
		// 注册场景销毁时释放资源
		MonoSingleton<UIManager>.Instance.regeditSceneReleaseUI(this.gameObject);
		// 注册本地消息协议
		MonoSingleton<UIManager>.Instance.regeditLocalEvent(this);
	}

	// 重置 
	public override void reset(params object[] argList)
	{
        // 获取本人的VIP信息
        StateRecord curVipInfo = Singleton<ActivityRewards>.Instance.GetCurrentVipLevel();
        // 获取下一个VIP信息
        StateRecord nextVipInfo = Singleton<ActivityRewards>.Instance.GetNextVipLevel();
		// 设置初始值为本人VIP等级
		m_curVipLevel = curVipInfo.Kind;
		// 如果显示某个VIP等级
		if (argList != null && argList.Length > 0) 
		{
			// An explicit level (boxed int) overrides the player's own level; paging and refreshes
			// pass one.
			m_curVipLevel = (int) argList[0];
		}
		
		// 显示充值
		int minLevel = 1;
		// The range starts at 1, so entry 0 of vipLevels is never shown; for example, 6 entries
		// allow levels 1 to 5.
		int maxLevel = Singleton<ActivityRewards>.Instance.vipLevels.Count - 1;
        // 限制vip翻页范围
        m_curVipLevel = Mathf.Clamp(m_curVipLevel, minLevel, maxLevel);
        // 如果要领到更高的VIP
        if (nextVipInfo != null)
        {
            // The remaining amount is the next level's Stamp minus the current vipPoints.
            m_replenishProcessLabel2.text = string.Format(StringTable.GetString667(), curVipInfo.Kind,
                nextVipInfo.Stamp - Singleton<ActivityRewards>.Instance.vipPoints, nextVipInfo.Kind);
            // The slider is the ratio of vipPoints to the next level's Stamp, and the label caps
            // the shown points at that Stamp.
            m_replenishProcess.sliderValue = GameTime.Ratio((float)Singleton<ActivityRewards>.Instance.vipPoints, (float)nextVipInfo.Stamp);
            m_replenishProcessLabel.text = string.Format(StringTable.GetString191(), Mathf.Min((float)nextVipInfo.Stamp, (float)Singleton<ActivityRewards>.Instance.vipPoints), nextVipInfo.Stamp);
		}
        // 如果已经最高VIP
        else
        {
            // With no next level, the bar is full and fixed texts replace the numbers.
            m_replenishProcessLabel2.text = string.Format(StringTable.GetString668(), curVipInfo.Kind);
            m_replenishProcess.sliderValue = 1;
            m_replenishProcessLabel.text = StringTable.GetString669();
		}

        // 设置VIP描述
        StateRecord vipInfo = Singleton<ActivityRewards>.Instance.vipLevels[m_curVipLevel];
		// The title text is looked up from ernieLabels using the level entry's Kind as the index.
		m_vipFlag.text = string.Format(StringTable.GetString670(), Singleton<ActivityRewards>.Instance.ernieLabels[(int)vipInfo.Kind]);
		m_vipDesc.text = vipInfo.Tag;
        // 设置奖品
        ItemTemplate itemBase = Singleton<TableLoader>.Instance.GetRow<ItemTemplate>(vipInfo.Code);
		// The prize list comes from the item template named by the level's Code, using its
		// kVipPrize entries.
		List<ItemEffectEntry> oneCsvPairList = itemBase.GetEntries(Frame.kVipPrize);
		int pairCount = oneCsvPairList.Count;
		// Exactly five slots are drawn, so m_prizeSlots needs at least five entries; prize entries
		// beyond the fifth are not shown.
		for (int tmpSeq = 0; tmpSeq < 5; tmpSeq++) 
		{
			if (tmpSeq < pairCount) 
			{
				// 构造虚拟的物品
				ItemInstance oneItem = new ItemInstance();
				ItemTemplate itembase = Singleton<TableLoader>.Instance.GetRow<ItemTemplate>((ushort)oneCsvPairList[tmpSeq].ItemId);
				oneItem.TemplateId = (ushort)oneCsvPairList[tmpSeq].ItemId;
				oneItem.Amount = oneCsvPairList[tmpSeq].Amount;
				oneItem.ApplyAmount((int) oneItem.Amount);
				// 设置物品格的物品
				m_prizeSlots[tmpSeq].setData(oneItem, itembase, StringTable.GetString153(), null, false);
			}
			else
			{
				// 清空其他空闲的格子
				m_prizeSlots[tmpSeq].setData(null, null, StringTable.GetString153(), null, false);
			}
		}
		
		// 设置翻页按钮是否可用
		m_lastPage.setButtonDisable(m_curVipLevel == minLevel);
		m_nextPage.setButtonDisable(m_curVipLevel == maxLevel);
		
		// 如果没有达到领取的VIP等级
        if (Singleton<ActivityRewards>.Instance.vipPoints < vipInfo.Stamp)
        {
            // The button stays disabled until vipPoints reach the shown level's Stamp, then is
            // enabled while that level's reward flag is unset; after claiming, it shows a
            // different label and stays disabled.
            m_prizeBtn.setButtonDisable(true);
            m_prizeBtn.gameObject.GetComponentInChildren<UILabel>().text = StringTable.GetString671();
        }
        // 如果可以领取待领取的VIP礼物
        else if (!Singleton<ActivityRewards>.Instance.IsVipRewardFlagSet(m_curVipLevel))
        {
			m_prizeBtn.setButtonDisable(false);
			m_prizeBtn.gameObject.GetComponentInChildren<UILabel>().text = StringTable.GetString671();
        }
        // 如果已经领取过
        else
        {
			m_prizeBtn.setButtonDisable(true);
			m_prizeBtn.gameObject.GetComponentInChildren<UILabel>().text = StringTable.GetString672();
		}
	}
	
	// 收到本地消息
	public override void onLocalProtocol(ResultCode MainType, object[] arglist)
	{
		// 如果界面没显示
		if (!isShow()) 
		{
			return;
		}
		
		// Both results simply redraw the page at the level currently shown.
		switch(MainType)
		{
		case ResultCode.NormalActivity_TotalReplenish:			// 充点券成功
			case ResultCode.NormalActivity_vipRewardRecvFlags:		// 领取VIP奖品成功
			{
				// 重置VIP奖品
				this.reset(m_curVipLevel);
			}
			break;
		}
	}
	
	// 点击了关闭按钮
	void onClose()
	{
		hide();
	}

	// 充值或进入vip
	void onGotoReplenish()
	{
        // 打开商城界面，商城按钮类型赋值
        IBaseUI<UIStore>.simpleShow(Stride.Recharge);
	}
	
	// 翻页更换VIP
	void onClickLast()
	{
		// 重置VIP礼包
		this.reset(m_curVipLevel - 1);
	}
	
	// 翻页更换VIP
	void onClickNext()
	{
		// 重置VIP礼包
		this.reset(m_curVipLevel + 1);
	}
	
	// 领取礼物
	void onRecvPrize()
	{
		// 如果背包里没有空格
		if (Singleton<BagManager>.Instance.CountEmptySlots(Route.kBag) == 0) 
		{
			// Claiming needs at least one empty bag slot; otherwise a tip is shown and no request
			// is sent.
			MonoSingleton<Text2DMng>.Instance.addText2DTip(StringTable.GetString673(), 28);
			return;
		}
		
		// The level is sent as a byte; the page refreshes when the reward-flag result comes back.
		MonoSingleton<NetMng>.Instance.m_tcpSession.Send(CommandCode.ReceiveVipPrize, (byte) m_curVipLevel);
	}
	
	// 点击奖品图片后显示
	void onClickPrize(ItemSlot sender)
	{
        // Empty prize slots have a null itemBase, since reset clears them with null, so clicks on
        // them do nothing.
        if (sender.itemBase != null)
        {
            UIShow.Options.reset();
            UIShow.Options.strContent = Singleton<BagManager>.Instance.BuildDescription(sender.item, sender.itemBase, false, false, false);
            UIShow.Options.attachTarget = sender.quality;
        if (sender.itemBase.ItemType == Stage.Equipment)
        {
            UIShow.Options.strContent2 = Singleton<BagManager>.Instance.GetEquippedDescription(sender.itemBase.EquipPart, true);
        }
        else if (sender.itemBase.ItemType == Stage.Gem)
        {
            UIShow.Options.strContent2 = Singleton<BagManager>.Instance.GetSlotDescription(sender.item, sender.itemBase, true);
        }
            IBaseUI<UIShow>.simpleShow();
        }
	}
}
