// Jobs 34-40: items and character — the bag, the character sheet, the partner's attributes, the warehouse, and the money,
// exp, HP/MP and skill messages that reach the managers and the role through NetMng.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using App.Codecs;
using App.Display;
using App.Net;
using App.PetPlacement;
using Game;
using UnityEngine;
using Xunit;
using static Harness;

public class ItemTests
{
    const ushort SceneId = 1;

    /// <summary>
    /// The way into the game (Harness.EnterGame). Before the scene comes in: the VIP levels go through their table's own loader,
    /// and the server's PetWhInf gives the partner (vocation COMMON, stage 2, level 10); then TransScn brings the scene in through
    /// SceneMng, which shows UIScene and UIShare. The partner living, FightMng asks for its fight data (FightMemberInfo) first.
    /// </summary>
    static Peer Enter()
    {
        Peer game = Harness.EnterGame(peer =>
        {
            // The VIP table's first level (kind, stamp, code, level, slot, …) through LoadVipLevels: it opens all 4 bag pages and
            // warehouse pages.
            Singleton<ActivityRewards>.instance.LoadVipLevels(new StringReader("#vip\n0,0,0,4,4,false,false,false,0,vip0\n"));
            RoleData role = SceneMng.instance.m_localPlayer.m_roleInfo;
            peer.Reply(CommandCode.RoleAppearanceInfo, HudTests.PartnerInfo((int)(uint)role.m_dbid, Flags.COMMON, Weight.STAGE_2, 10, 0, 100, 50));
            Harness.FramesUntil(() => role.m_onlineData.m_level == 10);
        }, x: 10, z: 20);
        Assert.Equal(CommandCode.FightMemberInfo, Next(game).Command);
        return game;
    }

    /// <summary>Opens the bag with UIScene's bag button (onOpenBagUI: the bag, then the character sheet on the partner tab).</summary>
    static UIBag OpenBag()
    {
        Harness.Click(UIScene.instance, "ChainBottom/Bag");
        return UIBag.instance;
    }

    /// <summary>The bag of the tests: 40 slots (2 pages), item 501 ×3 in slot 0 and item 502 ×1 in slot 21 (page 2).</summary>
    static void FillBag(Peer peer)
    {
        Tables.Item(501, Stage.Material, price: 10);
        Tables.Item(502, Stage.Potion, price: 20);
        peer.Reply(CommandCode.Bag, (byte)40, (byte)2, BagItem(0, 501, 3), BagItem(21, 502, 1));
        Harness.FramesUntil(() => Singleton<BagManager>.instance.Slots[21] != null);
    }

    [Fact]
    public void Job34_BagShowsTheItemsOfARefsBagByPageAndAnItemsDetails()
    {
        using (Peer peer = Enter())
        {
            FillBag(peer);
            BagManager bags = Singleton<BagManager>.instance;
            Assert.Equal(501, bags.Slots[0].ItemId);
            Assert.Equal(3, bags.Slots[0].Count);
            Assert.Equal(502, bags.Slots[21].ItemId);
            Assert.Equal(40, bags.CapacityLimit);

            UIBag bag = OpenBag();
            Assert.True(IBaseUI<UIBag>.isSimpleShow());
            Assert.True(IBaseUI<UIRoleInfo>.isSimpleShow());
            Assert.Equal(20, bag.m_listItemSlot.Count);
            Assert.Equal(501, bag.m_listItemSlot[0].item.ItemId);
            Assert.Equal("501", bag.m_listItemSlot[0].icon.spriteName);
            Assert.Null(bag.m_listItemSlot[1].item);
            Assert.False(bag.m_bagPageLockFlag[1].activeSelf);   // 40 slots: page 2 open, pages 3-4 locked
            Assert.True(bag.m_bagPageLockFlag[2].activeSelf);

            Harness.Click(bag, "offset/BagPage/Page1");
            Assert.Equal(Scope.R0 + 1, bag.m_curBagPage);
            Assert.Equal(502, bag.m_listItemSlot[1].item.ItemId);
            Assert.Null(bag.m_listItemSlot[0].item);

            UIShow.Options.reset();
            // A tap on a slot sends the slot's click function, StringTable 207 (hidden, blank): the tap stops there.
            Harness.Click(bag.m_listItemSlot[1], ".");
            Assert.Equal(0, UIShow.Options.listMenuName.Count + UIShow.Options.strContent.Length);
            // The bag's handler that name stands for, onClickItem(ItemSlot), fills the tooltip: use, sell and chat, each aimed at
            // the bag with the item's slot. (UIShow then makes its buttons from the prefab named by StringTable.fk, blank.)
            bag.gameObject.SendMessage("onClickItem", bag.m_listItemSlot[1]);
            Assert.Equal(3, UIShow.Options.listCallbackObj.Count);
            Assert.All(UIShow.Options.listCallbackObj, o => Assert.Equal(bag.gameObject, o));
            Assert.All(UIShow.Options.listCallbackParam, o => Assert.Equal((byte)21, o));
            Assert.Equal(new[] { true, true, true }, UIShow.Options.listEnable);
            Assert.Same(bag.m_back, UIShow.Options.attachTarget);
        }
    }

