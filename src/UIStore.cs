/*
 * Drives the store panel. reset picks a store kind and shows a loading state until StoreController
 * reports the data ready. It then filters the StoreItemData table by kind and by the player's akn,
 * and lays out a pooled grid of StoreMenuItem entries. Clicking an entry either starts a platform
 * purchase or opens a UIShow detail popup, optionally with a rotatable 3D preview. Purchases and
 * gifts are confirmed through UIMsgbox or UIPopMenu, and on OK both send the same network command,
 * with mode 1 or mode 2. While the panel is visible, local protocol events refresh the currency
 * label or rebuild the whole panel.
 */
using System.Collections.Generic;
using App.Codecs;
using App.Net;
using App.PetPlacement;
using Game;
using StringResources;
using UnityEngine;

[AddComponentMenu("Scripts/GUI/Single/UIStore")]
public class UIStore : IBaseUI<UIStore>
{
    /// <summary>
    /// Shared by purchase and gift requests; the first payload value, 1 in callbackOnBuy and 2 in
    /// callbackOnPresentResult, tells them apart.
    /// </summary>
    private const CommandCode StoreBuyCommand = (CommandCode)88;

    /// <summary>
    /// Pool of list entries; resetStoreList only grows it and hides the surplus, so entries are
    /// reused across tab switches.
    /// </summary>
    private List<StoreMenuItem> m_listStoreMenu = new List<StoreMenuItem>();
    public UILabel m_loadWait;
    public UIGroupSelectTab m_storeTab;
    public UIDraggablePanel m_storeItemListPanel;
    public Transform m_storeItemParent;
    public UILabel m_ingot;
    public UISprite m_posterBack;
    public UISprite m_poster;
    public GameObject m_groupRoleView;
    public Transform m_roleViewParent;
    /// <summary>
    /// Preview model for the selected item, or null when none is shown; clearModels restores null
    /// and onRightPanelDrag checks the transform before rotating.
    /// </summary>
    private GameObject m_roleView;
    private Transform m_roleViewTrans;

    protected override void Awake()
    {
        base.Awake();
        // The selection highlight is created once here; onClickStoreMenu moves it to the clicked
        // entry and reset clears it.
        this.m_selectedEffect = SelectedEffect.create(null, new string[] { StringTable.ft() }, SelectedEffect.A.eNormal);
    }

    private void Start()
    {
        MonoSingleton<UIManager>.Instance.regeditSceneReleaseUI(base.gameObject);
        // Registering for local events is what lets onLocalProtocol receive the money and store
        // refresh codes.
        MonoSingleton<UIManager>.Instance.regeditLocalEvent(this);
    }

    private void clearModels()
    {
        if (this.m_roleView != null)
        {
            // Unity does not destroy a mesh together with its GameObject, so the shared mesh is
            // destroyed first; only a renderer on the model's root object is found here.
            SkinnedMeshRenderer component = this.m_roleView.GetComponent<SkinnedMeshRenderer>();
            if (component != null)
            {
                Object.Destroy(component.sharedMesh);
            }
            Object.Destroy(this.m_roleView);
            // Clearing both references stops onRightPanelDrag from rotating a destroyed model.
            this.m_roleView = null;
            this.m_roleViewTrans = null;
        }
    }

    /// <summary>
    /// Returns, in the table's enumeration order, the keys of store rows whose apt equals
    /// m_curStoreKind. Items with aov Stage.E are dropped when their apc is nonzero and differs
    /// from the local player's akn. An apc of 0 therefore keeps the item for every player, and an
    /// apc equal to akn keeps it as well.
    /// </summary>
    private List<ushort> filterStoreID(Stride kind)
    {
        Flags profession = MonoSingleton<SceneMng>.Instance.m_localPlayer.m_roleInfo.amf.akn;
        List<ushort> storeIds = new List<ushort>();
        Dictionary<ushort, StoreItemData> storeItems = Singleton<TableLoader>.Instance.GetTable<StoreItemData>();
        foreach (KeyValuePair<ushort, StoreItemData> pair in storeItems)
        {
            if (pair.Value.apt == this.m_curStoreKind)
            {
                ItemTemplate item = Singleton<TableLoader>.Instance.GetRow<ItemTemplate>(pair.Value.a);
                if (item.aov == Stage.E && item.apc != 0 && item.apc != profession)
                {
                    continue;
                }
                storeIds.Add(pair.Key);
            }
        }
        return storeIds;
    }

