/*
 * Drives the bag window: a fixed 5x4 grid of twenty item slots that shows one page of one bag kind
 * at a time, filled from the BagManager singleton. reset is the central entry point: tab clicks,
 * clicks on unlocked pages, the BagRefresh event and Update (when a locker's owner goes away) all
 * route back through it. reset redraws every slot, the capacity and currency labels, and the page
 * lock flags. An optional FilterGroup locker switches the window into a mode where clicking an
 * item offers to hand it to another panel instead of using, selling or chatting it. Sort, use,
 * sell and page-extend requests all go out on the TCP session with CommandCode.ax and a different
 * sub-action byte.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Game;
using App.Display;
using App.Net;
using App.Codecs;
using App.PetPlacement;
using StringResources;

//背包
[AddComponentMenu("Scripts/GUI/Single/UIBag")]
public class UIBag : IBaseUI<UIBag>
{
    //背包页面
    public UIGroupSelectTab m_bagTab;
    //新时装标志
    public UISprite m_newFashionSprite;
    //页选择
    public UIGroupSelectTab m_bagPage;
    //页锁定标志
    public GameObject[] m_bagPageLockFlag;
    //道具格子父节点
    public Transform m_itemSlotParent;
    //道具格子背
    public UISprite m_itemSlotBack;
    //最大容许
    public UILabel m_capcityText;
    //金币
    public UILabel m_coinsText;
    //赠送绑钻
    public UILabel m_ingotGiftText;
    //整理按键
    public UIButtonMessage m_sortoutBtn;
    //整理按键背
    public UISprite m_sortoutBtnBack;
    //卡牌升级
    public UIButtonMessage m_cardUpgradeBtn;
    //选择效果
    SelectedEffect m_selectedEffect;
    //解锁页的CD效果
    SkillCDEffect m_slotUnlockCDEffect;
    //整理CD效果
    SkillCDEffect m_sortoutCDEffect;
    //自动出售设置
    public GameObject m_autoSaleSettingPanel;
    /// <summary>
    /// Master toggle mirrored into BagManager.AutoUseEnabled; the four boxes below map one-to-one
    /// onto Scale2 bits of AutoUseFilter, and they are written back only when the settings panel is
    /// closed.
    /// </summary>
    public UICheckbox m_checkAutoSaleSetting;
    public UICheckbox m_checkAutoSaleDebris;
    public UICheckbox m_checkAutoSaleMedicine;
    public UICheckbox m_checkAutoSaleNormalCard;
    public UICheckbox m_checkAutoSaleExcelCard;

    //当前背包类型与页
    public Route m_curBagType;
    /// <summary>
    /// Both values are read back from the tab controls in reset, so they hold whatever index the
    /// tab groups accepted rather than the raw requested value.
    /// </summary>
    public Scope m_curBagPage;
    //道具上锁者
    public FilterGroup m_bagLocker = null;
    //道具格子
    public List<ItemSlot> m_listItemSlot = new List<ItemSlot>();
    //--------------------------------
    protected override void Awake()
    {
        base.Awake();

        // The backing sprite is sized to the grid: 5 columns x 66 = 330 wide and 4 rows x 66 = 264
        // tall.
        m_itemSlotBack.cachedTransform.localScale = new Vector3(330, 264, 1);
        // The twenty slots are built once. Index i maps to column i%5 and row i/5, so i=7 lands at
        // column 2, row 1, position (132,-66). Every other method treats 0..19 as a page-local
        // index into m_listItemSlot.
        for (int i = 0; i < 20; i++)
        {
            int Y = i / 5;
            int X = i % 5;
            ItemSlot itemSlot = ItemSlot.dynamicCreate(null,
                                                        null,
                                                        m_itemSlotBack.depth,
                                                        false,
                                                        m_itemSlotParent,
                                                        new Vector3((float)X * 66, (float)Y * -66, 0),
                                                        Vector3.one,
                                                        gameObject,
                                                        StringTable.GetString207(),
                                                        StringTable.GetString208(),
                                                        null);
            m_listItemSlot.Add(itemSlot);
        }

        // One selection particle and two cooldown overlays are shared by all slots; later reset
        // calls move them between slot sprites instead of creating new ones per slot.
        m_selectedEffect = SelectedEffect.createParticle(null, StringTable.GetString183());

        m_slotUnlockCDEffect = SkillCDEffect.create((UISprite)null, 0, 0, StringTable.GetString209());
        m_sortoutCDEffect = SkillCDEffect.create((UISprite)null, 0, 0, StringTable.GetString209());

        // The auto-sale panel starts hidden and is shown only from onCheckAutoSaleSetting(true).
        m_autoSaleSettingPanel.SetActive(false);
    }
    //--------------------------------
    void Start()
    {
        MonoSingleton<UIManager>.Instance.regeditSceneReleaseUI(gameObject);

        // Registering for local events is what lets onLocalProtocol receive the bag and money
        // refresh codes.
        MonoSingleton<UIManager>.Instance.regeditLocalEvent(this);
    }
    //--------------------------------
    public override void reset(params object[] param)
    {
        // The previous locker is kept so it can be refreshed once it has been replaced or cleared
        // below.
        FilterGroup lastLocker = m_bagLocker;

        Route bagType = Route.cItem;
        Scope bagPage = Scope.R0;
        FilterGroup bagLocker = null;
        bool forceRefresh = false;
        // param layout: [0] bag kind as a byte, [1] page as a byte, [2] FilterGroup locker, [3]
        // force a full recompute. Missing entries fall back to the item bag, page R0, no locker
        // and no forced recompute, so reset(kind, page) also leaves locker mode.
        if (param != null)
        {
            if (param.Length > 0) bagType = (Route)(System.Byte)param[0];
            if (param.Length > 1) bagPage = (Scope)(System.Byte)param[1];
            if (param.Length > 2) bagLocker = (FilterGroup)param[2];
            if (param.Length > 3) forceRefresh = (bool)param[3];
        }

        // Selection is pushed into the tab controls first and then read back from them, so the
        // stored kind and page always match what the tabs show.
        m_bagTab.setSelectIndex((System.Byte)bagType, false);
        m_bagPage.setSelectIndex((System.Byte)bagPage, false);
        m_curBagType = (Route)(System.Byte)m_bagTab.getCurSelectIndex();
        m_curBagPage = (Scope)(System.Byte)m_bagPage.getCurSelectIndex();
        m_bagLocker = bagLocker;

        // -1 is not a grid index; it is used here to drop any current selection before the slots
        // are redrawn.
        selectItem(-1);

        // The old locker is refreshed only when it was dropped or replaced by one with a different
        // owner object; a reset that keeps the same owner's locker leaves it alone.
        if (lastLocker != null)
        {
            if (m_bagLocker == null ||
                lastLocker.OwnerObject != m_bagLocker.OwnerObject)
            {
                lastLocker.Refresh();
            }
        }

        // The flag decides whether RefreshDurability and each item's A(aag) call run. They run
        // when forced or when no locker is active; with a locker and no force, slots are only
        // redrawn.
        refreshAllItemSlot(forceRefresh || m_bagLocker == null);

        // Sorting and opening card upgrade are blocked while a locker is active or a fight is
        // running.
        if (m_bagLocker != null ||
            MonoSingleton<FightMng>.Instance.IsFighting)
        {
            m_sortoutBtn.setButtonDisable(true);
            m_cardUpgradeBtn.setButtonDisable(true);
        }
        else
        {
            m_sortoutBtn.setButtonDisable(false);
            m_cardUpgradeBtn.setButtonDisable(false);
        }

        m_checkAutoSaleSetting.setChecked(Singleton<BagManager>.Instance.AutoUseEnabled, false);

        // Lock icons mark pages at or beyond the unlocked count: with 2 unlocked pages, flags 2
        // and 3 are shown. Only four flags are touched.
        int bagPageCountTemp = Singleton<BagManager>.Instance.GetKindPageCount(m_curBagType);
        for (int i = 0; i < 4; i++)
        {
            m_bagPageLockFlag[i].SetActive(i >= bagPageCountTemp);
        }

        // The number of visible page buttons is separate from the unlocked count above. For the
        // item bag it comes from GetCurrentVipLevel().a; every other kind shows all four. A button
        // can therefore be visible and still locked.
        int bagPageCount;
        if (m_curBagType == Route.cItem)
            bagPageCount = (int)Singleton<ActivityRewards>.Instance.GetCurrentVipLevel().a;
        else
            bagPageCount = 4;

        // Button 0 is never hidden here; buttons 1..3 are shown only when the count is greater
        // than their index.
        m_bagPage.m_listItem[1].gameObject.SetActive(bagPageCount > 1);
        m_bagPage.m_listItem[2].gameObject.SetActive(bagPageCount > 2);
        m_bagPage.m_listItem[3].gameObject.SetActive(bagPageCount > 3);

        // The row shifts left 22 units per extra visible button: 1 gives x 0, 2 gives -22, 3 gives
        // -44. Any other count, including 0 or more than 4, takes the last branch at -66.
        if (bagPageCount == 1)
            m_bagPage.m_cachedTransform.localPosition = new Vector3(0, -125, 0);
        else if (bagPageCount == 2)
            m_bagPage.m_cachedTransform.localPosition = new Vector3(-22, -125, 0);
        else if (bagPageCount == 3)
            m_bagPage.m_cachedTransform.localPosition = new Vector3(-44, -125, 0);
        else
            m_bagPage.m_cachedTransform.localPosition = new Vector3(-66, -125, 0);
    }
    //--------------------------------
    public override void hide(params object[] param)
    {
        // In locker mode the locker is refreshed and every slot is redrawn with a full recompute
        // before the window is hidden.
        if (m_bagLocker != null)
        {
            m_bagLocker.Refresh();
            refreshAllItemSlot(true);
        }

        base.hide(param);
    }
    //--------------------------------
    void Update()
    {
        if (m_bagLocker != null)
        {
            // Locker mode ends on its own when the locker's owner object is destroyed or
            // deactivated. reset with only kind and page drops the locker, and the early return
            // skips the badge update for this frame.
            if (m_bagLocker.OwnerObject == null || !m_bagLocker.OwnerObject.activeSelf)
            {
                reset(m_curBagType, m_curBagPage);
                return;
            }
        }

        // Opening the fashion bag clears the new-equipment flag. On other tabs, while the flag is
        // set, the badge alpha follows GameTime.aws offset by 0.3.
        if (m_curBagType == Route.cFashion)
        {
            Singleton<BagManager>.Instance.HasNewEquipment = false;
            m_newFashionSprite.alpha = 0;
        }
        else
        {
            if (Singleton<BagManager>.Instance.HasNewEquipment)
            {
                m_newFashionSprite.alpha = GameTime.aws + 0.3f;
            }
            else
            {
                m_newFashionSprite.alpha = 0;
            }
        }
    }
    //--------------------------------
    public void refreshAllItemSlot(bool resetNumericalFormula = true)
    {
        // RefreshDurability runs once for the whole bag, before the per-slot pass.
        if (resetNumericalFormula)
        {
            Singleton<BagManager>.Instance.RefreshDurability();
        }

        // Each per-slot call also runs resetOther, so the labels are rebuilt once per slot during
        // a full refresh.
        for (int i = 0; i < 20; i++)
        {
            refreshItemSlotLocalIndex(i, resetNumericalFormula);
        }

        // The unlock cooldown is re-attached last, after every slot has been given its icon.
        refreshItemSlotUnlock();
    }
    //--------------------------------
    public void refreshItemSlotUnlock()
    {
        int localIndex;
        Route bagType;
        Scope bagPage;
        // Splits BagManager's SelectedIndex into local slot, kind and page. The cooldown overlay
        // is attached to that slot's icon, with ExpireSeconds and the elapsed time, only when the
        // slot lies on the page being shown. Otherwise, or when the index does not resolve, the
        // overlay is detached with a null sprite and zero times.
        if (Singleton<BagManager>.Instance.TryResolveIndex(Singleton<BagManager>.Instance.SelectedIndex,
                            out localIndex,
                            out bagType,
                            out bagPage))
        {
            if (bagType == m_curBagType &&
                bagPage == m_curBagPage)
            {
                m_slotUnlockCDEffect.reset(m_listItemSlot[localIndex].icon,
                                            Singleton<BagManager>.Instance.ExpireSeconds,
                                            Singleton<BagManager>.Instance.ElapsedTime());
            }
            else
            {
                m_slotUnlockCDEffect.reset((UISprite)null, 0, 0);
            }
        }
        else
        {
            m_slotUnlockCDEffect.reset((UISprite)null, 0, 0);
        }
    }
    //--------------------------------
    public void refreshItemSlotGlobalIndex(int gridIndex, bool resetNumericalFormula = true)
    {
        int localIndex;
        Route bagType;
        Scope bagPage;
        // Global indices span all kinds and pages; TryResolveIndex splits one into a local slot
        // 0..19 plus kind and page. An index that does not resolve is ignored.
        if (Singleton<BagManager>.Instance.TryResolveIndex(gridIndex,
                            out localIndex,
                            out bagType,
                            out bagPage))
        {
            // A slot on the shown page is redrawn. An item on another page has no widget to
            // redraw, so it only gets its A(aag) call, and only when a recompute is requested.
            if (bagType == m_curBagType &&
                bagPage == m_curBagPage)
            {
                refreshItemSlotLocalIndex(localIndex, resetNumericalFormula);
            }
            else if (resetNumericalFormula)
            {
                ItemInstance bagItem = Singleton<BagManager>.Instance.GetSlot(gridIndex);
                if (bagItem != null)
                {
                    bagItem.A((int)bagItem.aag);
                }
            }
        }
    }
    //--------------------------------
    public void refreshItemSlotLocalIndex(int localIndex, bool resetNumericalFormula = true)
    {
        // Indices outside the 20-slot grid are ignored without error.
        if (localIndex < 0 || localIndex >= 20) return;

        ItemInstance bagItem = null;
        ItemTemplate itemBase = null;
        string iconName = null;

        // A locked slot gets no item and a different icon string. An unlocked slot can still be
        // empty, and then both bagItem and itemBase stay null.
        if (Singleton<BagManager>.Instance.IsSlotUnlockedAt(localIndex, m_curBagType, m_curBagPage))
        {
            bagItem = Singleton<BagManager>.Instance.GetSlotAt(localIndex, m_curBagType, m_curBagPage);
            if (bagItem != null)
            {
                if (resetNumericalFormula)
                {
                    bagItem.A((int)bagItem.aag);
                }
                // aaa is the key used for every ItemTemplate lookup in this file.
                itemBase = Singleton<TableLoader>.Instance.GetRow<ItemTemplate>(bagItem.aaa);
            }

            iconName = StringTable.GetString210();
        }
        else
        {
            iconName = StringTable.GetString208();
        }

        m_listItemSlot[localIndex].setData(bagItem, itemBase, iconName, m_bagLocker, false);
        // Every single-slot redraw clears the selection effect, so a shown selection is lost
        // whenever any slot is refreshed.
        m_selectedEffect.reset(null, SelectedEffect.A.eNormal);

        resetOther();
    }
    //--------------------------------
    public void resetOther()
    {
        int currentCount = Singleton<BagManager>.Instance.CountFilledSlots(m_curBagType);

        int maxCount = Singleton<BagManager>.Instance.GetKindCapacity(m_curBagType);

        string colorStr = StringTable.GetString211();
        // The fill ratio picks the label colour. At 1 or more it uses one colour, from 0.875
        // another, and otherwise the default; float.Epsilon is added before the comparison. For
        // example, 35 of 40 gives 0.875 and takes the middle colour. With maxCount 0 and no items,
        // 0/0 is NaN, both tests fail and the default colour stays; with items, the ratio is
        // infinite and takes the first colour.
        float factor = (float)currentCount / (float)maxCount + float.Epsilon;
        if (factor >= 1)
        {
            colorStr = StringTable.GetString212();
        }
        else if (factor >= 0.875f)
        {
            colorStr = StringTable.GetString213();
        }
        m_capcityText.text = string.Format(StringTable.GetString214(),
                                            colorStr,
                                            currentCount,
                                            maxCount);

        // Both currency labels are also rebuilt here, which is why MoneyRefresh only needs to call
        // this method.
        m_coinsText.text = Singleton<LinkTextFormatter>.Instance.FormatDate(Singleton<BagManager>.Instance.Gold, false);

        m_ingotGiftText.text = Singleton<LinkTextFormatter>.Instance.FormatRank(Singleton<BagManager>.Instance.Gem);
    }
    //--------------------------------
    public void selectItem(int localIndex)
    {
        // localIndex is page-local; GetSlotAt combines it with the current kind and page.
        ItemInstance bagItem = Singleton<BagManager>.Instance.GetSlotAt(localIndex,
                                    m_curBagType,
                                    m_curBagPage);

        if (bagItem != null)
        {
            // The option popup opens only when the item's B() is positive; otherwise, and when the
            // slot is empty, the selection effect is cleared instead.
            if (bagItem.B() > 0)
            {
                m_selectedEffect.reset(m_listItemSlot[localIndex].icon, SelectedEffect.A.eNormal);

                ItemTemplate itemBase = Singleton<TableLoader>.Instance.GetRow<ItemTemplate>(bagItem.aaa);

                // UIShow.Options is shared static state: it is reset first, filled with content
                // and options, and shown only at the end by simpleShow.
                UIShow.Options.reset();
                UIShow.Options.strContent = Singleton<BagManager>.Instance.BuildDescription(bagItem, itemBase, false, false, false);
                UIShow.Options.attachTarget = m_back;

                // Templates whose aov is Stage.F get a second column built from the template's
                // apg. Stage.e builds it from the item itself. Other categories get no second
                // column.
                if (itemBase.aov == Stage.F)
                {
                    UIShow.Options.strContent2 = Singleton<BagManager>.Instance.GetEquippedDescription(itemBase.apg, true);
                }
                else if (itemBase.aov == Stage.e)
                {
                    UIShow.Options.strContent2 = Singleton<BagManager>.Instance.GetSlotDescription(bagItem, itemBase, true);
                }
                UIShow.Options.contentPivot2 = UIWidget.WidgetPivot.Left;

                // In normal mode, use and sell are offered only outside a fight, and chat is
                // offered every time. Use and sell share one callback string and differ only in
                // label. Sell is enabled only when ape is non-zero, and onSellItem uses the same
                // ape as the unit price. Each option passes bagItem.aab, which the handlers look
                // up with GetSlot.
                if (m_bagLocker == null)
                {
                    if (!MonoSingleton<FightMng>.Instance.IsFighting)
                    {
                        if (itemBase.aov == Stage.F ||
                            itemBase.aov == Stage.e)
                        {
                            // 使用装备 装备卡牌
                            UIShow.Options.addOption(StringTable.GetString215(),
                                                base.gameObject,
                                                StringTable.GetString216(),
                                                bagItem.aab,
                                                Singleton<BagManager>.Instance.CanUse(bagItem));
                        }
                        else
                        {
                            // 使用物品
                            UIShow.Options.addOption(StringTable.GetString217(),
                                                base.gameObject,
                                                StringTable.GetString216(),
                                                bagItem.aab,
                                                Singleton<BagManager>.Instance.CanUse(bagItem));
                        }
                        // 出售物品
                        UIShow.Options.addOption(StringTable.GetString218(),
                                            base.gameObject,
                                            StringTable.GetString219(),
                                            bagItem.aab,
                                            itemBase.ape != 0);
                    }
                    // 发送聊天
                    UIShow.Options.addOption(StringTable.GetString220(),
                                        base.gameObject,
                                        StringTable.GetString221(),
                                        bagItem.aab,
                                        true);
                }
                else
                {
                    // Locker mode offers a single hand-over option. It is enabled only when the
                    // locker's Accepts check passes for this item and its template.
                    UIShow.Options.addOption(StringTable.GetString222(),
                                        base.gameObject,
                                        StringTable.GetString223(),
                                        bagItem.aab,
                                        m_bagLocker.Accepts(bagItem, itemBase));
                }

                IBaseUI<UIShow>.simpleShow();
            }
            else
            {
                m_selectedEffect.reset(null, SelectedEffect.A.eNormal);
            }
        }
        else
        {
            m_selectedEffect.reset(null, SelectedEffect.A.eNormal);
        }
    }
    //--------------------------------
    public ItemSlot getFirstSlotByID(UInt16 itemID)
    {
        // Only the twenty slots of the page being shown are searched, in grid order. The method
        // returns null if no slot on that page holds the id.
        foreach (ItemSlot itemSlot in m_listItemSlot)
        {
            if (itemSlot.item != null &&
                itemSlot.item.aaa == itemID)
            {
                return itemSlot;
            }
        }

        return null;
    }
    //--------------------------------
    public override void onLocalProtocol(ResultCode stype, object[] param)
    {
        // Events are dropped while the window is hidden.
        if (!isShow()) return;

        switch (stype)
        {
            case ResultCode.BagRefresh:
                {
                    //背包道具解锁
                    reset(m_curBagType, m_curBagPage);
                }
                break;
            // param[0] must be the changed ItemInstance; its aab is treated as a global index, so
            // only that slot is redrawn, and only if it is on the shown page.
            case ResultCode.BagSlotRefresh:
                {
                    //背包道具更新
                    ItemInstance bagItemTmp = (ItemInstance)param[0];
                    refreshItemSlotGlobalIndex(bagItemTmp.aab);
                }
                break;
            case ResultCode.MoneyRefresh:
                {
                    //主角属性改变
                    resetOther();
                }
                break;
        }
    }
    //--------------------------------
    void onClose()
    {
        hide();
    }
    //--------------------------------
    void onSelectTab(int tabIndex)
    {
        // Switching tabs always lands on the first page and keeps the current locker.
        reset((Route)(System.Byte)tabIndex, Scope.R0, m_bagLocker);

        //如果时装背包被打开,但是当前的界面不是时装界面,则切换到时装界面
        //如果道具背包被打开,但是当前的界面不是休息界面,则切换到休息界面
        if (m_curBagType == Route.cFashion &&
            IBaseUI<UIRoleInfo>.isSimpleShow() &&
            MonoSingleton<UIRoleInfo>.Instance.m_curTab != UIRoleInfo.TabKind.RoleView)
        {
            MonoSingleton<UIRoleInfo>.Instance.reset(MonoSingleton<UIRoleInfo>.Instance.m_roleInfo, UIRoleInfo.TabKind.RoleView, true);
        }
        else if (m_curBagType == Route.cItem &&
                    IBaseUI<UIRoleInfo>.isSimpleShow() &&
                    MonoSingleton<UIRoleInfo>.Instance.m_curTab != UIRoleInfo.TabKind.PetView)
        {
            MonoSingleton<UIRoleInfo>.Instance.reset(MonoSingleton<UIRoleInfo>.Instance.m_roleInfo, UIRoleInfo.TabKind.PetView, true);
        }
    }
    //--------------------------------
    void onSelectPage(int pageIndex)
    {
        // A page at or beyond the unlocked count prompts the player to buy the next page. The
        // price is PrimaryRates[bagPageCount], the first locked page, so with 2 unlocked pages,
        // clicking page 3 or page 4 both quote PrimaryRates[2].
        int bagPageCount = Singleton<BagManager>.Instance.GetKindPageCount(m_curBagType);
        if (pageIndex >= bagPageCount)
        {
            UIMsgbox.Instance.reset();
            UIMsgbox.Instance.style = UIMsgbox.MsgboxStyle.OK_CANCEL_BTN;
            UIMsgbox.Instance.strContent = string.Format(StringTable.GetString224(),
                                                    Singleton<LinkTextFormatter>.Instance.FormatTimedValue(Singleton<Stash>.Instance.PrimaryRates[bagPageCount], false));
            UIMsgbox.Instance.callbackObj = base.gameObject;
            UIMsgbox.Instance.callbackFun = StringTable.GetString225();
            // The same Endpoint is stored as the callback parameter, and callbackOnExtendBag reads
            // it back to check affordability.
            UIMsgbox.Instance.callbackParam = Singleton<Stash>.Instance.PrimaryRates[bagPageCount];
            UIMsgbox.Instance.owner = base.gameObject;
            IBaseUI<UIMsgbox>.simpleShow();

            // The tab is snapped back to the current page because the locked page was not opened.
            m_bagPage.setSelectIndex((System.Byte)m_curBagPage, false);
        }
        else
        {
            reset(m_curBagType, (Scope)(System.Byte)pageIndex, m_bagLocker);
        }
    }
    //--------------------------------
    void callbackOnExtendBag(UIMsgbox.MsgboxResult result)
    {
        // Nothing is sent unless OK was pressed and checkMoneyCostEnoughEx passes for the quoted
        // price.
        if (result.bOK)
        {
            if (!MonoSingleton<UIShare>.Instance.checkMoneyCostEnoughEx((Endpoint)result.callBackParam, string.Empty))
            {
                return;
            }

            // Sub-action byte 4 is sent with a zero slot and count. The other sub-actions on
            // CommandCode.ax in this class are 0 from onSortout, 1 from onUseItemOK and 2 from
            // onSellItemOK.
            MonoSingleton<NetMng>.Instance.m_tcpSession.Send(CommandCode.ax,
                                            MonoSingleton<NetMng>.Instance.CurServerTime32,
                                            (byte)4,
                                            (byte)0,
                                            (UInt16)0);
        }
    }
    //--------------------------------
    void onUseItem(int gridIndex)
    {
        ItemInstance bagItem = Singleton<BagManager>.Instance.GetSlot(gridIndex);
        // Both the bag item and its template must exist, or the click does nothing.
        if (bagItem == null) return;

        ItemTemplate itemBase = Singleton<TableLoader>.Instance.GetRow<ItemTemplate>(bagItem.aaa);
        if (itemBase == null) return;

        // A stack of exactly one, or a template whose aox is Depth.a, is used at once with count
        // 1. Every other item opens a quantity dialog first.
        if (bagItem.aag == 1)
        {
            onUseItemOK(new object[] { gridIndex, 1 });
            return;
        }

        if (itemBase.aox == Depth.a)
        {
            onUseItemOK(new object[] { gridIndex, 1 });
        }
        else
        {
            UIInputNum.Instance.reset();
            UIInputNum.Instance.title = StringTable.GetString226();
            UIInputNum.Instance.content = Singleton<BagManager>.Instance.BuildItemName(bagItem, itemBase, true);
            UIInputNum.Instance.item = bagItem;

            int add, mul;
            // The template is queried for Frame.T and then Frame.U, and a negative add becomes the
            // per-unit cost in the dialog: an add of -50 gives a price of 50. U is checked second,
            // so when both are negative, U's flag and price are kept.
            itemBase.a(Frame.T, out add, out mul);
            if (add < 0)
            {
                UIInputNum.Instance.useCostFlag = Priority2.a;
                UIInputNum.Instance.useCostSinglePrice = (uint)-add;
            }

            itemBase.a(Frame.U, out add, out mul);
            if (add < 0)
            {
                UIInputNum.Instance.useCostFlag = Priority2.b;
                UIInputNum.Instance.useCostSinglePrice = (uint)-add;
            }

            // The quantity runs from 1 to the stack's aag and starts at 1; gridIndex is handed to
            // the dialog as its callback parameter.
            UIInputNum.Instance.minVal = 1;
            UIInputNum.Instance.maxVal = bagItem.aag;
            UIInputNum.Instance.startVal = 1;
            UIInputNum.Instance.owner = base.gameObject;
            UIInputNum.Instance.callbackObj = base.gameObject;
            UIInputNum.Instance.callbackFun = StringTable.GetString227();
            UIInputNum.Instance.callbackParam = gridIndex;
            IBaseUI<UIInputNum>.simpleShow();
        }
    }
    //--------------------------------
    void onUseItemOK(System.Object[] p)
    {
        // p is {gridIndex, count}; onUseItem builds it directly for the single-item path.
        int gridIndex = (int)p[0];
        int itemCount = (int)p[1];

        ItemInstance bagItem = Singleton<BagManager>.Instance.GetSlot(gridIndex);
        // HasEnoughMaterials is checked for the item id and count before anything is sent; if it
        // fails, nothing is sent.
        if (!Singleton<BagManager>.Instance.HasEnoughMaterials(bagItem.aaa, itemCount, true))
        {
            return;
        }

        // The global index goes out as one byte and the count as a UInt16.
        MonoSingleton<NetMng>.Instance.m_tcpSession.Send(CommandCode.ax,
                                        MonoSingleton<NetMng>.Instance.CurServerTime32,
                                        (byte)1,
                                        (byte)gridIndex,
                                        (UInt16)itemCount);
    }
    //--------------------------------
    void onSellItem(int gridIndex)
    {
        ItemInstance bagItem = Singleton<BagManager>.Instance.GetSlot(gridIndex);
        ItemTemplate itemBase = Singleton<TableLoader>.Instance.GetRow<ItemTemplate>(bagItem.aaa);

        UIInputNum.Instance.reset();
        UIInputNum.Instance.title = StringTable.GetString228();

        UIInputNum.Instance.content = Singleton<BagManager>.Instance.BuildItemName(bagItem, itemBase, true);
        UIInputNum.Instance.item = bagItem;
        // The unit price is the template's ape, and this dialog starts at the whole stack, unlike
        // the use dialog, which starts at 1.
        UIInputNum.Instance.singlePrice = itemBase.ape;
        UIInputNum.Instance.minVal = 1;
        UIInputNum.Instance.maxVal = bagItem.aag;
        UIInputNum.Instance.startVal = bagItem.aag;
        UIInputNum.Instance.owner = base.gameObject;
        UIInputNum.Instance.callbackObj = base.gameObject;
        UIInputNum.Instance.callbackFun = StringTable.GetString229();
        UIInputNum.Instance.callbackParam = gridIndex;
        IBaseUI<UIInputNum>.simpleShow();
    }
    //--------------------------------
    void onSellItemOK(System.Object[] p)
    {
        int gridIndex = (int)p[0];
        int itemCount = (int)p[1];

        // The chosen count is sent with sub-action 2 without any further client-side check.
        MonoSingleton<NetMng>.Instance.m_tcpSession.Send(CommandCode.ax,
                                        MonoSingleton<NetMng>.Instance.CurServerTime32,
                                        (byte)2,
                                        (byte)gridIndex,
                                        (UInt16)itemCount);
    }
    //--------------------------------
    void onItemSendChat(int gridIndex)
    {
        ItemInstance bagItem = Singleton<BagManager>.Instance.GetSlot(gridIndex);
        if (bagItem != null)
        {
            // The chat window is opened first if it is not showing, then given bagItem.A().
            if (!IBaseUI<UIChat>.isSimpleShow())
            {
                IBaseUI<UIChat>.simpleShow();
            }
            MonoSingleton<UIChat>.Instance.sendItemToChat(bagItem.A());
        }
    }
    //--------------------------------
    void onSendItemToLocker(int gridIndex)
    {
        // Hands the item at the global index to the locker through Broadcast; outside locker mode
        // the call has no effect.
        if (m_bagLocker != null)
        {
            m_bagLocker.Broadcast(Singleton<BagManager>.Instance.GetSlot(gridIndex));
        }
    }
    //--------------------------------
    void onSortout()
    {
        // Sorting has a 30-second client-side cooldown. Clicks are ignored until the overlay
        // reports full progress, and the cooldown restarts before the request goes out.
        if (m_sortoutCDEffect.getProcess() < 1.0f) return;
        m_sortoutCDEffect.reset(m_sortoutBtnBack, 30f, 0);

        MonoSingleton<NetMng>.Instance.m_tcpSession.Send(CommandCode.ax,
                                        MonoSingleton<NetMng>.Instance.CurServerTime32,
                                        (byte)0,
                                        (byte)0,
                                        (UInt16)0);
    }
    //--------------------------------
    void onCardUpgrade()
    {
        // UICardForge's reset reopens this bag in locker mode, with itself as the locker's owner.
        IBaseUI<UICardForge>.simpleShow();
    }
    //--------------------------------
    void onClickItem(ItemSlot item)
    {
        int gridIndex;
        Route bagType;
        Scope bagPage;

        // Empty slots are ignored. The item's global index is resolved, and it is selected only if
        // it belongs to the page being shown. Here gridIndex receives the local index.
        if (item.item != null)
        {
            if (Singleton<BagManager>.Instance.TryResolveIndex((int)item.item.aab,
                                out gridIndex,
                                out bagType,
                                out bagPage))
            {
                if (bagType == m_curBagType &&
                    bagPage == m_curBagPage)
                {
                    selectItem(gridIndex);
                }
            }
        }
    }
    //--------------------------------
    void onCheckAutoSaleSetting(bool check)
    {
        // The enable flag is stored either way. Checking it also opens the panel with each box
        // loaded from its Scale2 bit; for example, the debris box is checked when Scale2.a is set
        // in AutoUseFilter. AccountStore's B() is called afterwards, as after every settings
        // change in this class.
        Singleton<BagManager>.Instance.AutoUseEnabled = check;

        if (check)
        {
            m_autoSaleSettingPanel.SetActive(true);

            m_checkAutoSaleDebris.setChecked((Singleton<BagManager>.Instance.AutoUseFilter & Scale2.a) == Scale2.a, false);
            m_checkAutoSaleMedicine.setChecked((Singleton<BagManager>.Instance.AutoUseFilter & Scale2.B) == Scale2.B, false);
            m_checkAutoSaleNormalCard.setChecked((Singleton<BagManager>.Instance.AutoUseFilter & Scale2.b) == Scale2.b, false);
            m_checkAutoSaleExcelCard.setChecked((Singleton<BagManager>.Instance.AutoUseFilter & Scale2.C) == Scale2.C, false);
        }
        else
        {
            m_autoSaleSettingPanel.SetActive(false);
        }
        Singleton<AccountStore>.Instance.B();
    }
    //--------------------------------
    void onCloseAutoSaleSetting()
    {
        // Each box sets or clears exactly one Scale2 bit, so those four bits end up matching the
        // panel and any other bits of AutoUseFilter are left unchanged.
        m_autoSaleSettingPanel.SetActive(false);

        if (m_checkAutoSaleDebris.isChecked)
        {
            Singleton<BagManager>.Instance.AutoUseFilter |= Scale2.a;
        }
        else
        {
            Singleton<BagManager>.Instance.AutoUseFilter &= ~Scale2.a;
        }

        if (m_checkAutoSaleMedicine.isChecked)
        {
            Singleton<BagManager>.Instance.AutoUseFilter |= Scale2.B;
        }
        else
        {
            Singleton<BagManager>.Instance.AutoUseFilter &= ~Scale2.B;
        }

        if (m_checkAutoSaleNormalCard.isChecked)
        {
            Singleton<BagManager>.Instance.AutoUseFilter |= Scale2.b;
        }
        else
        {
            Singleton<BagManager>.Instance.AutoUseFilter &= ~Scale2.b;
        }

        if (m_checkAutoSaleExcelCard.isChecked)
        {
            Singleton<BagManager>.Instance.AutoUseFilter |= Scale2.C;
        }
        else
        {
            Singleton<BagManager>.Instance.AutoUseFilter &= ~Scale2.C;
        }

        Singleton<AccountStore>.Instance.B();
    }
}