    [Fact]
    public void Rule_AnItemsLevelGoldAndGemUseCostsAreCheckedAgainstThePartnerAndTheMoneyFromTheirPackets()
    {
        using (Peer peer = Enter())
        {
            // The item table's row 504: a potion for level 12 and up, priced 0, usable out of battle (usage 1), whose use costs 5 gold and 5 gems (FixReduce
            // entries, 1xx, of its second effect list). The partner is at level 10 (PetWhInf) with no money.
            Tables.Load<ItemTemplate>("loadItemTable", $"504,item504,504,{(byte)Stage.Potion},0,0,0,12,0,0,0,0,1,99,{100 + (int)Frame.GoldCost}:0:5:0;{100 + (int)Frame.GemCost}:0:5:0,0,0,0,,0,0,,");
            peer.Reply(CommandCode.Bag, (byte)40, (byte)1, BagItem(0, 504, 1));
            Harness.FramesUntil(() => Singleton<BagManager>.instance.Slots[0] != null);
            UIBag bag = OpenBag();
            // The slot's tap sends its click function, StringTable 207 (hidden, blank); onClickItem, the bag's handler that name
            // stands for, fills the tooltip, whose first option is the use and second the sale.
            Func<bool[]> offered = () =>
            {
                UIShow.Options.reset();
                bag.gameObject.SendMessage("onClickItem", bag.m_listItemSlot[0]);
                return UIShow.Options.listEnable.ToArray();
            };
            // Each of level, gold and gems, short alone, keeps the use disabled; the sale is disabled for an item priced 0.
            peer.Reply(CommandCode.Money, (byte)Priority2.Gold, 5u);
            peer.Reply(CommandCode.Money, (byte)Priority2.Gem, 5u);
            Harness.FramesUntil(() => Singleton<BagManager>.instance.Gold == 5 && Singleton<BagManager>.instance.Gem == 5);
            Assert.Equal(new[] { false, false, true }, offered());
            // LevUpAoi brings the partner to level 12.
            peer.Reply(CommandCode.RoleUpgrade, (int)(uint)SceneMng.instance.m_localPlayer.m_roleInfo.m_dbid, (byte)12);
            peer.Reply(CommandCode.Money, (byte)Priority2.Gem, 0u);
            Harness.FramesUntil(() => SceneMng.instance.m_localPlayer.m_roleInfo.amf.akx == 12 && Singleton<BagManager>.instance.Gem == 0);
            Assert.False(offered()[0]);
            peer.Reply(CommandCode.Money, (byte)Priority2.Gem, 5u);
            peer.Reply(CommandCode.Money, (byte)Priority2.Gold, 0u);
            Harness.FramesUntil(() => Singleton<BagManager>.instance.Gold == 0 && Singleton<BagManager>.instance.Gem == 5);
            Assert.False(offered()[0]);
            peer.Reply(CommandCode.Money, (byte)Priority2.Gold, 5u);
            Harness.FramesUntil(() => Singleton<BagManager>.instance.Gold == 5);
            Assert.True(offered()[0]);
        }
    }

