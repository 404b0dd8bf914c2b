/*
 * Shows one stash page as a 5×5 grid of item slots next to the bag, which opens with filters that
 * leave out one item category. reset selects the page, fills the grid, opens the bag, and shows
 * page locks and tabs based on the owned page count and VIP level. Local events refresh either the
 * whole page or a single slot given by its global index. Clicking an item opens a tooltip, a
 * locked tab offers to buy the next page, and sorting, depositing, withdrawing and buying all go
 * to the server as one stash command with different sub-codes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using App.Codecs;
using App.Display;
using App.Net;
using App.PetPlacement;
using Game;
using StringResources;

[AddComponentMenu("Scripts/GUI/Single/UIStash")]
public class UIStash : IBaseUI<UIStash>
{
    /// <summary>
    /// A fixed set of 25 slots reused for every page; a slot's index in this list is its local
    /// index on the page.
    /// </summary>
    List<ItemSlot> m_listItemSlot = new List<ItemSlot>(); // 仓库格子

    public UIGroupSelectTab m_page;                // 页选中

    SelectedEffect m_selectedEffect;

    public GameObject[] m_pageLockFlag;
    public Transform m_itemSlotParent;      // 格子父亲
    public UISprite m_itemSlotBack;         // 格子背景
    public UILabel m_capcityText;

    public UIButtonMessage m_sortoutBtn;
    public UISprite m_sortoutBtnBack;       // 整理按钮背景
    SkillCDEffect m_sortoutCDEffect;        // 整理cd

    /// <summary>
    /// Page whose contents the grid shows; global slot updates for other pages are ignored.
    /// </summary>
    Tag m_curPage;      // 当前仓库页

    protected override void Awake()
    {
        base.Awake();

        // Lays out slots in rows of five, 66 units apart, with rows going downward: slot 7 is row
        // 1, column 2, at (132, -66).
        for(int i = 0; i < 25; i++)
        {
            int line = i / 5;
            int col = i % 5;
            ItemSlot slot = ItemSlot.dynamicCreate(null,
                                                   null,
                                                   m_itemSlotBack.depth,
                                                   false,
                                                   m_itemSlotParent,
                                                   new Vector3(col * 66, -line * 66, 0f),
                                                   Vector3.one,
                                                   gameObject,
                                                   StringTable.GetString207(),
                                                   StringTable.GetString208(),
                                                   null);
            m_listItemSlot.Add(slot);
        }

        m_selectedEffect = SelectedEffect.createParticle(null, StringTable.GetString183());

        // Cooldown effect for the sort button; it is created without a target and attached to the
        // button background when sorting starts.
        m_sortoutCDEffect = SkillCDEffect.create((UISprite)null, 0f, 0f, StringTable.GetString209());
    }

    void Start()
    {
        UIManager.instance.regeditSceneReleaseUI(gameObject);
        UIManager.instance.regeditLocalEvent(this);
    }

    /// <summary>
    /// Takes an optional page as the first parameter, read as a byte and cast to Tag; without one
    /// it opens the first page.
    /// </summary>
    public override void reset(params object[] _params)
    {
        Tag type = Tag.ePage0;
        if (_params != null && _params.Length > 0)
        {
            type = (Tag)(byte)_params[0];
        }

        // 重置页面选中
        m_page.setSelectIndex((byte)type, false);
        // Reads the page back from the tab group instead of using the requested value directly.
        m_curPage = (Tag)(byte)m_page.getCurSelectIndex();

        // 刷新所有格子
        refreshAllItemSlot();

        // 选中物品显示属性
        selectItem(-1);

        // 显示背包
        Route bagType = Route.Role;
        // Keeps the bag on its current type and page when it is already shown; otherwise it opens
        // the role bag on its default page.
        Scope page = Scope.Page;
        if (IBaseUI<UIBag>.isSimpleShow())
        {
            bagType = MonoSingleton<UIBag>.instance.m_curBagType;
            page = MonoSingleton<UIBag>.instance.m_curBagPage;
        }
        // Three filters on layers 1, 3 and 2, each excluding the MyItem category, limit what the
        // bag lists while the stash is open.
        FilterGroup wants = new FilterGroup();
        wants.OwnerObject = gameObject;
        ItemFilter filter1 = new ItemFilter();
        filter1.ValueFilter = Layer.Layer1;
        filter1.ExcludeCategory = Stage.MyItem;
        wants.Filters.Add(filter1);
        ItemFilter filter2 = new ItemFilter();
        filter2.ValueFilter = Layer.Layer3;
        filter2.ExcludeCategory = Stage.MyItem;
        wants.Filters.Add(filter2);
        ItemFilter filter3 = new ItemFilter();
        filter3.ValueFilter = Layer.Layer2;
        filter3.ExcludeCategory = Stage.MyItem;
        wants.Filters.Add(filter3);
        IBaseUI<UIBag>.simpleShow(bagType, page, wants, true);

        // 仓库页锁
        int rolePage = Singleton<Stash>.instance.GetPageCount();
        // Up to four lock flags; a flag shows for every page index at or beyond the owned page
        // count, so with 2 owned pages, flags 2 and 3 show.
        for (int i = 0; i < 4; i++)
        {
            m_pageLockFlag[i].SetActive(i >= rolePage);
        }

        // 按VIP等级开启页签
        int nGold = Singleton<ActivityRewards>.instance.GetCurrentVipLevel().level;
        // Tab i (1 to 3) is visible only when the VIP level exceeds i, and the tab bar shifts 22
        // units left per extra visible tab: level 3 shows tabs 0 to 2 at x -44.
        m_page.m_listItem[1].gameObject.SetActive(nGold > 1);
        m_page.m_listItem[2].gameObject.SetActive(nGold > 2);
        m_page.m_listItem[3].gameObject.SetActive(nGold > 3);

        if(nGold <= 1)
        {
            m_page.m_cachedTransform.localPosition = new Vector3(0f, -155f, 0f);
        }
        else if (nGold == 2)
        {
            m_page.m_cachedTransform.localPosition = new Vector3(-22f, -155f, 0f);
        }
        else if(nGold == 3)
        {
            m_page.m_cachedTransform.localPosition = new Vector3(-44f, -155f, 0f);
        }
        else
        {
            m_page.m_cachedTransform.localPosition = new Vector3(-66f, -155f, 0f);
        }
    }

    public void refreshAllItemSlot()
    {
        for(int i = 0; i < 25; i++)
            refreshItemSlotLocalIndex(i);
    }

    public void refreshItemSlotGlobalIndex(int _iGlobalIndex)
    {
        int nLocalIndex;
        Tag eBag;
        // The global index is mapped to a page and a local index, and only slots on the current
        // page are redrawn.
        if (Singleton<Stash>.instance.FromSlotIndex(_iGlobalIndex, out nLocalIndex, out eBag) && eBag == m_curPage)
            refreshItemSlotLocalIndex(nLocalIndex);
    }

    public void refreshItemSlotLocalIndex(int _iLocalIndex)
    {
        // Local indices outside 0 to 24 are ignored.
        if (_iLocalIndex < 0 || _iLocalIndex >= 25)
            return;

        ItemInstance item = null;
        ItemTemplate system = null;
        string strOtherIcon = null;
        // Slots that are not valid on this page get a different overlay icon and no item.
        if (Singleton<Stash>.instance.IsValidPageSlot(_iLocalIndex, m_curPage))
        {
            item = Singleton<Stash>.instance.GetSlotByPage(_iLocalIndex, m_curPage);
            if (item != null)
                system = Singleton<TableLoader>.instance.GetRow<ItemTemplate>(item.templateId);
            strOtherIcon = StringTable.GetString210();
        }
        else
        {
            strOtherIcon = StringTable.GetString208();
        }
        m_listItemSlot[_iLocalIndex].setData(item,
                                             system,
                                             strOtherIcon);

        // Any redraw drops the selection highlight and refreshes the capacity text.
        m_selectedEffect.reset(null, SelectedEffect.EType.eNormal);

        resetOther();
    }

    public void resetOther()
    {
        // The capacity label picks its level from used over unlocked slots: 28 of 32 is 0.875 and
        // gets the near-full text, while 32 of 32 gets the full text.
        int current = Singleton<Stash>.instance.GetUsedSlotCount();
        int max = Singleton<Stash>.instance.GetUnlockedSlotCount();
        string kind = StringTable.GetString211();
        float fDeltaContent = (float)current / max + float.Epsilon;
        if (fDeltaContent >= 1f)
            kind = StringTable.GetString212();
        else if (fDeltaContent >= 0.875f)
            kind = StringTable.GetString213();
        m_capcityText.text = string.Format(StringTable.GetString214(), kind, current, max);
    }

    public void selectItem(int _iLocalIndex)
    {
        // reset calls this with -1; when no item comes back, only the highlight is cleared.
        ItemInstance item = Singleton<Stash>.instance.GetSlotByPage(_iLocalIndex, m_curPage);
        if (item != null)
        {
            m_selectedEffect.reset(m_listItemSlot[_iLocalIndex].icon, SelectedEffect.EType.eNormal);
            ItemTemplate system = Singleton<TableLoader>.instance.GetRow<ItemTemplate>(item.templateId);
            UIShow.instance.reset();
            UIShow.instance.strContent = Singleton<BagManager>.instance.BuildDescription(item, system, false, false, false);
            UIShow.instance.attachTarget = m_back;
            // The second tooltip block depends on the category: MyItem items show the equipped
            // description for their subtype, and equipment shows its slot description.
            if (system.category == Stage.MyItem)
                UIShow.instance.strContent2 = Singleton<BagManager>.instance.GetEquippedDescription(system.subType, true);
            else if(system.category == Stage.Equipment)
                UIShow.instance.strContent2 = Singleton<BagManager>.instance.GetSlotDescription(item, system, true);
            UIShow.instance.contentPivot2 = UIWidget.WidgetPivot.Left;
            // The tooltip option carries the item's slot index back to this object.
            UIShow.instance.addOption(StringTable.GetString607(), gameObject, StringTable.GetString608(), item.slotIndex, true);

            IBaseUI<UIShow>.simpleShow();
        }
        else
        {
            // 无Item
            m_selectedEffect.reset(null, SelectedEffect.EType.eNormal);
        }
    }
	
	public override void onLocalProtocol(ResultCode _eProtocol, object[] _params)
    {
        if (!isShow())
            return;

        switch (_eProtocol)
        {
            // A full refresh keeps the current page; a slot refresh gets the global index as a
            // boxed byte.
            case ResultCode.REFRESH_STASH:
                reset(m_curPage);
                break;
            case ResultCode.REFRESH_STASH_SLOT:
                refreshItemSlotGlobalIndex((byte)_params[0]);
                break;
        }
    }

#region ui event
    /// <summary>
    /// The handlers below are not called within this class; UI messages reach them.
    /// </summary>
    void onClose()
    {
        hide();
    }

    void onSelectPage(int _iSelectIndex)
    {
        int nHave = Singleton<Stash>.instance.GetPageCount();
        // Choosing a page beyond the owned count offers to buy the next page, priced from
        // SecondaryRates at index nHave whichever locked tab was clicked, and the tab selection
        // returns to the current page.
        if (_iSelectIndex >= nHave)
        {
            // 提出是否开启
            UIMsgbox.instance.reset();
            UIMsgbox.instance.style = UIMsgbox.MsgboxStyle.OK_CANCEL_BTN;
            UIMsgbox.instance.strContent = string.Format(StringTable.GetString609(),
                                                            Singleton<LinkTextFormatter>.instance
                                                            .FormatTimedValue(Singleton<Stash>.instance.SecondaryRates[nHave], false));
            UIMsgbox.instance.callbackObj = gameObject;
            UIMsgbox.instance.callbackFun = StringTable.GetString610();
            UIMsgbox.instance.callbackParam = Singleton<Stash>.instance.SecondaryRates[nHave];
            UIMsgbox.instance.owner = gameObject;

            IBaseUI<UIMsgbox>.simpleShow();

            // 重置页面选中
            m_page.setSelectIndex((byte)m_curPage, false);
        }
        else
        {
            reset((Tag)(byte)_iSelectIndex);
        }
    }

    /// <summary>
    /// The buy request, sub-code 3, is sent only after OK and a passing money check.
    /// </summary>
    void callbackOnExtendStash(UIMsgbox.MsgboxResult _arg)
    {
        if (_arg.bOK)
        {
            // 检测钱够
            if (!MonoSingleton<UIShare>.instance.checkMoneyCostEnoughEx((Endpoint)_arg.callBackParam, string.Empty))
                return;

            NetMng.instance.m_tcpSession.Send(CommandCode.SCStash, (byte)3, (byte)0);
        }
    }

    void onClickItem(ItemSlot _slot)
    {
        int nLocalIndex;
        Tag eBag;
        // Ignores empty slots and items whose global index does not map to the current page.
        if (_slot.item == null
            ||!Singleton<Stash>.instance.FromSlotIndex((int)_slot.item.slotIndex, out nLocalIndex, out eBag)
            || eBag != m_curPage)
            return;

        // 左侧显示道具属性
        selectItem(nLocalIndex);
    }

    void onSortout()
    {
        // Sorting is allowed only after the previous 30-second cooldown has finished; the new
        // cooldown starts before the request is sent.
        if (m_sortoutCDEffect.getProcess() < 1f)
            return;

        m_sortoutCDEffect.reset(m_sortoutBtnBack, 30f);                                                                                     // 模拟整理cd
        NetMng.instance.m_tcpSession.Send(CommandCode.SCStash, (byte)0, (byte)0);
    }

    void onRecvItemFromBag(ItemInstance _item)
    {
        // Depositing uses sub-code 1 with the item's slotIndex.
        NetMng.instance.m_tcpSession.Send(CommandCode.SCStash, (byte)1, _item.slotIndex);
    }

    void onGetOutItem(int _iIndexGlobal)
    {
        // Withdrawing uses sub-code 2, sending the global stash index as a single byte.
        NetMng.instance.m_tcpSession.Send(CommandCode.SCStash, (byte)2, (byte)_iIndexGlobal);
    }
#endregion
}
