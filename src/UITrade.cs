/*
 * Drives a two-sided trade window: the other player's offer is shown in the upper slots and the
 * local player's in the lower ones. The local player's actions (placing items, setting money,
 * locking, confirming, cancelling) are only sent to the server as TradeNotify, TradePutItem,
 * TradePopItem or TradePutMoney messages. Local state changes only when the matching message comes
 * back through onNetProtocol, which routes by sender id to the self or other-side fields. Every
 * update then ends in resetOther and resetSelf, which redraw labels and button states. Lock must
 * come from both sides before OK can be sent. Once both OKs arrive the window closes.
 */
using UnityEngine;
using Game;
using App.Codecs;
using App.Display;
using App.Net;
using App.PetPlacement;
using StringResources;

[AddComponentMenu("Scripts/GUI/Single/UITrade")]
// 交易界面
public class UITrade : IBaseUI<UITrade>
{
    /// <summary>
    /// Update closes the window as soon as the two players are farther apart than this distance.
    /// </summary>
    public const float MaxTradeDistance = 10f; // 最大交易距离

    // 对方侧
    public UILabel m_otherSideName; // 对方名字
    public UISprite m_otherSideItemSlotBack; // 对方物品格子背景图
    public UILabel m_otherSideGold;   // 对方设置的金币数量
    public UILabel m_otherSideSilver; // 对方设置的银币数量
    public UILabel m_otherSideCopper; // 对方设置的铜币数量
    public UISprite m_otherSideLockImg; // 对方锁定图标

    /// <summary>
    /// Created in Awake, so the array holds null until then; clear and the receive handlers rely on
    /// Awake having run first.
    /// </summary>
    ItemSlot[] m_otherSideItemSlots = new ItemSlot[5]; // 对方物品格子
    /// <summary>
    /// A single total in copper units, which resetOther splits into gold, silver and copper for
    /// display.
    /// </summary>
    uint m_otherSideMoney; // 对方的钱
    /// <summary>
    /// Set only by a kLock notify from the server; it feeds the OK button state computed in
    /// resetSelf.
    /// </summary>
    bool m_otherSideLock; // 对方是否锁定
    bool m_otherSideOK; // 对方是否点击了OK按钮

    // 自己侧
    public UILabel m_selfName; // 自己名字
    public UISprite m_selfItemSlotBack; // 自己物品格子背景图
    public UILabel m_selfGold;   // 自己设置的金币数量
    public UILabel m_selfSilver; // 自己设置的银币数量
    public UILabel m_selfCopper; // 自己设置的铜币数量
    public UISprite m_selfLockImg; // 自己锁定图标

    /// <summary>
    /// The array index is the trade slot index the server sends with TradePutItem and TradePopItem.
    /// </summary>
    ItemSlot[] m_selfItemSlots = new ItemSlot[5]; // 自己物品格子
    /// <summary>
    /// Same copper-unit total as m_otherSideMoney; the onSet*OK handlers rebuild it piece by piece
    /// before sending.
    /// </summary>
    uint m_selfMoney; // 自己的钱
    /// <summary>
    /// Once true, every editing handler (put item, pop item, set money, lock) returns early; only
    /// clear resets it.
    /// </summary>
    bool m_selfLock; // 自己是否锁定
    bool m_selfOK; // 自己是否点击了OK按钮

    // 按钮
    public UIButtonMessage m_btnLock; // “锁定”按钮
    public UIButtonMessage m_btnOK;   // “确认”按钮

    // 交易对象
    Role m_tradeTarget;

    #region API