    /// <summary>
    /// Runs three checks and stops silently at the first one that fails; the request itself is only
    /// sent from callbackOnBuy, once the message box returns OK.
    /// </summary>
    private void onBuy(StoreMenuItem menuItem)
    {
        StoreItemData storeItem = Singleton<TableLoader>.Instance.GetRow<StoreItemData>(menuItem.storeItemID);
        if (storeItem == null)
        {
            return;
        }
        if (!Singleton<BagManager>.Instance.HasEnoughCost(default(Route), storeItem.a, true))
        {
            return;
        }
        if (!MonoSingleton<UIShare>.Instance.checkItemElementSex(storeItem.a, StringTable.fK()))
        {
            return;
        }
        if (!MonoSingleton<UIShare>.Instance.checkMoneyCostEnough(storeItem.apu, storeItem.apv, string.Empty))
        {
            return;
        }
        UIMsgbox.Instance.reset();
        UIMsgbox.Instance.style = UIMsgbox.MsgboxStyle.OK_CANCEL_BTN;
        // The prompt shows the row's aqa and its price, formatted from the same apu/apv pair that
        // checkMoneyCostEnough just checked.
        UIMsgbox.Instance.strContent = string.Format(StringTable.fZ(), storeItem.aqa, Singleton<LinkTextFormatter>.Instance.FormatByUnit(storeItem.apu, storeItem.apv, false));
        UIMsgbox.Instance.callbackObj = base.gameObject;
        UIMsgbox.Instance.callbackFun = StringTable.fz();
        // The table key travels through the message box; callbackOnBuy casts callBackParam back to
        // ushort, so the value set here must stay a ushort.
        UIMsgbox.Instance.callbackParam = menuItem.storeItemID;
        UIMsgbox.Instance.owner = base.gameObject;
        UIMsgbox.Instance.contentLineWidth = 0;
        UIMsgbox.Instance.contentLeft = true;
        IBaseUI<UIMsgbox>.simpleShow(new object[0]);
    }

    /// <summary>
    /// Gift flow. After the money check, each friend from SocialMng with a non-empty alp becomes a
    /// menu option carrying the store row and that friend's RoleData. callbackOnPresent later reads
    /// these as args[0] and args[1].
    /// </summary>
    private void onPresent(StoreMenuItem menuItem)
    {
        StoreItemData storeItem = Singleton<TableLoader>.Instance.GetRow<StoreItemData>(menuItem.storeItemID);
        if (storeItem == null)
        {
            return;
        }
        if (!MonoSingleton<UIShare>.Instance.checkMoneyCostEnough(storeItem.apu, storeItem.apv, string.Empty))
        {
            return;
        }
        UIPopMenu.Instance.reset();
        UIPopMenu.Instance.titleText = StringTable.GA();
        List<PackedDbId> friends = MonoSingleton<SocialMng>.Instance.checkSocialList(Switch.A, true);
        // If friends exist but none has a name, the menu ends up with only the closing option
        // added below.
        if (friends.Count > 0)
        {
            foreach (PackedDbId friendId in friends)
            {
                RoleInfoSync entry = Singleton<SceneRoleManager>.Instance.GetRoleEntry(friendId, false);
                if (!string.IsNullOrEmpty(entry.Data.alp))
                {
                    UIPopMenu.Instance.addOption(StringTable.fh() + entry.Data.alp, base.gameObject, StringTable.Ga(), new object[] { storeItem, entry.Data }, true, true, false);
                }
            }
        }
        else
        {
            // Placeholder for an empty friend list; it has no target object, so choosing it
            // triggers nothing in this class.
            UIPopMenu.Instance.addOption(StringTable.GB(), null, string.Empty, null, true, false, false);
        }
        // This final option is added in both cases.
        UIPopMenu.Instance.addOption(StringTable.Gb(), null, string.Empty, null, true, true, true);
        UIPopMenu.Instance.rowCount = 8;
        UIPopMenu.Instance.center = true;
        IBaseUI<UIPopMenu>.simpleShow(new object[0]);
    }