    [Fact]
    public void Job35_SortUseSellAndUnlockSendItemOperationsAndRefsBagReplies()
    {
        using (Peer peer = Enter())
        {
            FillBag(peer);
            UIBag bag = OpenBag();

            Harness.Click(bag, "offset/Sortout");
            Sent sort = Next(peer);
            Assert.Equal(CommandCode.ax, sort.Command);
            Assert.Equal(NetMng.instance.CurServerTime32, sort.UInt(), 2u);
            Assert.Equal(0, sort.Byte()); Assert.Equal(0, sort.Byte()); Assert.Equal(0, sort.UShort());
            Assert.True(sort.AtEnd);

            // Use: the tooltip's use option calls onUseItem(slot) (its name, StringTable 216, is hidden); one item is used at once.
            bag.gameObject.SendMessage("onUseItem", 21);
            Sent use = Next(peer);
            Assert.Equal(CommandCode.ItemOperation, use.Command);
            use.UInt();
            Assert.Equal(1, use.Byte()); Assert.Equal(21, use.Byte()); Assert.Equal(1, use.UShort());

            // The server's answers: the slot is emptied (RefseqBag → BagSlot) and an item arrives (ItNtf → ItemHandleResult).
            peer.Reply(CommandCode.BagSlot, BagItem(21, 0, 0));
            peer.Reply(CommandCode.ItemHandleResult, (byte)Tier.Success, (byte)0, (ushort)0);
            // BagManager lists the new item, and UIShare (the HUD) takes it from that list to show it.
            Harness.FramesUntil(() => UIShare.instance.m_gotItemSlot.item != null);
            Assert.Equal(501, UIShare.instance.m_gotItemSlot.item.ItemId);
            Assert.Null(Singleton<BagManager>.instance.Slots[21]);

            // Sell: the tooltip's sale option, StringTable 219 (hidden), stands for onSellItem(slot); it opens the count box for
            // the whole stack.
            bag.gameObject.SendMessage("onSellItem", (object)0);
            Assert.True(IBaseUI<UIInputNum>.isSimpleShow());
            Assert.Equal(3, UIInputNum.Options.maxVal);
            Assert.Equal("3", UIInputNum.instance.m_input.text);
            object sellParam = UIInputNum.instance.callbackParam;
            Harness.Click(UIInputNum.instance, "offset/OK");
            Assert.False(IBaseUI<UIInputNum>.isSimpleShow());
            // The box's OK calls back StringTable 229 (hidden, blank), so it sends nothing: onSellItemOK, the handler that name
            // stands for, gets what the box hands on (its callback parameter and the count).
            bag.gameObject.SendMessage("onSellItemOK", new object[] { sellParam, 3 });
            Sent sell = Next(peer);
            Assert.Equal(CommandCode.ax, sell.Command);
            sell.UInt();
            Assert.Equal(2, sell.Byte()); Assert.Equal(0, sell.Byte()); Assert.Equal(3, sell.UShort());

            // Unlock: tapping locked page 3 asks in a message box with the page's price from the rate table (hidden file name),
            // read by Stash.LoadRates: pages 2-4 cost 100, 100 and 200 gold.
            Singleton<Stash>.instance.LoadRates(new StringReader("#page,price,price2\n1,1:100,3:10\n2,1:100,3:10\n3,1:200,3:20\n"));
            peer.Reply(CommandCode.Money, (byte)Priority2.Gold, 500u);
            Harness.FramesUntil(() => Singleton<BagManager>.instance.Gold == 500);
            // Page 4 opens only the next page: its box asks and checks page 3's price.
            Harness.Click(bag, "offset/BagPage/Page3");
            Assert.Same(Singleton<Stash>.instance.PrimaryRates[2], UIMsgbox.instance.callbackParam);
            Harness.Click(bag, "offset/BagPage/Page2");
            Assert.True(IBaseUI<UIMsgbox>.isSimpleShow());
            Assert.Equal(Scope.R0, bag.m_curBagPage);
            object price = UIMsgbox.instance.callbackParam;
            Assert.Same(Singleton<Stash>.instance.PrimaryRates[2], price);
            // Its OK calls back StringTable 225 (hidden, blank): nothing is sent, and callbackOnExtendBag, the handler that name
            // stands for, gets the answer the box makes, which checks the page's price with UIShare and sends ax 4.
            Harness.Click(UIMsgbox.instance, "offset/OK");
            bag.gameObject.SendMessage("callbackOnExtendBag", new UIMsgbox.MsgboxResult { bOK = true, callBackParam = price });
            Sent unlock = Next(peer);
            Assert.Equal(CommandCode.ax, unlock.Command);
            unlock.UInt();
            Assert.Equal(4, unlock.Byte()); Assert.Equal(0, unlock.Byte()); Assert.Equal(0, unlock.UShort());
        }
    }

    [Fact]
    public void Job36_AutoSellFiltersForgingAndAnItemHandedToTheStash()
    {
        using (Peer peer = Enter())
        {
            FillBag(peer);
            UIBag bag = OpenBag();

            // Auto-sell: the checkbox opens the settings (AccountStore.B then saves, which stops on its blank keys).
            Harness.Click(bag, "offset/CheckAutoSale");
            Assert.True(Singleton<BagManager>.instance.AutoUseEnabled);
            Assert.True(bag.m_autoSaleSettingPanel.activeSelf);
            Harness.Click(bag, "offset/AutoSaleSetting/Medicine");
            Harness.Click(bag, "offset/AutoSaleSetting/Close");
            Assert.False(bag.m_autoSaleSettingPanel.activeSelf);
            Assert.Equal(Scale2.B, Singleton<BagManager>.instance.AutoUseFilter);
            // The sale runs when a fight ends (FightMng.endCurFight): the server's FightStage end, with no fight on, ends it at once.
            // Only the medicine goes: 502 (potion, price 20) in slot 21, the whole stack; the material 501 stays.
            peer.Reply(CommandCode.FightStage, (ushort)7, (byte)Grade.FightEnd_Attack1, (ushort)2);
            Sent sale = Next(peer);
            Assert.Equal(CommandCode.ItemOperation, sale.Command);
            sale.UInt();
            Assert.Equal(2, sale.Byte()); Assert.Equal(21, sale.Byte()); Assert.Equal(1, sale.UShort());
            Assert.True(sale.AtEnd);

            // The fight's end went back to the scene (SceneMng.transScene(0)), which released the registered screens: the bag opens again.
            Harness.FramesUntil(() => IBaseUI<UIScene>.isSimpleShow());
            bag = OpenBag();
            // Forging: the card button opens UICardForge.
            Harness.Click(bag, "offset/CardUpgrade");
            Assert.True(IBaseUI<UICardForge>.isSimpleShow());
            Harness.Click(UICardForge.instance, "offset/close");
            Assert.False(IBaseUI<UICardForge>.isSimpleShow());

            // With the stash open the bag is locked to it: the tooltip's one option (StringTable 223, hidden, stands for
            // onSendItemToLocker) hands the item to the locker, whose message to the stash is StringTable 205 (hidden, blank): the
            // hand-over stops there (the stash's deposit, onRecvItemFromBag, is job 39). The stash asks for its contents once.
            // The stash takes what is not Locked: a bound 501 stays lit, a Locked 503 in slot 1 is dimmed.
            Tables.Item(501, Stage.Material, layer: Layer.Bound);
            Tables.Item(503, Stage.Material);
            peer.Reply(CommandCode.BagSlot, BagItem(1, 503, 1));
            Harness.FramesUntil(() => Singleton<BagManager>.instance.Slots[1] != null);
            // An NPC's command opens the stash through ConditionFactory.Execute, which stops first at its action table (its names,
            // StringTable 85 and 86, are blank: App/Display/AccountStore.cs:111-112 adds one key twice): opened here as its openUI would.
            IBaseUI<UIStash>.simpleShow();
            Assert.Equal(CommandCode.GET_STASH_VOL, Next(peer).Command);
            Assert.NotNull(bag.m_bagLocker);
            Assert.Same(UIStash.instance.gameObject, bag.m_bagLocker.OwnerObject);
            Assert.Equal(1f, bag.m_listItemSlot[0].icon.alpha);
            Assert.Equal(0.5f, bag.m_listItemSlot[1].icon.alpha);
            // The slot's tap (StringTable 207, hidden, blank) stands for onClickItem.
            UIShow.Options.reset();
            bag.gameObject.SendMessage("onClickItem", bag.m_listItemSlot[0]);
            Assert.Single(UIShow.Options.listCallbackObj);
            Assert.Equal((byte)0, UIShow.Options.listCallbackParam[0]);
        }
    }