    /// <summary>
    /// Builds the ten trade slots at runtime instead of placing them in the scene.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        // Slot i sits at x = i * 66 under the back sprite's parent, at the back sprite's depth;
        // for example slot 4 lands at x = 264.
        for (int i = 0; i < 5; i++)
        {
            // 初始化对方物品格子
            m_otherSideItemSlots[i] = ItemSlot.dynamicCreate(
                null,
                null,
                m_otherSideItemSlotBack.depth,
                false,
                m_otherSideItemSlotBack.cachedTransform.parent,
                new Vector3(i * 66, 0, 0),
                Vector3.one,
                this.gameObject,
                StringTable.GetString645(),
                null,
                null
            );

            // 初始化自己物品格子
            m_selfItemSlots[i] = ItemSlot.dynamicCreate(
                null,
                null,
                m_selfItemSlotBack.depth,
                false,
                m_selfItemSlotBack.cachedTransform.parent,
                new Vector3(i * 66, 0, 0),
                Vector3.one,
                this.gameObject,
                StringTable.GetString646(),
                null,
                null
            );
        }
    }

    /// <summary>
    /// Registering with NetMng is what routes trade messages into onNetProtocol.
    /// </summary>
    void Start()
    {
        // 注册场景销毁时释放资源
        MonoSingleton<UIManager>.Instance.regeditSceneReleaseUI(this.gameObject);
        MonoSingleton<NetMng>.Instance.regeditNetEvent(this);
    }

    /// <summary>
    /// Resets all trade state, then opens the bag alongside this window so items can be picked from
    /// it.
    /// </summary>
    public override void show(params object[] arglist)
    {
        // Clearing comes before base.show, so a reopened window never shows slots, money or locks
        // left over from the previous trade.
        clear();
        base.show(arglist);

        // 1）显示uiitembag
        // 2）隐藏uibottommenu
        FilterGroup param = new FilterGroup();
        param.OwnerObject = gameObject;
        {
            ItemFilter item = new ItemFilter();
            item.ValueFilter = Layer.kBottomMenu;
            param.Filters.Add(item);
        }
        {
            ItemFilter item = new ItemFilter();
            item.ValueFilter = Layer.kTradeSelf;
            param.Filters.Add(item);
        }
        // The filter group is owned by this window's game object and carries two ItemFilter
        // entries, for kBottomMenu and kTradeSelf.
        IBaseUI<UIBag>.simpleShow(Route.kBag, Scope.kDefault, param);
    }

    /// <summary>
    /// Expects arglist[0] to be the trade partner's PackedDbId and redraws both sides for that
    /// partner.
    /// </summary>
    public override void reset(params object[] arglist)
    {
        // 更新交易视图
        PackedDbId tradeTargetRID = (PackedDbId)arglist[0];
        // The partner's Role is taken from its RoleInfoSync entry; if that Owner is null, the name
        // falls back to a fixed string and Update will close the window.
        RoleInfoSync target = Singleton<SceneRoleManager>.Instance.GetRoleEntry(tradeTargetRID, true);
        m_tradeTarget = target.Owner;

        this.resetOther();
        this.resetSelf();
    }

    /// <summary>
    /// Redraws the partner's name (with an OK marker once m_otherSideOK is set), the money split
    /// and the lock icon.
    /// </summary>
    void resetOther()
    {
        if (m_tradeTarget != null)
        {
            m_otherSideName.text = string.Format(StringTable.GetString647(), m_tradeTarget.m_roleInfo.Name, m_otherSideOK ? StringTable.GetString648() : string.Empty);
        }
        else
        {  
            m_otherSideName.text = StringTable.GetString649();
        }

        // The total is split by place value; for example 123456 gives gold 12, silver 34 and
        // copper 56.
        uint gold = m_otherSideMoney / 10000;
        uint silver = (m_otherSideMoney % 10000) / 100;
        uint copper = m_otherSideMoney % 100;
        // The same format string is used for all three coin labels, each with a different ushort
        // constant as its first argument and the amount as its second.
        m_otherSideGold.text = string.Format(StringTable.GetString650(), ((ushort)50052).ToString(), gold.ToString());
        m_otherSideSilver.text = string.Format(StringTable.GetString650(), ((ushort)50051).ToString(), silver.ToString());
        m_otherSideCopper.text = string.Format(StringTable.GetString650(), ((ushort)50050).ToString(), copper.ToString());

        m_otherSideLockImg.gameObject.SetActive(m_otherSideLock);
    }

    /// <summary>
    /// Besides the labels, it also sets button states: OK is enabled only when both sides are
    /// locked and the local player has not yet confirmed, and Lock is enabled only until the local
    /// player locks. That is why every lock change on either side must call this method.
    /// </summary>
    void resetSelf()
    {
        RoleData self = MonoSingleton<SceneMng>.Instance.m_localPlayer.m_roleInfo;
        m_selfName.text = string.Format(StringTable.GetString651(), self.Name, m_selfOK ? StringTable.GetString648() : string.Empty);

        uint gold = m_selfMoney / 10000;
        uint silver = (m_selfMoney % 10000) / 100;
        uint copper = m_selfMoney % 100;
        m_selfGold.text = string.Format(StringTable.GetString650(), ((ushort)50052).ToString(), gold.ToString());
        m_selfSilver.text = string.Format(StringTable.GetString650(), ((ushort)50051).ToString(), silver.ToString());
        m_selfCopper.text = string.Format(StringTable.GetString650(), ((ushort)50050).ToString(), copper.ToString());

        // The lock icon simply mirrors m_selfLock, which only the server's kLock echo sets.
        m_selfLockImg.gameObject.SetActive(m_selfLock);

        // 应该可点击“OK”按钮
        m_btnOK.setButtonDisable(!m_selfLock || !m_otherSideLock || m_selfOK);
        // 应该可点击“锁定”按钮
        m_btnLock.setButtonDisable(m_selfLock);
    }

    /// <summary>
    /// Every way of closing this window goes through here (close button, distance check, partner
    /// cancel and trade completion), so each of them sends a kCancel notify after the base hide.
    /// </summary>
    public override void hide(params object[] arglist)
    {
        base.hide(arglist);

        // The cancel carries the local player's own id as its DbId.
        MonoSingleton<NetMng>.Instance.m_tcpSession.Send(CommandCode.TradeNotify,
            (byte)Slot.kCancel,
            MonoSingleton<SceneMng>.Instance.m_localPlayer.m_roleInfo.Id);
    }

    /// <summary>
    /// Empties all ten slots and zeroes money, lock and OK flags for both sides; the trade partner
    /// reference is left as it is.
    /// </summary>
    public override void clear(params object[] arglist)
    {
        base.clear(arglist);

        // 清除物品
        for (int i = 0; i < 5; i++)
        {
            m_otherSideItemSlots[i].setData(null, null, null, null, false);
            m_selfItemSlots[i].setData(null, null, null, null, false);
        }

        // These flags must start false, or editing and the OK button would stay blocked on the
        // next trade.
        m_otherSideLock = false;
        m_otherSideOK = false;
        m_otherSideMoney = 0;

        m_selfLock = false;
        m_selfOK = false;
        m_selfMoney = 0;
    }

    /// <summary>
    /// Runs every frame while the component is active and closes the window when the partner is
    /// gone or out of range.
    /// </summary>
    void Update()
    {
        if (m_tradeTarget != null)
        {
            // 监测交易中对方是否离你过远
            if (!GameTime.IsWithinDistance(MonoSingleton<SceneMng>.Instance.m_localPlayer.m_cachedTransform.position,
                m_tradeTarget.m_cachedTransform.position, MaxTradeDistance))
            {
                hide();
            }
        }
        else
        {
            // No partner means there is nothing to trade with, so the window closes the same way
            // as a cancel.
            hide();
        }
    }

    /// <summary>
    /// Counts the filled local slots (0 to 5); onRecvItemFromBag uses it to refuse a sixth item.
    /// </summary>
    int getPutItemCount()
    {
        int itemCount = 0;
        for (int i = 0; i < 5; i++)
        {
            if (m_selfItemSlots[i].item != null)
            {
                itemCount += 1;
            }
        }
        return itemCount;
    }

    /// <summary>
    /// Trade messages arriving while the window is hidden are dropped, so they never touch stale
    /// state.
    /// </summary>
    public override void onNetProtocol(int MainType, CommandCode SubType, object[] arglist)
    {
        if (!isShow())
        {
            return;
        }

        // Any command code that is not one of the four trade codes falls through this switch and
        // is ignored.
        switch (SubType)
        {
            case CommandCode.TradeNotify: // 收到交易通知消息
                {
                    this.recvTradeNotify(arglist);
                }
                break;

            case CommandCode.TradePutItem: // 收到放置物品的消息
                {
                    this.recvTradePutItem(arglist);
                }
                break;

            case CommandCode.TradePopItem: // 收到挪开物品的消息
                {
                    this.recvTradePopItem(arglist);
                }
                break;

            case CommandCode.TradePutMoney: // 收到放置钱的消息
                {
                    this.recvTradePutMoney(arglist);
                }
                break;
        }
    }

    /// <summary>
    /// arglist[0] is a KeyInfoPair whose Info selects cancel, lock or OK and whose DbId says which
    /// player sent it.
    /// </summary>
    void recvTradeNotify(object[] arglist)
    {
        KeyInfoPair notify = (KeyInfoPair)arglist[0];
        switch (notify.Info)
        {
            case Slot.kCancel: // 交易者取消了交易 
                {
                    MonoSingleton<Text2DMng>.Instance.addText2DTip(StringTable.GetString652(), 28);
                    hide();
                }
                break;

            case Slot.kLock: // 不能放置物品也不能收回物品 (因为交易者二者同步点击锁定和确认, 由于交易信息是通过MapServ转播发出的，客户端不能同时判断
                            // 其他交易者已经点击了锁定, 因此交易者确认之前增加锁定状态, 此时对方方不能改变交易状态)
                {
                    // A DbId that differs from the local player's id is treated as the partner, so
                    // no third player is expected here.
                    if (notify.DbId == MonoSingleton<SceneMng>.Instance.m_localPlayer.m_roleInfo.Id)
                    {
                        m_selfLock = true;
                    }
                    else
                    {
                        m_otherSideLock = true;
                    }
                    // Both sides are redrawn because resetSelf computes the OK button from both
                    // lock flags.
                    this.resetOther();
                    this.resetSelf();
                }
                break;

            case Slot.kOk: // 把双方物品和钱交换, 交易完毕
                {
                    if (notify.DbId == MonoSingleton<SceneMng>.Instance.m_localPlayer.m_roleInfo.Id)
                    {
                        m_selfOK = true;
                    }
                    else
                    {
                        m_otherSideOK = true;
                    }

                    // The trade only completes on the second OK; for example, if the partner
                    // confirms first, only m_otherSideOK is set and the window just redraws.
                    if (m_selfOK && m_otherSideOK)
                    {
                        MonoSingleton<Text2DMng>.Instance.addText2DTip(StringTable.GetString653(), 28);
                        hide();
                        // 交易完成后显示包裹栏
                        IBaseUI<UIBag>.simpleShow();
                    }
                    else
                    {
                        this.resetOther();
                        this.resetSelf();
                    }
                }
                break;
        }
    }

    /// <summary>
    /// arglist holds the owner id, the item instance and the trade slot index, in that order.
    /// </summary>
    void recvTradePutItem(object[] arglist)
    {
        PackedDbId tradePlayerRID = (PackedDbId)arglist[0];
        ItemInstance tmpItem = (ItemInstance)arglist[1];
        byte tradeItemIndex = (byte)arglist[2];
        // Overwriting Position with the trade slot index is what lets onPopItem pass
        // sender.item.Position straight into callbackPopItem as the slot to remove.
        tmpItem.Position = tradeItemIndex;

        // Own items appear here too; callbackPutItemOK only sends a request, and the local slot
        // fills when that request is echoed back.
        if (tradePlayerRID == MonoSingleton<SceneMng>.Instance.m_localPlayer.m_roleInfo.Id)
        {
            m_selfItemSlots[tradeItemIndex].setData(
                tmpItem,
                Singleton<TableLoader>.Instance.GetRow<ItemTemplate>(tmpItem.TemplateId),
                null,
                null,
                false
            );
        }
        else
        {
            m_otherSideItemSlots[tradeItemIndex].setData(
                tmpItem,
                Singleton<TableLoader>.Instance.GetRow<ItemTemplate>(tmpItem.TemplateId),
                null,
                null,
                false
            );
        }
    }

    /// <summary>
    /// arglist holds the owner id and the trade slot index to empty.
    /// </summary>
    void recvTradePopItem(object[] arglist)
    {
        PackedDbId tradePlayerRID = (PackedDbId)arglist[0];
        byte tradeItemIndex = (byte)arglist[1];
        if (tradePlayerRID == MonoSingleton<SceneMng>.Instance.m_localPlayer.m_roleInfo.Id)
        {
            m_selfItemSlots[tradeItemIndex].setData(null, null, null, null, false);
        }
        else
        {
            m_otherSideItemSlots[tradeItemIndex].setData(null, null, null, null, false);
        }
    }

    /// <summary>
    /// The received amount replaces the previous total instead of adding to it, and only the
    /// owner's side is redrawn.
    /// </summary>
    void recvTradePutMoney(object[] arglist)
    {
        PackedDbId tradePlayerRID = (PackedDbId)arglist[0];
        uint tradeMoney = (uint)arglist[1];
        if (tradePlayerRID == MonoSingleton<SceneMng>.Instance.m_localPlayer.m_roleInfo.Id)
        {
            m_selfMoney = tradeMoney;
            this.resetSelf();
        }
        else
        {
            m_otherSideMoney = tradeMoney;
            this.resetOther();
        }
    }

    #endregion

    #region EventHandle

    /// <summary>
    /// Closing also cancels the trade, through hide.
    /// </summary>
    void onClose()
    {
        hide();
    }

    // 当背包中点击了一个物品
    void onRecvItemFromBag(ItemInstance param)
    {
        // 彻底锁定后，不允许继续编辑交易数据
        if (m_selfLock)
        {
            // Once locked, bag clicks are ignored completely.
            return;
        }

        // 如果已经摆满
        if (getPutItemCount() == 5)
        {
            // All five local slots are already filled, so a tip is shown and nothing is sent.
            MonoSingleton<Text2DMng>.Instance.addText2DTip(StringTable.GetString654(), 28);
            return;
        }

        // 如果选择的是可叠加的物品
        if (param.GetStackCount() > 1)
        {
            // 弹出数量输入框
            ItemTemplate itemBase = Singleton<TableLoader>.Instance.GetRow<ItemTemplate>(param.TemplateId);
            // For a stack, the amount is chosen in a number dialog whose range is 1 to the full
            // stack and which starts at the full stack. The named callback on this object then
            // receives the bag slot as its parameter.
            UIInputNum.Options.reset();
            UIInputNum.Options.title = StringTable.GetString655();
            UIInputNum.Options.content = Singleton<BagManager>.Instance.BuildItemName(param, itemBase, true);
            UIInputNum.Options.item = param;
            UIInputNum.Options.minVal = 1;
            UIInputNum.Options.maxVal = param.GetStackCount();
            UIInputNum.Options.startVal = param.GetStackCount();
            UIInputNum.Options.owner = this.gameObject;
            UIInputNum.Options.callbackObj = this.gameObject;
            UIInputNum.Options.callbackFun = StringTable.GetString656();
            // The bag position is passed back so the callback can look the item up again; the
            // trade slot is chosen only later.
            UIInputNum.Options.callbackParam = param.Position;
            UIInputNum.Options.monopolize = true;
            UIInputNum.Options.showItem = true;
            IBaseUI<UIInputNum>.simpleShow();
        }
        else
        {
            // Single items skip the dialog and go straight to the put request with a count of 1,
            // in the same [bag slot, count] argument layout the dialog callback uses.
            this.callbackPutItemOK(new object[] { param.Position, 1 });
        }
    }

    /// <summary>
    /// Expects arglist[0] to be a byte bag slot and arglist[1] an int count.
    /// </summary>
    void callbackPutItemOK(object[] arglist)
    {
        byte tradeSpaceID = (byte)arglist[0];
        int cnt = (int)arglist[1];

        // Picks the lowest empty local trade slot; for example, with slots 0 and 1 filled, the
        // request targets slot 2.
        for (int tradeIndex = 0; tradeIndex < 5; tradeIndex++)
        {
            // 选择的物品没有被交易
            if (m_selfItemSlots[tradeIndex].item == null)
            {
                // 避免空物品
                ItemInstance tmpItem = Singleton<BagManager>.Instance.GetSlot(tradeSpaceID);
                // The bag slot is read again here because the item may have left the bag while the
                // count dialog was open.
                if (tmpItem != null)
                {
                    MonoSingleton<NetMng>.Instance.m_tcpSession.Send(CommandCode.TradePutItem, tradeSpaceID, (ushort)cnt, (byte)tradeIndex);
                }
                // The method returns after the first empty slot whether or not a request went out;
                // if no slot is empty, nothing is sent.
                return;
            }
        }
    }

    /// <summary>
    /// While unlocked, clicking a filled slot shows its description with an option to take the item
    /// back. Once locked, the description is shown read-only.
    /// </summary>
    void onPopItem(ItemSlot sender)
    {
        // 已经锁定了，不允许继续编辑
        if (m_selfLock)
        {
            onViewItem(sender);
            return;
        }

        if (sender.item != null)
        {
            UIShow.Options.reset();
            UIShow.Options.strContent = Singleton<BagManager>.Instance.BuildDescription(sender.item, sender.itemBase, false, true, true);
            UIShow.Options.attachTarget = m_back;
            // Equipment and gems get a second text block from BagManager next to the main
            // description.
            if (sender.itemBase.ItemType == Stage.Equipment)
            {
                UIShow.Options.strContent2 = Singleton<BagManager>.Instance.GetEquippedDescription(sender.itemBase.EquipPart, true);
            }
            else if (sender.itemBase.ItemType == Stage.Gem)
            {
                UIShow.Options.strContent2 = Singleton<BagManager>.Instance.GetSlotDescription(sender.item, sender.itemBase, true);
            }
            // The option's parameter is the item's Position, which recvTradePutItem set to the
            // trade slot index.
            UIShow.Options.addOption(
                StringTable.GetString264(),
                this.gameObject,
                StringTable.GetString657(), sender.item.Position, true);

            IBaseUI<UIShow>.simpleShow();
        }
    }

    // “确定（取下物品）”
    void callbackPopItem(byte param)
    {
        // Only the trade slot index is sent; the slot itself is emptied when the TradePopItem echo
        // reaches recvTradePopItem.
        MonoSingleton<NetMng>.Instance.m_tcpSession.Send(CommandCode.TradePopItem, param);
    }

    /// <summary>
    /// Read-only item view, used for slots on either side and for local slots once locked.
    /// </summary>
    void onViewItem(ItemSlot sender)
    {
        if (sender.item != null)
        {
            UIShow.Options.reset();
            UIShow.Options.strContent = Singleton<BagManager>.Instance.BuildDescription(sender.item, sender.itemBase, false, false, false);
            UIShow.Options.attachTarget = m_back;
            IBaseUI<UIShow>.simpleShow();
        }
    }

    /// <summary>
    /// Sends the lock request only; m_selfLock is set when the kLock notify for the local id comes
    /// back.
    /// </summary>
    void onLock() // 只要一方点击了锁定（底层不能同时判断，会导致服务器接受了锁定协议后，还没广播到客户端时，交易被取消）
    {
        // 已经锁定了，不允许继续编辑
        if (m_selfLock)
        {
            return;
        }

        // 到底层同一个物品放到指定位置时一定要锁定
        MonoSingleton<NetMng>.Instance.m_tcpSession.Send(CommandCode.TradeNotify,
            (byte)Slot.kLock,
            MonoSingleton<SceneMng>.Instance.m_localPlayer.m_roleInfo.Id);
    }

    /// <summary>
    /// This guard matches the button state set in resetSelf, so a click that slips through before
    /// both locks arrive is ignored.
    /// </summary>
    void onOK() // 双方都同时点击了锁定后才能点击OK（因为底层不能同时判断）
    {
        // 没有锁定，或对方没有锁定，则显示OK是无意义的
        if (!m_selfLock || !m_otherSideLock)
        {
            return;
        }

        MonoSingleton<NetMng>.Instance.m_tcpSession.Send(CommandCode.TradeNotify,
            (byte)Slot.kOk, // 交易成功后，底层锁定了自己的背包，不然在关闭背包界面，交易却成功的情况，服务器插入了物品 
            MonoSingleton<SceneMng>.Instance.m_localPlayer.m_roleInfo.Id);
    }

    // 点击金币图标
    void onSetGold()
    {
        // 已经锁定了，不允许继续放钱
        if (m_selfLock)
        {
            return;
        }

        // The upper limit adds the gold already offered to the bag's gold in whole units; for
        // example, an offer of 25000 and a bag Gold of 1234567 give 2 + 123 = 125.
        uint haveGold = m_selfMoney / 10000;
        uint putGold = Singleton<BagManager>.Instance.Gold / 10000;
        uint totalGold = haveGold + putGold;
        if (totalGold == 0)
        {
            MonoSingleton<Text2DMng>.Instance.addText2DTip(StringTable.GetString658(), 28);
            return;
        }

        UIInputNum.Options.reset();
        UIInputNum.Options.title = StringTable.GetString659(); // “设置金币数量”
        UIInputNum.Options.numMode = true;
        // The dialog runs from 0 up to that total and starts at the gold already offered, so
        // lowering the amount is also possible.
        UIInputNum.Options.minVal = 0;
        UIInputNum.Options.maxVal = (int)totalGold;
        UIInputNum.Options.startVal = (int)haveGold;
        UIInputNum.Options.owner = this.gameObject;
        UIInputNum.Options.callbackObj = this.gameObject;
        UIInputNum.Options.callbackFun = StringTable.GetString660();
        IBaseUI<UIInputNum>.simpleShow();
    }

    // 完成设置金钱数量
    void onSetGoldOK(object[] arglist)
    {
        // The chosen number arrives as a boxed int in the second argument; the silver and copper
        // already offered are kept unchanged.
        uint gold = (uint)(int)arglist[1];
        uint oldsilver = (m_selfMoney % 10000) / 100;
        uint oldcopper = m_selfMoney % 100;

        // 合成最终的金额数量
        uint newmoney = gold * 10000 + oldsilver * 100 + oldcopper;
        // For example, with 25034 already offered (silver 50, copper 34) and 7 gold chosen,
        // newmoney = 70000 + 5000 + 34 = 75034. Nothing is sent when the value is unchanged.
        if (newmoney != m_selfMoney)
        {
            MonoSingleton<NetMng>.Instance.m_tcpSession.Send(CommandCode.TradePutMoney, (uint)newmoney);
        }
    }

    void onSetSilver()
    {
        // 已经锁定了，不允许继续放钱
        if (m_selfLock)
        {
            return;
        }

        // The silver total is the offered silver plus the bag's Gold divided by 100; for example,
        // a Gold of 5000 adds 50.
        uint haveSilver = (m_selfMoney % 10000) / 100;
        uint putSilver = Singleton<BagManager>.Instance.Gold / 100;
        uint totalSilver = haveSilver + putSilver;
        if (totalSilver == 0)
        {
            MonoSingleton<Text2DMng>.Instance.addText2DTip(StringTable.GetString661(), 28);
            return;
        }

        UIInputNum.Options.reset();
        UIInputNum.Options.title = StringTable.GetString662(); // “设置银币数量”
        UIInputNum.Options.numMode = true;
        UIInputNum.Options.minVal = 0;
        // The dialog is capped at 99, because 100 silver would roll over into the gold place of
        // the combined total.
        UIInputNum.Options.maxVal = totalSilver > 99 ? 99 : (int)totalSilver;
        UIInputNum.Options.startVal = (int)haveSilver;
        UIInputNum.Options.owner = this.gameObject;
        UIInputNum.Options.callbackObj = this.gameObject;
        UIInputNum.Options.callbackFun = StringTable.GetString663();
        IBaseUI<UIInputNum>.simpleShow();
    }

    void onSetSilverOK(object[] arglist)
    {
        // Rebuilds the total from the offered gold and copper plus the chosen silver; for example,
        // 25034 with 12 silver chosen becomes 20000 + 1200 + 34 = 21234.
        uint silver = (uint)(int)arglist[1];
        uint oldgold = m_selfMoney / 10000;
        uint oldcopper = m_selfMoney % 100;

        // 合成最终的金额数量
        uint newmoney = (oldgold * 10000) + (silver * 100) + oldcopper;
        if (newmoney != m_selfMoney)
        {
            MonoSingleton<NetMng>.Instance.m_tcpSession.Send(CommandCode.TradePutMoney, (uint)newmoney);
        }
    }

    void onSetCopper()
    {
        // 已经锁定了，不允许继续放钱
        if (m_selfLock)
        {
            return;
        }

        // Copper counts the bag's Gold one to one, so any non-zero balance allows copper to be
        // set.
        uint haveCopper = m_selfMoney % 100;
        uint putCopper = Singleton<BagManager>.Instance.Gold;
        uint totalCopper = haveCopper + putCopper;
        if (totalCopper == 0)
        {
            MonoSingleton<Text2DMng>.Instance.addText2DTip(StringTable.GetString664(), 28);
            return;
        }

        UIInputNum.Options.reset();
        UIInputNum.Options.title = StringTable.GetString665(); // “设置铜币数量”
        UIInputNum.Options.numMode = true;
        UIInputNum.Options.minVal = 0;
        // Capped at 99 for the same reason as silver, so the copper place never spills into
        // silver.
        UIInputNum.Options.maxVal = totalCopper > 99 ? 99 : (int)totalCopper;
        UIInputNum.Options.startVal = (int)haveCopper;
        UIInputNum.Options.owner = this.gameObject;
        UIInputNum.Options.callbackObj = this.gameObject;
        UIInputNum.Options.callbackFun = StringTable.GetString666();
        IBaseUI<UIInputNum>.simpleShow();
    }

    void onSetCopperOK(object[] arglist)
    {
        // For example, 25034 with 5 copper chosen becomes 20000 + 5000 + 5 = 25005.
        uint copper = (uint)(int)arglist[1];
        uint oldgold = m_selfMoney / 10000;
        uint oldsilver = (m_selfMoney % 10000) / 100;

        // 合成最终的金额数量
        uint newmoney = (oldgold * 10000) + (oldsilver * 100) + copper;

        // m_selfMoney is not updated here; it changes when the TradePutMoney echo reaches
        // recvTradePutMoney.
        if (newmoney != m_selfMoney)
        {
            MonoSingleton<NetMng>.Instance.m_tcpSession.Send(CommandCode.TradePutMoney, (uint)newmoney);
        }
    }
    #endregion
}