    /// <summary>
    /// Highlights the clicked entry and drops any old preview, then branches. For kind Stride.c it
    /// starts a platform purchase directly; for any other kind it opens the UIShow detail popup,
    /// with a 3D model when aqb is set.
    /// </summary>
    private void onClickStoreMenu(StoreMenuItem menuItem)
    {
        StoreItemData storeItem = Singleton<TableLoader>.Instance.GetRow<StoreItemData>(menuItem.storeItemID);
        if (storeItem == null)
        {
            return;
        }
        ItemTemplate item = Singleton<TableLoader>.Instance.GetRow<ItemTemplate>(storeItem.a);
        if (item == null)
        {
            return;
        }
        this.m_selectedEffect.reset(menuItem.back, SelectedEffect.A.eNormal);
        this.clearModels();
        if (storeItem.apt == Stride.c)
        {
            // This kind has no detail popup, so a click on a disabled entry is simply ignored.
            if (!menuItem.isBuyEnable)
            {
                return;
            }
            // The purchase string is built from the store row's A and the item's aou.
            MonoSingleton<PlatformMng>.Instance.Buy(string.Format(StringTable.fV(), storeItem.A, item.aou));
        }
        else
        {
            if (storeItem.aqb)
            {
                this.m_poster.gameObject.SetActive(false);
                this.m_groupRoleView.SetActive(true);
                // The preview is built from a fresh RoleData with only alv and some ame slots
                // filled; each slot index comes from an item's apg.
                RoleData roleData = new RoleData();
                roleData.alv = item.apd;
                // An item with aov Stage.F fills one slot with itself. Otherwise each effect of
                // kind Frame.u names another item, whose apg chooses the slot; ids with no table
                // row are skipped.
                if (item.aov == Stage.F)
                {
                    roleData.ame[(byte)item.apg].aaa = item.A;
                }
                else
                {
                    for (int i = 0; i < item.aor.Length; i++)
                    {
                        ItemEffectEntry effect = item.aor[i];
                        if (effect.a() == Frame.u)
                        {
                            // The effect value is truncated to ushort to form the item id.
                            ushort effectItemId = (ushort)effect.aao;
                            ItemTemplate effectItem = Singleton<TableLoader>.Instance.GetRow<ItemTemplate>(effectItemId);
                            if (effectItem != null)
                            {
                                roleData.ame[(byte)effectItem.apg].aaa = effectItemId;
                            }
                        }
                    }
                }
                this.m_roleView = Singleton<RoleEquipTable>.Instance.CreateModel(roleData);
                GameTime.A(this.m_roleView, this.m_roleViewParent.gameObject.layer);
                this.m_roleViewTrans = this.m_roleView.transform;
                // Parenting and then zeroing the local transform puts the model exactly on the
                // anchor, unrotated and at unit scale.
                this.m_roleViewTrans.parent = this.m_roleViewParent;
                this.m_roleViewTrans.localPosition = Vector3.zero;
                this.m_roleViewTrans.localRotation = Quaternion.identity;
                this.m_roleViewTrans.localScale = Vector3.one;
            }
            else
            {
                this.m_poster.gameObject.SetActive(true);
                this.m_groupRoleView.SetActive(false);
            }
            UIShow.Options.reset();
            UIShow.Options.attachTarget = this.m_posterBack;
            UIShow.Options.contentPivot = UIWidget.WidgetPivot.Left;
            UIShow.Options.contentPivot2 = UIWidget.WidgetPivot.Left;
            // The popup text starts from the item description; the sell window dates are appended
            // below, and strContent2 may carry a second description.
            UIShow.Options.strContent = Singleton<BagManager>.Instance.BuildDescription(null, menuItem.itemSlot.itemBase, false, true, false);
            if (menuItem.isSellReady)
            {
                // Both dates come from the row's apw and apx, converted from seconds by NetMng
                // with the same format.
                UIShow.Options.strContent += string.Format(StringTable.fv(), MonoSingleton<NetMng>.Instance.secondsToDate(storeItem.apw, StringTable.fW()), MonoSingleton<NetMng>.Instance.secondsToDate(storeItem.apx, StringTable.fW()));
            }
            else if (menuItem.isSellReady)
            {
                UIShow.Options.strContent += string.Format(StringTable.fw(), MonoSingleton<NetMng>.Instance.secondsToDate(storeItem.apw, StringTable.fW()), MonoSingleton<NetMng>.Instance.secondsToDate(storeItem.apx, StringTable.fW()));
            }
            // strContent2 is filled only for items with aov Stage.F, using the equipped item of
            // the same apg, or Stage.e, using the slot description.
            if (menuItem.itemSlot.itemBase != null)
            {
                if (menuItem.itemSlot.itemBase.aov == Stage.F)
                {
                    UIShow.Options.strContent2 = Singleton<BagManager>.Instance.GetEquippedDescription(menuItem.itemSlot.itemBase.apg, true);
                }
                else if (menuItem.itemSlot.itemBase.aov == Stage.e)
                {
                    UIShow.Options.strContent2 = Singleton<BagManager>.Instance.GetSlotDescription(menuItem.itemSlot.item, menuItem.itemSlot.itemBase, true);
                }
            }
            // When isMatchVip is false, a single always-enabled option replaces the two buttons.
            // Otherwise the buttons' enabled states follow isBuyEnable and isPresentEnable.
            if (menuItem.isMatchVip)
            {
                UIShow.Options.addOption(StringTable.FP(), base.gameObject, StringTable.fu(), menuItem, menuItem.isBuyEnable);
                UIShow.Options.addOption(StringTable.fX(), base.gameObject, StringTable.fx(), menuItem, menuItem.isPresentEnable);
            }
            else
            {
                UIShow.Options.addOption(StringTable.fY(), base.gameObject, StringTable.fy(), menuItem, true);
            }
            IBaseUI<UIShow>.simpleShow(new object[0]);
        }
    }