    [Fact]
    public void Job37_RoleInfoTabsAndTakingOffPartnerEquipmentSendsPutonFashion()
    {
        using (Peer peer = Enter())
        {
            // The partner's six parts, 600-605: equipment of quality 2 and one career, as the transmogrify asks.
            for (ushort id = 600; id < 606; id++) Tables.Item(id, Stage.Equipment, subType: 2, career: 1);
            // RefseqBag (BagEquipSlot) for the partner: part 602 in slot 2 (slot, item id, locked, no bonuses, durability, expiry,
            // tier, three attributes; an equipment slot carries no count).
            Action<byte> wear = slot => peer.Reply(CommandCode.BagEquipSlot, (byte)Rank.Partner, slot, (ushort)(600 + slot), (byte)0, (byte)0, (ushort)0, 0u, (byte)0, (ushort)0, (ushort)0, (ushort)0);
            wear(2);
            Harness.FramesUntil(() => Singleton<BagManager>.instance.GetPartnerEquip((Group)2).id == 602);
            FillBag(peer);
            OpenBag();
            UIRoleInfo info = UIRoleInfo.instance;
            Assert.Equal(UIRoleInfo.TabKind.PetView, info.m_curTab);
            Assert.True(info.m_petViewTab.activeSelf);
            Assert.Equal(602, info.m_itemSlots[2].item.id);
            Assert.Equal("602", info.m_itemSlots[2].icon.spriteName);

            Harness.Click(info, "offset/Tabs/Angel");
            Assert.Equal(UIRoleInfo.TabKind.AngelView, info.m_curTab);
            Assert.True(info.m_angelViewTab.activeSelf);
            Assert.False(info.m_petViewTab.activeSelf);
            // The equipment tab builds the role's model from a bundle whose names are hidden strings (StringTable.Ml…): it stops
            // there, before its fashion slots are filled.
            Harness.Click(info, "offset/Tabs/Pet");
            Assert.Equal(UIRoleInfo.TabKind.PetView, info.m_curTab);

            // Transmogrify: with one part of six the button is disabled (its tap sends nothing, as the take-off below shows);
            // with all six worn it asks the server to transmogrify the partner.
            Harness.Click(info, "offset/PetView/Transmogrify");
            for (byte slot = 0; slot < 6; slot++) if (slot != 2) wear(slot);
            Harness.FramesUntil(() => Singleton<BagManager>.instance.GetPartnerEquip((Group)5).id == 605);
            Harness.Click(info, "offset/PetView/Transmogrify");
            Sent trans = Next(peer);
            Assert.Equal(CommandCode.PetTransmogrify, trans.Command);
            Assert.Equal((byte)Group.eTransmogrify, trans.Byte());
            Assert.True(trans.AtEnd);

            // The slot's tap (StringTable 207, hidden) stands for onClickItem: the tooltip offers take-off (StringTable 513, hidden,
            // stands for onUnloadEquip) with the item's place, then chat.
            UIShow.Options.reset();
            info.gameObject.SendMessage("onClickItem", info.m_itemSlots[2]);
            Assert.Equal(2, UIShow.Options.listCallbackObj.Count);
            Assert.Equal(info.gameObject, UIShow.Options.listCallbackObj[0]);
            object takeOff = UIShow.Options.listCallbackParam[0];
            Assert.Equal((Group)2, takeOff);
            // The tooltip makes its buttons from the prefab named by StringTable.fk (hidden, blank), and the take-off's function
            // name, StringTable 513, is hidden: onUnloadEquip, the handler it stands for, gets the option's parameter.
            info.gameObject.SendMessage("onUnloadEquip", takeOff);
            Sent off = Next(peer);
            Assert.Equal(CommandCode.PutonFashion, off.Command);
            off.UInt();
            Assert.Equal(3, off.Byte()); Assert.Equal(2, off.Byte()); Assert.Equal(0, off.UShort());

            // A taken-off piece goes back to the equipment section. With it full (80 items from slot 80) and room in the bag,
            // neither take-off sends anything: the bag's sort is the next packet.
            object[] equipSection = new object[82];
            equipSection[0] = (byte)40;
            equipSection[1] = (byte)80;
            for (int i = 0; i < 80; i++) equipSection[i + 2] = BagItem((byte)(80 + i), 501, 1);
            peer.Reply(CommandCode.Bag, equipSection);
            Harness.FramesUntil(() => Singleton<BagManager>.instance.Slots[159] != null);
            // The take-off as above (StringTable 513, hidden). The fashion's take-off, StringTable 512 (hidden), stands for
            // onUnloadFashion; its tooltip sits on the equipment tab's fashion slots, which stop at the hidden model names
            // (StringTable.Ml…): it gets a fashion place, (Group)1, as that tooltip would.
            info.gameObject.SendMessage("onUnloadEquip", takeOff);
            info.gameObject.SendMessage("onUnloadFashion", (Group)1);
            Harness.Click(UIBag.instance, "offset/Sortout");
            Sent sort = Next(peer);
            Assert.Equal(CommandCode.ax, sort.Command);
            sort.UInt();
            Assert.Equal(0, sort.Byte());
            // With the bag full (2 of 2) and the equipment section empty, the fashion comes off.
            peer.Reply(CommandCode.Bag, (byte)2, (byte)2, BagItem(0, 501, 1), BagItem(1, 501, 1));
            Harness.FramesUntil(() => Singleton<BagManager>.instance.Slots[159] == null);
            info.gameObject.SendMessage("onUnloadFashion", (Group)1);   // StringTable 512, hidden, as above
            Sent fashionOff = Next(peer);
            Assert.Equal(CommandCode.PutonFashion, fashionOff.Command);
            fashionOff.UInt();
            Assert.Equal(3, fashionOff.Byte()); Assert.Equal(1, fashionOff.Byte()); Assert.Equal(1, fashionOff.UShort());
        }
    }

