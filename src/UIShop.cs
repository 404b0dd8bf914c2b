/*
 * Shows an NPC shop as a fixed 5×5 grid of item slots and lets the player buy from it. reset takes
 * the triggering NPC ID and the shop ID, loads the ShopInfo row and fills slots from its apq list.
 * The same index also selects the price type in apr and the unit price in aps. Clicking a slot
 * highlights it and opens the shared UIInputNum quantity dialog. onBuyItemOK expects a slot index
 * and a quantity, runs three cost checks and then sends BuyShopItem. Update closes the window once
 * the triggering NPC is gone or fails the GameTime.A check.
 */
using System;
using App.Codecs;
using App.Net;
using App.PetPlacement;
using Game;
using StringResources;
using UnityEngine;

[AddComponentMenu("Scripts/GUI/Single/UIShop")]
public class UIShop : IBaseUI<UIShop>
{
    public Transform m_itemSlotParent;
    public UISprite m_itemSlotBack;
    private ItemSlot[] m_itemSlots;
    private SelectedEffect m_selectedEffect;
    private ushort m_trigerNpcID;
    private ushort m_shopID;
    private ShopInfo m_shopInfo;

    protected override void Awake()
    {
        base.Awake();
        // Slots are laid out row-major, five per row, 66 units apart (2 × 0x21). Slot 7 is row 1,
        // column 2, at (132, -66).
        this.m_itemSlots = new ItemSlot[25];
        for (int i = 0; i < 25; i++)
        {
            int row = i / 5;
            int column = i % 5;
            this.m_itemSlots[i] = ItemSlot.dynamicCreate(null, null, this.m_itemSlotBack.depth, false, this.m_itemSlotParent, new Vector3((float) (2 * (column * 0x21)), (float) (-2 * (row * 0x21)), 0f), Vector3.one, base.gameObject, StringTable.GetString207(), null, null);
        }
        this.m_selectedEffect = SelectedEffect.createParticle(null, StringTable.GetString183());
    }

    private void Start()
    {
        MonoSingleton<UIManager>.Instance.regeditSceneReleaseUI(base.gameObject);
    }

    public override void reset(params object[] args)
    {
        // args[0] must be the NPC ID and args[1] the shop ID, both boxed as ushort, because
        // unboxing to ushort fails for any other boxed type.
        this.m_trigerNpcID = (ushort) args[0];
        this.m_shopID = (ushort) args[1];
        this.m_shopInfo = Singleton<TableLoader>.Instance.GetRow<ShopInfo>(this.m_shopID);
        int count = this.m_shopInfo.apq.Count;
        int slotCount = this.m_itemSlots.Length;
        // Only the first 25 entries of apq can be shown. Slots past the list's count get null
        // data, so items from an earlier shop do not linger in reused slots.
        for (int i = 0; i < slotCount; i++)
        {
            if (i < count)
            {
                ItemInstance item = new ItemInstance();
                item.aaa = this.m_shopInfo.apq[i];
                this.m_itemSlots[i].setData(item, Singleton<TableLoader>.Instance.GetRow<ItemTemplate>(item.aaa), null, null, false);
            }
            else
            {
                this.m_itemSlots[i].setData(null, null, null, null, false);
            }
        }
        this.m_title.text = this.m_shopInfo.A;
        this.m_selectedEffect.reset(null, SelectedEffect.A.eNormal);
    }

    public void selectItem(int index)
    {
        this.m_selectedEffect.reset(this.m_itemSlots[index].icon, SelectedEffect.A.eNormal);
    }

    private void Update()
    {
        // An NPC ID of 0 turns off the check below, so the window stays open until it is closed.
        if (this.m_trigerNpcID != 0)
        {
            NpcEntry npc = Singleton<SceneNpcManager>.Instance.GetNpc(this.m_trigerNpcID);
            // Closes when the NPC is missing, when its component has been destroyed, or when
            // GameTime.A with the player position, the NPC position and 4 returns false.
            if (((npc == null) || ((UnityEngine.Object) npc.NpcComponent == null)) || !GameTime.A(MonoSingleton<SceneMng>.Instance.m_localPlayer.m_cachedTransform.position, npc.NpcComponent.m_cachedTransform.position, 4f))
            {
                this.hide(new object[0]);
            }
        }
    }

    private void onBuyItemOK(object[] args)
    {
        // args[0] is the slot index, which also indexes apq, apr and aps. args[1] is the quantity.
        int index = (int) args[0];
        int count = (int) args[1];
        if (Singleton<BagManager>.Instance.HasEnoughCost(default(Route), this.m_shopInfo.apq[index], true))
        {
            if (MonoSingleton<UIShare>.Instance.checkItemElementSex(this.m_itemSlots[index].itemBase.A, StringTable.fK()))
            {
                Priority2 stype = this.m_shopInfo.apr[index];
                uint unitPrice = this.m_shopInfo.aps[index];
                // The total is the unit price times the quantity, e.g. 150 × 4 = 600. It is
                // checked against the price type taken from apr.
                uint totalPrice = (uint) (unitPrice * count);
                if (MonoSingleton<UIShare>.Instance.checkMoneyCostEnough(stype, totalPrice, string.Empty))
                {
                    // The shop ID and the index go out as bytes and the quantity as a ushort,
                    // along with the NPC ID.
                    MonoSingleton<NetMng>.Instance.m_tcpSession.Send(CommandCode.BuyShopItem, new object[] { this.m_trigerNpcID, (byte) this.m_shopID, (byte) index, (ushort) count });
                }
            }
        }
    }

    private void onClickItem(ItemSlot clickedSlot)
    {
        int slotCount = this.m_itemSlots.Length;
        for (int i = 0; i < slotCount; i++)
        {
            // The clicked slot's position in the array becomes the index used for the highlight,
            // the prices and the buy request.
            if (this.m_itemSlots[i].Equals(clickedSlot))
            {
                this.selectItem(i);
                this.showItemBuy(i);
            }
        }
    }

    private void onClose()
    {
        this.hide(new object[0]);
    }

    private void showItemBuy(int index)
    {
        ItemSlot slot = this.m_itemSlots[index];
        Priority2 flag = this.m_shopInfo.apr[index];
        uint price = this.m_shopInfo.aps[index];
        // The shared dialog is reset first, then every field is set, and it is shown only at the
        // end, so it opens with this item's settings.
        UIInputNum.Instance.reset();
        UIInputNum.Instance.title = StringTable.fJ();
        UIInputNum.Instance.content = Singleton<BagManager>.Instance.BuildItemName(slot.item, slot.itemBase, true);
        UIInputNum.Instance.item = slot.item;
        UIInputNum.Instance.priceFlag = flag;
        UIInputNum.Instance.singlePrice = price;
        UIInputNum.Instance.minVal = 1;
        // The quantity range runs from 1 up to the template's b value, starting at 1.
        // callbackParam carries the slot index back to the callback.
        UIInputNum.Instance.maxVal = slot.itemBase.b;
        UIInputNum.Instance.startVal = 1;
        UIInputNum.Instance.owner = base.gameObject;
        UIInputNum.Instance.callbackObj = base.gameObject;
        UIInputNum.Instance.callbackFun = StringTable.fj();
        UIInputNum.Instance.callbackParam = index;
        UIInputNum.Instance.monopolize = false;
        UIInputNum.Instance.showItem = true;
        IBaseUI<UIInputNum>.simpleShow(new object[0]);
    }
}