    private void onClose()
    {
        this.hide(new object[0]);
    }

    private void onSelectTab(int index)
    {
        // The tab index becomes a store kind, and the whole panel is rebuilt through reset.
        this.reset(new object[] { (Stride)(byte)index });
    }

    private void onViewVIP(StoreMenuItem menuItem)
    {
        IBaseUI<UIVIP>.simpleShow(new object[0]);
    }

    private void resetMonety()
    {
        // Shows BagManager's Gem amount; called from reset and on each MoneyRefresh event.
        this.m_ingot.text = Singleton<LinkTextFormatter>.Instance.FormatRank(Singleton<BagManager>.Instance.Gem);
    }

    /// <summary>
    /// Creates only the entries still missing, then lays out the first storeIds.Count entries in a
    /// two-column grid and hides the rest.
    /// </summary>
    private void resetStoreList(List<ushort> storeIds)
    {
        int count = storeIds.Count;
        int missing = count - this.m_listStoreMenu.Count;
        if (missing > 0)
        {
            for (int i = 0; i < missing; i++)
            {
                StoreMenuItem item = StoreMenuItem.dynamicCreate(true, this.m_storeItemParent, Vector3.zero, Vector3.one, base.gameObject, StringTable.fU(), StringTable.fu());
                this.m_listStoreMenu.Add(item);
            }
        }
        int menuCount = this.m_listStoreMenu.Count;
        for (int j = 0; j < menuCount; j++)
        {
            StoreMenuItem item2 = this.m_listStoreMenu[j];
            if (j < count)
            {
                // Entry j goes in column j % 2 and row j / 2, spaced 210 units across and 80 down;
                // for example, entry 5 lands at (210, -160).
                int row = j / 2;
                int column = j % 2;
                item2.gameObject.SetActive(true);
                item2.cacheTrans.localPosition = new Vector3((float)(column * 210), (float)(row * -80), 0f);
                item2.setData(storeIds[j]);
            }
            else
            {
                item2.gameObject.SetActive(false);
            }
        }
    }