    [Fact]
    public void Job37_TheSpiritUpgradeAsksForItsStoneAndSendsUpAngelWithIt()
    {
        using (Peer peer = Enter())
        {
            // The spirit's first level (the partner's is 0, PetWhInf's last byte): its table row asks for stone 250 ×2 (column 4,
            // "item:count"); the stone's row through the item loader.
            Tables.Load<AngelRow>("loadAngelTable", "1,angel1,0,0:0,250:2,desc,");
            Tables.Item(250, Stage.Material);
            OpenBag();
            UIRoleInfo info = UIRoleInfo.instance;
            Harness.Click(info, "offset/Tabs/Angel");

            // Without the stone (auto-buy off) the upgrade asks for it in a box and sends nothing.
            Harness.Click(info, "offset/AngelView/Upgrade");
            Assert.True(IBaseUI<UIMsgbox>.isSimpleShow());
            Assert.Equal((ushort)250, UIMsgbox.Instance.callbackParam);
            // The bag's sort, tapped next, is the next packet the server sees.
            Harness.Click(UIBag.instance, "offset/Sortout");
            Assert.Equal(CommandCode.ax, Next(peer).Command);

            // RefsBag: two stones in the bag; the upgrade goes out.
            peer.Reply(CommandCode.Bag, (byte)20, (byte)1, BagItem(0, 250, 2));
            Harness.FramesUntil(() => Singleton<BagManager>.instance.GetItemCount(250) == 2);
            Harness.Click(info, "offset/AngelView/Upgrade");
            Assert.Equal(CommandCode.UpAngel, Next(peer).Command);
        }
    }

    /// <summary>A skill of series 1 for the local role's vocation, COMMON as PetWhInf gave it, at a price in gold, for a role of
    /// the level given (its row through the skill table's row loader, then the list refresh LoadAllTables runs).</summary>
    static void AddSkillRow(ushort id, uint price, byte stage = 1, byte requiredLevel = 0)
    {
        Tables.Skill(id, stage, 1, cost: $"{(byte)Priority2.Gold}:{price}", requiredLevel: requiredLevel);
        Singleton<PlayerSkills>.instance.RefreshSkillLists();
    }

    [Fact]
    public void Job38_AttributeTabsAndLearningASkillSendsLearnSkillRequest()
    {
        using (Peer peer = Enter())
        {
            AddSkillRow(701, 50);
            AddSkillRow(702, 600, 2);   // its second stage
            FillBag(peer);
            peer.Reply(CommandCode.Money, (byte)Priority2.Gold, 500u);
            Harness.FramesUntil(() => Singleton<BagManager>.instance.Gold == 500);
            OpenBag();
            UIRoleInfo info = UIRoleInfo.instance;
            Harness.Click(info, "offset/PetView/Attribute");
            Assert.True(IBaseUI<UIAttribute>.isSimpleShow());
            UIAttribute attr = UIAttribute.instance;
            Assert.Equal(UIAttribute.AttributeTab.eAttr, attr.m_curTab);
            Assert.True(attr.m_groupAttr.activeSelf);

            Harness.Click(attr, "offset/Tabs/Skill");
            Assert.Equal(UIAttribute.AttributeTab.eSkill, attr.m_curTab);
            Assert.True(attr.m_groupSkill.activeSelf);
            Assert.False(attr.m_groupAttr.activeSelf);
            Assert.Equal(701, attr.m_skillItems[0].skill.id);
            Assert.Equal(702, attr.m_skillItems[1].skill.id);
            Assert.Null(attr.m_skillItems[2].skill);

            Harness.Click(attr, "offset/Skill/Item0");
            Assert.Equal(0, attr.m_curSelectSkillIndex);
            Harness.Click(attr, "offset/Skill/Upgrade");
            Sent learn = Next(peer);
            Assert.Equal(CommandCode.LearnSkillRequest, learn.Command);
            Assert.Equal(701, learn.UShort());
            Assert.True(learn.AtEnd);

            // The reply (RefsSft: PlayerSkills sends REFRESH_SKILL, which UIAttribute hears as eLearnSkillResponse) redraws the
            // page: the item holds the learned entry and its icon is lit.
            Assert.Equal(0.5f, attr.m_skillItems[0].icon.alpha);
            peer.Reply(CommandCode.REFRESH_SKILL, (ushort)701, (ushort)0);
            Harness.FramesUntil(() => attr.m_skillItems[0].skill.bLearned);
            Assert.Equal(1f, attr.m_skillItems[0].icon.alpha);

            // Learned, its upgrade is priced by the next stage's row (702, 600 gold): with 500 UIShare's check refuses (a tip) and
            // nothing is sent, the bag's sort after it is the next packet; with 600 the request goes out again.
            Harness.Click(attr, "offset/Skill/Upgrade");
            Harness.Click(UIBag.instance, "offset/Sortout");
            Assert.Equal(CommandCode.ax, Next(peer).Command);
            peer.Reply(CommandCode.Money, (byte)Priority2.Gold, 600u);
            Harness.FramesUntil(() => Singleton<BagManager>.instance.Gold == 600);
            Harness.Click(attr, "offset/Skill/Upgrade");
            Sent upgrade = Next(peer);
            Assert.Equal(CommandCode.LearnSkillRequest, upgrade.Command);
            Assert.Equal(701, upgrade.UShort());
        }
    }

    /// <summary>The bag's role page, its Attribute button, then the attribute screen's Skill tab.</summary>
    static UIAttribute OpenSkillTab()
    {
        OpenBag();
        Harness.Click(UIRoleInfo.instance, "offset/PetView/Attribute");
        Harness.Click(UIAttribute.instance, "offset/Tabs/Skill");
        return UIAttribute.instance;
    }

    [Fact]
    public void Job38_ASkillAboveThePartnersLevelSendsNothingUntilItsLevelUp()
    {
        using (Peer peer = Enter())
        {
            // 701 needs level 12; the partner is at 10 (PetWhInf), with the gold for it.
            AddSkillRow(701, 50, requiredLevel: 12);
            peer.Reply(CommandCode.Money, (byte)Priority2.Gold, 50u);
            Harness.FramesUntil(() => Singleton<BagManager>.instance.Gold == 50);
            UIAttribute attr = OpenSkillTab();
            // PlayerSkills.CanLearnSkill disables the upgrade: its tap sends nothing, the sort after it is the next packet.
            Harness.Click(attr, "offset/Skill/Upgrade");
            Harness.Click(UIBag.instance, "offset/Sortout");
            Assert.Equal(CommandCode.ax, Next(peer).Command);
            // LevUpAoi brings the partner to 12 (and asks for the level's reward); the skill's tap selects it again, and the
            // upgrade goes out.
            peer.Reply(CommandCode.RoleUpgrade, (int)(uint)SceneMng.instance.m_localPlayer.m_roleInfo.m_dbid, (byte)12);
            Assert.Equal(CommandCode.NET_UPGRADE_REWARD, Next(peer).Command);
            Harness.Click(attr, "offset/Skill/Item0");
            Harness.Click(attr, "offset/Skill/Upgrade");
            Sent learn = Next(peer);
            Assert.Equal(CommandCode.LearnSkillRequest, learn.Command);
            Assert.Equal(701, learn.UShort());
        }
    }