    public override void reset(params object[] args)
    {
        // Falls back to Stride.A when no kind is passed.
        this.m_curStoreKind = Stride.A;
        if ((args != null) && (args.Length >= 1))
        {
            this.m_curStoreKind = (Stride)((byte)args[0]);
        }
        // The tab, money label, highlight and preview are all reset here, so nothing from the
        // previous kind remains.
        this.m_storeTab.setSelectIndex((byte)this.m_curStoreKind, false);
        this.resetMonety();
        this.m_selectedEffect.reset(null, SelectedEffect.A.eNormal);
        this.clearModels();
        // Until the data is ready, the list and poster stay hidden behind the loading label.
        // onLocalProtocol calls reset again on ResultCode.L, which reruns this check.
        if (Singleton<StoreController>.Instance.RefreshStoreIfNeeded())
        {
            this.m_storeItemListPanel.gameObject.SetActive(true);
            this.m_loadWait.gameObject.SetActive(false);
            this.m_poster.gameObject.SetActive(true);
            this.m_groupRoleView.SetActive(false);
            this.resetStoreList(this.filterStoreID(this.m_curStoreKind));
            // Scrolls the freshly filled list back to its start.
            this.m_storeItemListPanel.SetDragAmountLate(0f, 0f, false);
        }
        else
        {
            this.m_storeItemListPanel.gameObject.SetActive(false);
            this.m_loadWait.gameObject.SetActive(true);
            this.m_poster.gameObject.SetActive(false);
            this.m_groupRoleView.SetActive(false);
        }
        // For this kind the platform is told the replenish page was entered, whether or not the
        // list has loaded.
        if (this.m_curStoreKind == Stride.c)
        {
            MonoSingleton<PlatformMng>.Instance.EnterReplenishPage();
        }
    }

    private void callbackOnBuy(UIMsgbox.MsgboxResult result)
    {
        if (result.bOK)
        {
            // Mode 1 carries the store table key taken from the message box.
            MonoSingleton<NetMng>.Instance.m_tcpSession.Send(StoreBuyCommand, new object[] { (byte)1, (ushort)result.callBackParam });
        }
    }

    /// <summary>
    /// Second confirmation for a gift. It re-checks the friend's name and passes the same args
    /// array on, so callbackOnPresentResult can read the store row and friend at indexes 0 and 1.
    /// </summary>
    private void callbackOnPresent(object[] args)
    {
        StoreItemData storeItem = (StoreItemData)args[0];
        RoleData friend = (RoleData)args[1];
        if (!string.IsNullOrEmpty(friend.alp))
        {
            UIMsgbox.Instance.reset();
            UIMsgbox.Instance.style = UIMsgbox.MsgboxStyle.OK_CANCEL_BTN;
            UIMsgbox.Instance.strContent = string.Format(StringTable.GC(), storeItem.aqa, Singleton<LinkTextFormatter>.Instance.FormatByUnit(storeItem.apu, storeItem.apv, false), friend.alp);
            UIMsgbox.Instance.callbackObj = base.gameObject;
            UIMsgbox.Instance.callbackFun = StringTable.Gc();
            UIMsgbox.Instance.callbackParam = args;
            UIMsgbox.Instance.owner = base.gameObject;
            UIMsgbox.Instance.contentLineWidth = 0;
            UIMsgbox.Instance.contentLeft = true;
            IBaseUI<UIMsgbox>.simpleShow(new object[0]);
        }
    }

    private void callbackOnPresentResult(UIMsgbox.MsgboxResult result)
    {
        if (result.bOK)
        {
            StoreItemData storeItem = (StoreItemData)(((object[])result.callBackParam)[0]);
            RoleData friend = (RoleData)(((object[])result.callBackParam)[1]);
            // Mode 2 sends the row's A and the friend's alo, whereas a purchase sends the table
            // key.
            MonoSingleton<NetMng>.Instance.m_tcpSession.Send(StoreBuyCommand, new object[] { (byte)2, storeItem.A, friend.alo });
        }
    }

    public override void onLocalProtocol(ResultCode code, object[] args)
    {
        // Events that arrive while the panel is hidden are ignored, so the labels stay current
        // only while it is visible.
        if (!base.isShow())
        {
            return;
        }
        switch (code)
        {
            case ResultCode.MoneyRefresh:
                this.resetMonety();
                break;

            case ResultCode.L:
                // Rebuilds with the current kind, so the selected tab survives the refresh.
                this.reset(new object[] { this.m_curStoreKind });
                break;
        }
    }

    private void onRightPanelDrag(Vector2 delta)
    {
        if (this.m_roleViewTrans != null)
        {
            // Rotates the preview around its own up axis by the negated horizontal drag, in
            // degrees; dragging 15 units right turns it by -15 degrees.
            this.m_roleViewTrans.Rotate(Vector3.up, -delta.x);
        }
    }

    /// <summary>
    /// Store kind currently shown; set only in reset and read by filterStoreID and onLocalProtocol.
    /// </summary>
    private Stride m_curStoreKind;
    private SelectedEffect m_selectedEffect;
}