    [Fact]
    public void Job38_StageUpAsksForTheItemOfThePartnersStage()
    {
        using (Peer peer = Enter())
        {
            // The stage table (hidden file name) through its row loader: stage, exp, title, item needed, level needed.
            Singleton<IconResolver>.instance.LoadStageTable(new StringReader("#stage,exp,title,item,level\n1,100,s1,801,1\n2,200,s2,802,5\n3,300,s3,803,9\n"));
            Tables.Item(801, Stage.Material);
            Tables.Item(802, Stage.Material);
            // The partner table's rows (hidden file name) of stage 2 and 3, keyed vocation×1000 + stage: the stage panel compares them.
            Tables.Load<PetRow>("loadPetTable", "1002,p,p" + new string(',', 25));
            Tables.Load<PetRow>("loadPetTable", "1003,p,p" + new string(',', 25));
            peer.Reply(CommandCode.Bag, (byte)40, (byte)2, BagItem(4, 801, 1), BagItem(5, 802, 1));
            Harness.FramesUntil(() => Singleton<BagManager>.instance.Slots[5] != null);
            OpenBag();
            Assert.True(UIRoleInfo.instance.transform.Find("offset/PetView/Attribute").gameObject.activeInHierarchy);
            Harness.Click(UIRoleInfo.instance, "offset/PetView/Attribute");
            UIAttribute attr = UIAttribute.instance;
            Assert.True(attr.transform.Find("offset/Tabs/Stage").gameObject.activeInHierarchy);
            Harness.Click(attr, "offset/Tabs/Stage");
            Assert.Equal(UIAttribute.AttributeTab.eStage, attr.m_curTab);
            // The partner is at stage 2 (PetWhInf): its stage-up takes item 802, the one in bag slot 6 → UseItemRequest(time, 1, 6, 1).
            Assert.Equal(802, attr.m_stageStuff.itemBase.Id);
            Assert.True(attr.transform.Find("offset/Stage/Upgrade").gameObject.activeInHierarchy);
            // Without the stage's 200 points the stage-up sends nothing; the item then moves to slot 6 and PointsUpdate brings 200.
            Harness.Click(attr, "offset/Stage/Upgrade");
            peer.Reply(CommandCode.Bag, (byte)40, (byte)2, BagItem(4, 801, 1), BagItem(6, 802, 1));
            peer.Reply(CommandCode.PointsUpdate, (ushort)200);
            Harness.FramesUntil(() => Singleton<BagManager>.instance.Slots[6] != null && SceneMng.instance.m_localPlayer.m_roleInfo.tmpRoleData.class_exp == 200);
            Harness.Click(attr, "offset/Stage/Upgrade");
            Sent use = Next(peer);
            Assert.Equal(CommandCode.UseItemRequest, use.Command);
            use.UInt();
            Assert.Equal(1, use.Byte());
            Assert.Equal(6, use.Byte());
            Assert.Equal(1, use.UShort());
        }
    }

    [Fact]
    public void Job39_StashShowsRefsgStshAndSendsDepositWithdrawSortAndUnlock()
    {
        using (Peer peer = Enter())
        {
            FillBag(peer);
            // An NPC's command opens the stash through ConditionFactory.Execute, which stops first at its action table (its names,
            // StringTable 85 and 86, are blank: App/Display/AccountStore.cs:111-112 adds one key twice): opened here as its openUI would.
            IBaseUI<UIStash>.simpleShow();
            UIStash stash = UIStash.instance;
            Assert.True(IBaseUI<UIBag>.isSimpleShow());   // the stash opens the bag beside it, locked to itself
            Assert.Equal(CommandCode.GET_STASH_VOL, Next(peer).Command);
            peer.Reply(CommandCode.GET_STASH_VOL, (byte)50, (byte)1, BagItem(3, 501, 2));
            Harness.FramesUntil(() => Singleton<Stash>.instance.stashSlots[3] != null);
            Harness.Frames(1);
            ItemSlot cell = stash.GetComponentsInChildren<ItemSlot>()[3];
            Assert.Equal(501, cell.item.ItemId);
            Assert.Equal(2, Singleton<Stash>.instance.GetPageCount());
            Assert.False(stash.m_pageLockFlag[1].activeSelf);
            Assert.True(stash.m_pageLockFlag[2].activeSelf);

            // Deposit: the bag's locker hands the item over by StringTable 205 (hidden); onRecvItemFromBag is what it reaches.
            stash.gameObject.SendMessage("onRecvItemFromBag", Singleton<BagManager>.instance.Slots[0]);
            Sent deposit = Next(peer);
            Assert.Equal(CommandCode.SCStash, deposit.Command);
            Assert.Equal(1, deposit.Byte()); Assert.Equal(0, deposit.Byte()); Assert.True(deposit.AtEnd);

            // Withdraw: the cell's tap (StringTable 207, hidden) stands for onClickItem.
            UIShow.Options.reset();
            stash.gameObject.SendMessage("onClickItem", cell);
            Assert.Equal(stash.gameObject, UIShow.Options.listCallbackObj[0]);
            Assert.Equal((byte)3, UIShow.Options.listCallbackParam[0]);
            // The tooltip's option, StringTable 608 (hidden), stands for onGetOutItem(int): it gets the option's slot.
            stash.gameObject.SendMessage("onGetOutItem", (int)(byte)UIShow.Options.listCallbackParam[0]);
            Sent withdraw = Next(peer);
            Assert.Equal(CommandCode.SCStash, withdraw.Command);
            Assert.Equal(2, withdraw.Byte()); Assert.Equal(3, withdraw.Byte());

            // The server empties the cell (RefsStshSlt → REFRESH_STASH) and the stash screen follows.
            peer.Reply(CommandCode.REFRESH_STASH, BagItem(3, 0, 0));
            Harness.FramesUntil(() => Singleton<Stash>.instance.stashSlots[3] == null);
            Harness.Frames(1);
            Assert.Null(cell.item);

            Harness.Click(stash, "offset/Sortout");
            Sent sort = Next(peer);
            Assert.Equal(CommandCode.SCStash, sort.Command);
            Assert.Equal(0, sort.Byte()); Assert.Equal(0, sort.Byte());

            // Unlock: locked page 3 asks in a message box. Its OK calls back StringTable 610 (hidden, blank): nothing is sent, and
            // callbackOnExtendStash, the handler that name stands for, gets the answer the box makes; it checks the price with
            // UIShare and sends SCStash 3.
            Harness.Click(stash, "offset/Page/Page3");
            Assert.Same(Singleton<Stash>.instance.SecondaryRates[2], UIMsgbox.instance.callbackParam);
            Harness.Click(stash, "offset/Page/Page2");
            Assert.True(IBaseUI<UIMsgbox>.isSimpleShow());
            object price = UIMsgbox.instance.callbackParam;
            Harness.Click(UIMsgbox.instance, "offset/OK");
            stash.gameObject.SendMessage("callbackOnExtendStash", new UIMsgbox.MsgboxResult { bOK = true, callBackParam = price });
            Sent unlock = Next(peer);
            Assert.Equal(CommandCode.SCStash, unlock.Command);
            Assert.Equal(3, unlock.Byte()); Assert.Equal(0, unlock.Byte());
        }
    }

    [Fact]
    public void Job40_MoneyExpHpMpPointsAndSkillMessagesReachTheBagTheRoleAndTheSkills()
    {
        using (Peer peer = Enter())
        {
            AddSkillRow(701, 50);
            AddSkillRow(702, 50);
            RoleData role = SceneMng.instance.m_localPlayer.m_roleInfo;
            peer.Reply(CommandCode.Money, (byte)Priority2.Gold, 1234u);
            peer.Reply(CommandCode.Money, (byte)Priority2.Gem, 77u);
            peer.Reply(CommandCode.MoneyUpdate, 4321u);                      // Exp
            peer.Reply(CommandCode.CounterUpdate, 90u, 120u);                // HpMp
            peer.Reply(CommandCode.EquipSlotsUpdate, (ushort)1, (ushort)2, (ushort)3, (ushort)4, (ushort)5, (ushort)6, (ushort)7);  // AlocBasPts
            peer.Reply(CommandCode.GET_SKILL_LIST, (byte)1, (ushort)701);    // RefsAllSk
            peer.Reply(CommandCode.REFRESH_SKILL, (ushort)702, (ushort)0);   // RefsSft
            Harness.FramesUntil(() => Singleton<PlayerSkills>.instance.IsSkillUnlocked(702));   // the last one has arrived

            Assert.Equal(1234u, Singleton<BagManager>.instance.Gold);
            Assert.Equal(77u, Singleton<BagManager>.instance.Gem);
            // The role's readers see them: the HUD's exp (amf.akq), the player's HP and MP (curAttrVal), the attribute page's
            // allocated points (tmpRoleData.alloc_*, the first five of the seven).
            Assert.Equal(4321u, role.amf.akq);
            Assert.Equal(90u, role.curAttrVal.val_hp);
            Assert.Equal(120u, role.curAttrVal.val_mp);
            Assert.Equal(1, role.tmpRoleData.alloc_strength);
            Assert.Equal(5, role.tmpRoleData.alloc_agility);
            Assert.True(Singleton<PlayerSkills>.instance.IsSkillUnlocked(701));
        }
    }

    [Fact]
    public void Job38_AttributePageRedrawsWhenAWornItemChanges()
    {
        using (Peer peer = Enter())
        {
            AddSkillRow(701, 50);
            UIAttribute attr = OpenSkillTab();
            Assert.Equal(0.5f, attr.m_skillItems[0].icon.alpha);
            // RefsAllSk (GET_SKILL_LIST) learns 701; PlayerSkills announces REFRESH_SKILL_ALL, which this page does not hear.
            peer.Reply(CommandCode.GET_SKILL_LIST, (byte)1, (ushort)701);
            Harness.FramesUntil(() => Singleton<PlayerSkills>.instance.GetVocationSkills(Flags.COMMON, Glow.Active)[0].bLearned);
            Assert.Equal(0.5f, attr.m_skillItems[0].icon.alpha);
            // RefseqBag for a partner's slot (a forge's result): BagManager's PartnerEquipRefresh is the eStrengthenResponse the page
            // redraws on.
            peer.Reply(CommandCode.BagEquipSlot, (byte)Rank.Partner, (byte)2, (ushort)602, (byte)0, (byte)0, (ushort)0, 0u, (byte)0, (ushort)0, (ushort)0, (ushort)0);
            Harness.FramesUntil(() => attr.m_skillItems[0].icon.alpha == 1f);
            // The role's slot (wearing) sends EquipRefresh, the page's eWearStateResponse; the local Player hears it first (as
            // PLAYER_EQUIP_CHANGE) and rebuilds its model, which stops at the hidden model name (StringTable.Ml) before the page hears it.
        }
    }
}
