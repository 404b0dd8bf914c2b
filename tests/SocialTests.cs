// Jobs 52-57: trade, answering requests, friends and blacklist, team, rankings, settings and log-out.
using System;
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

public class SocialTests
{
    const int SelfId = 0x10001;
    const int PartnerId = 0x10002;

    /// <summary>
    /// The way into the game (Harness.EnterGame) with the local role's id. The VIP table's file name is a hidden string: its row
    /// (VIP 0, 4 bag pages, which the trade's bag reads) is read by LoadVipLevels.
    /// </summary>
    static Peer EnterGame()
    {
        return Harness.EnterGame(peer =>
            Singleton<ActivityRewards>.Instance.LoadVipLevels(new StringReader("kind,points,code,pages,slot,tab5,scroll,replenish,cost,tag\n0,0,0,4,0,1,1,0,0,\n")), SelfId);
    }

    /// <summary>
    /// A second player 2 m away, from the server's packets: RoleWhInf (name, stage 1), PetSimInf and RoleMov (level 28). The
    /// player-count setting (UISystem's slider, dragged to its start) shows other roles as names only (SceneRoleManager.SpawnRole
    /// makes the role without a model: a full one stops at the role bundle's hidden names, as the local player's does).
    /// </summary>
    static Role SpawnPartner(Peer peer)
    {
        ShopTests.TapScene("ChainBottom/System");
        UISystem.instance.m_roleShowCount.sliderValue = 0f;
        Harness.Click(UISystem.instance, "close");
        HudTests.RoleDetail(peer, PartnerId, "Partner", 0);
        peer.Reply(CommandCode.RoleEquipInfo, SceneTests.Values(PartnerId, (byte)Flags.COMMON, (byte)Weight.STAGE_1, "", (byte)28,
            SceneTests.WornItem(), SceneTests.WornItem(), SceneTests.WornItem(), SceneTests.WornItem(), SceneTests.WornItem(), SceneTests.WornItem(), (byte)0, (byte)0, 0));
        peer.Reply(CommandCode.RolePosition, PartnerId, (ushort)0, (short)2, (short)0, (short)0, (byte)0, (byte)28);
        RoleInfoSync entry = null;
        Harness.FramesUntil(() => (entry = Singleton<SceneRoleManager>.instance.GetRoleEntry((PackedDbId)PartnerId, false)).Owner != null);
        return entry.Owner;
    }

    /// <summary>An item as the server writes it for a trade slot (the Trade field mask leaves out the bag position).</summary>
    static byte[] TradeItem(ushort templateId, ushort count)
    {
        var s = new MemoryStream();
        var w = new BinaryWriter(s);
        w.Write(templateId); w.Write((byte)0); w.Write((byte)0); w.Write((ushort)0); w.Write(0u); w.Write(count); w.Write((byte)0);
        w.Write((ushort)0); w.Write((ushort)0); w.Write((ushort)0);
        return s.ToArray();
    }

    static ItemSlot[] Slots(Component screen, string side)
    {
        return screen.transform.Find("offset/" + side + "/Items").GetComponentsInChildren<ItemSlot>(true);
    }

    /// <summary>Opening a screen on another player asks the server for that player's latest info (SceneRoleManager.GetRoleEntry).</summary>
    static void AssertRoleInfoRequests(Peer peer, int dbid)
    {
        foreach (CommandCode code in new[] { CommandCode.RoleInfoRequest, CommandCode.RoleDetailRequest })
        {
            Sent s = Next(peer);
            Assert.Equal(code, s.Command);
            Assert.Equal(dbid, s.Int());
        }
    }

    static void BeginTrade(Peer peer)
    {
        peer.Reply(CommandCode.TradeNotify, PartnerId, (byte)Slot.kBegin);
        Harness.FramesUntil(() => IBaseUI<UITrade>.isSimpleShow());
    }

    static void AssertTradeNotify(Sent s, Slot what)
    {
        Assert.Equal(CommandCode.TradeNotify, s.Command);
        Assert.Equal((byte)what, s.Byte());
        Assert.Equal(SelfId, s.Int());
        Assert.True(s.AtEnd);
    }

    [Fact]
    public void Job52_TradePutItemPutMoneyLockAndConfirm()
    {
        using (Peer peer = EnterGame())
        {
            SpawnPartner(peer);
            peer.Reply(CommandCode.Money, (byte)Priority2.Gold, 50000u);
            // Item 1001 can be traded, 1002 cannot (the item table's use state column).
            Tables.Item(1001, Stage.Material, layer: Layer.Tradable);
            Tables.Item(1002, Stage.Material, layer: Layer.Locked);
            peer.Reply(CommandCode.BagSlot, BagItem(3, 1001, 1));
            peer.Reply(CommandCode.BagSlot, BagItem(4, 1002, 1));
            Harness.FramesUntil(() => Singleton<BagManager>.instance.GetSlot(4) != null && Singleton<BagManager>.instance.Gold == 50000u);

            // The server's "trade begins" push (TrdNt kBegin with the partner) reaches SocialMng, which opens the trade.
            BeginTrade(peer);
            UITrade trade = UITrade.instance;
            AssertRoleInfoRequests(peer, PartnerId);
            Assert.True(IBaseUI<UITrade>.isSimpleShow());

            // The partner puts an item into trade slot 2 and offers money: TrdPtItm / TrdPtMny through NetMng to UITrade.
            peer.Reply(CommandCode.TradePutItem, PartnerId, TradeItem(2002, 5), (byte)2);
            ItemSlot[] other = Slots(trade, "Other");
            Harness.FramesUntil(() => other[2].item != null);
            Assert.Equal((ushort)2002, other[2].item.TemplateId);
            Assert.Equal((byte)2, other[2].item.Position);
            Assert.Equal(5, other[2].item.GetStackCount());
            peer.Reply(CommandCode.TradePutMoney, PartnerId, 20304);
            var otherMoney = typeof(UITrade).GetField("m_otherSideMoney", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
            Harness.FramesUntil(() => (uint)otherMoney.GetValue(trade) == 20304u);
            // ... and takes it back (TrdPpItm), then puts it in again.
            peer.Reply(CommandCode.TradePopItem, PartnerId, (byte)2);
            Harness.FramesUntil(() => other[2].item == null);
            peer.Reply(CommandCode.TradePutItem, PartnerId, TradeItem(2002, 5), (byte)2);
            Harness.FramesUntil(() => other[2].item != null);

            // Own money: the gold icon opens the count box (up to the 5 gold held); its OK callback name is a hidden string
            // (StringTable 660), so OK sends nothing. The handler it names, given the box's answer, sends TradePutMoney.
            Harness.Click(trade, "offset/Self/Gold");
            Assert.True(IBaseUI<UIInputNum>.isSimpleShow());
            Assert.Equal(5, UIInputNum.Options.maxVal);
            Harness.Click(UIInputNum.instance, "offset/OK");
            Assert.False(IBaseUI<UIInputNum>.isSimpleShow());
            // Past the box's hidden callback name (StringTable 660): onSetGoldOK with the box's parameter and the count 3.
            trade.gameObject.SendMessage("onSetGoldOK", new object[] { UIInputNum.Options.callbackParam, 3 });
            Sent money = Next(peer);
            Assert.Equal(CommandCode.TradePutMoney, money.Command);
            Assert.Equal(30000u, money.UInt());
            Assert.True(money.AtEnd);

            // Own item: the trade opened the bag locked to it. A bag slot's tap handler name is hidden (StringTable 207):
            // onClickItem as the slot would call it shows the item's tip, whose "put in" is disabled for the untradable item.
            UIBag bag = UIBag.instance;
            Assert.True(IBaseUI<UIBag>.isSimpleShow());
            ItemSlot[] bagSlots = bag.m_itemSlotParent.GetComponentsInChildren<ItemSlot>();
            bag.SendMessage("onClickItem", bagSlots.First(slot => slot.item != null && slot.item.Position == 4));
            Assert.True(IBaseUI<UIShow>.isSimpleShow());
            Assert.Equal(new[] { false }, UIShow.Options.listEnable);
            bag.SendMessage("onClickItem", bagSlots.First(slot => slot.item != null && slot.item.Position == 3));
            Assert.Equal(new[] { true }, UIShow.Options.listEnable);
            Assert.Equal((byte)3, UIShow.Options.listCallbackParam[0]);
            // The option's handler name is hidden (StringTable 223), and so is the name under which the bag's locker hands the
            // item to the trade (FilterGroup.Broadcast, StringTable 205): onRecvItemFromBag is delivered as it would be. A single
            // item goes straight out as TradePutItem(bag slot, count, trade slot).
            trade.gameObject.SendMessage("onRecvItemFromBag", Singleton<BagManager>.instance.GetSlot(3));
            Sent put = Next(peer);
            Assert.Equal(CommandCode.TradePutItem, put.Command);
            Assert.Equal((byte)3, put.Byte());
            Assert.Equal((ushort)1, put.UShort());
            Assert.Equal((byte)0, put.Byte());
            Assert.True(put.AtEnd);
            peer.Reply(CommandCode.TradePutItem, SelfId, TradeItem(1001, 1), (byte)0);
            ItemSlot[] self = Slots(trade, "Self");
            Harness.FramesUntil(() => self[0].item != null);
            Assert.Equal((ushort)1001, self[0].item.TemplateId);

            // Lock: TradeNotify(kLock, self); both locks come back and show.
            Harness.Click(trade, "offset/Lock");
            AssertTradeNotify(Next(peer), Slot.kLock);
            peer.Reply(CommandCode.TradeNotify, SelfId, (byte)Slot.kLock);
            peer.Reply(CommandCode.TradeNotify, PartnerId, (byte)Slot.kLock);
            Harness.FramesUntil(() => trade.transform.Find("offset/Other/LockImg").gameObject.activeSelf);
            Assert.True(trade.transform.Find("offset/Self/LockImg").gameObject.activeSelf);
            // Locked: the gold icon no longer opens the count box.
            Harness.Click(trade, "offset/Self/Gold");
            Assert.False(IBaseUI<UIInputNum>.isSimpleShow());

            // Confirm: TradeNotify(kOk, self); when both sides' OK are back the trade closes (hide sends its cancel notice, as
            // the code does) and the bag opens.
            Harness.Click(trade, "offset/OK");
            AssertTradeNotify(Next(peer), Slot.kOk);
            peer.Reply(CommandCode.TradeNotify, PartnerId, (byte)Slot.kOk);
            peer.Reply(CommandCode.TradeNotify, SelfId, (byte)Slot.kOk);
            AssertTradeNotify(Next(peer), Slot.kCancel);
            Assert.False(IBaseUI<UITrade>.isSimpleShow());
            Assert.True(IBaseUI<UIBag>.isSimpleShow());
        }
    }

    [Fact]
    public void Job52_CloseThePartnersCancelOrWalkingAwayCancelsTheTrade()
    {
        using (Peer peer = EnterGame())
        {
            Role partner = SpawnPartner(peer);
            BeginTrade(peer);
            AssertRoleInfoRequests(peer, PartnerId);
            Harness.Click(UITrade.instance, "close");
            AssertTradeNotify(Next(peer), Slot.kCancel);
            Assert.False(IBaseUI<UITrade>.isSimpleShow());

            BeginTrade(peer);
            Harness.Frames(1);
            peer.Reply(CommandCode.TradeNotify, PartnerId, (byte)Slot.kCancel);
            Harness.FramesUntil(() => !IBaseUI<UITrade>.isSimpleShow());
            AssertTradeNotify(Next(peer), Slot.kCancel);

            // Walking more than 10 m apart cancels too: the server's RoleMov walks the partner to 12 m.
            BeginTrade(peer);
            Harness.Frames(1);
            peer.Reply(CommandCode.RolePosition, PartnerId, (ushort)0, (short)12, (short)0, (short)0, (byte)0, (byte)28);
            Harness.FramesUntil(() => !IBaseUI<UITrade>.isSimpleShow());
            Assert.True(partner.m_cachedTransform.position.x > 10f);
            AssertTradeNotify(Next(peer), Slot.kCancel);
        }
    }

    /// <summary>The rows the friend list shows, in order, as the dbids their taps carry.</summary>
    static int[] SocialRows(UISocial social)
    {
        return social.transform.Find("offset/List").GetComponentsInChildren<NormalMenuItem>(true)
            .Where(row => row.gameObject.activeSelf)
            .OrderByDescending(row => row.cacheTrans.localPosition.y)
            .Select(row => (int)(PackedDbId)row.callBackParam).ToArray();
    }

    static object[] SocialEntry(string name, int id, byte level, bool online)
    {
        return new object[] { name, id, (byte)1, level, (byte)0, (byte)(online ? 1 : 0), (byte)0 };
    }

    static object[] SocialList(Bucket list, params object[][] entries)
    {
        var values = new System.Collections.Generic.List<object> { (byte)list, (byte)entries.Length };
        foreach (object[] e in entries) values.AddRange(e);
        return values.ToArray();
    }

    /// <summary>
    /// A row's menu: the row's tap handler name is a hidden string (StringTable fL), so onClickMemberMenu is delivered with the
    /// row's parameter as the row would; it asks for the player's latest info (once while it is fresh), the menu shows its options, and the tapped option closes it. The options' function
    /// names are hidden too (StringTable fM, fa, Fz, fm): the handler the tapped option's name stands for is delivered to the
    /// option's own target with its own parameter (UIPopMenu.m_listOption).
    /// </summary>
    static void RowMenu(Peer peer, UISocial social, int dbid, int options, int option, string handler, bool asks = true)
    {
        NormalMenuItem row = social.transform.Find("offset/List").GetComponentsInChildren<NormalMenuItem>().First(r => (int)(PackedDbId)r.callBackParam == dbid);
        social.SendMessage("onClickMemberMenu", row.callBackParam);
        if (asks) AssertRoleInfoRequests(peer, dbid);
        Assert.True(IBaseUI<UIPopMenu>.isSimpleShow());
        Assert.Equal(options, UIPopMenu.instance.m_optionRoot.GetComponentsInChildren<UIButtonMessage>().Length);
        Harness.TapMenuOption(option, handler);
    }

    static void AssertFriendOperation(Sent s, byte op, string name)
    {
        Assert.Equal(CommandCode.FRIEND_OPERATION, s.Command);
        Assert.Equal(op, s.Byte());
        Assert.Equal(name, s.String());
        Assert.True(s.AtEnd);
    }

    [Fact]
    public void Job54_FriendListBlacklistAndTheFriendOperations()
    {
        using (Peer peer = EnterGame())
        {
            // UIScene's social button toggles the screen; the friend tab asks for the list (FRIEND_LIST 0) and the QrySoc reply
            // fills it, online players first, then by level.
            ShopTests.TapScene("ChainRight/Social");
            UISocial social = UISocial.instance;
            Sent ask = Next(peer);
            Assert.Equal(CommandCode.FRIEND_LIST, ask.Command);
            Assert.Equal((byte)0, ask.Byte());
            Assert.True(ask.AtEnd);
            peer.Reply(CommandCode.FRIEND_LIST, SocialList(Bucket.ALL, SocialEntry("Alice", 0x20001, 20, false), SocialEntry("Bob", 0x20002, 10, true), SocialEntry("Carl", 0x20003, 40, false)));
            Harness.FramesUntil(() => SocialRows(social).Length == 3);
            Assert.Equal(new[] { 0x20002, 0x20003, 0x20001 }, SocialRows(social));
            // Each row shows the name and the level its entry carries (the separator, StringTable.eN, is blank).
            Assert.Contains(social.transform.Find("offset/List").GetComponentsInChildren<NormalMenuItem>(true), row => row.label.text == "Carl40");
            Assert.Equal("Carl", Singleton<SceneRoleManager>.instance.GetRoleName((PackedDbId)0x20003));

            // A friend's menu (RowMenu): remove Alice asks first; the box's callback name is hidden (StringTable 1213), so OK sends
            // nothing, and the handler it names, given the box's answer, sends FRIEND_OPERATION(1, name).
            RowMenu(peer, social, 0x20001, 5, 2, "onRemoveFriendRequest");
            Assert.True(IBaseUI<UIMsgbox>.isSimpleShow());
            object boxParam = UIMsgbox.instance.callbackParam;
            Harness.Click(UIMsgbox.instance, "offset/OK");
            SocialMng.instance.gameObject.SendMessage("callbackRequestRemoveFriend", new UIMsgbox.MsgboxResult { bOK = true, callBackParam = boxParam });
            AssertFriendOperation(Next(peer), 1, "Alice");
            // Blacklist Bob asks first too (callback name hidden, StringTable 1215): FRIEND_OPERATION(2, name).
            RowMenu(peer, social, 0x20002, 5, 3, "onAddBacklistRequest");
            Assert.True(IBaseUI<UIMsgbox>.isSimpleShow());
            boxParam = UIMsgbox.instance.callbackParam;
            Harness.Click(UIMsgbox.instance, "offset/OK");
            SocialMng.instance.gameObject.SendMessage("callbackRequestAddBacklist", new UIMsgbox.MsgboxResult { bOK = true, callBackParam = boxParam });
            AssertFriendOperation(Next(peer), 2, "Bob");

            // The blacklist tab asks for its list (FRIEND_LIST 1); the reply shows it.
            Harness.Click(social, "offset/Tabs/Blacklist");
            ask = Next(peer);
            Assert.Equal(CommandCode.FRIEND_LIST, ask.Command);
            Assert.Equal((byte)1, ask.Byte());
            peer.Reply(CommandCode.FRIEND_LIST, SocialList(Bucket.BLACK_LIST, SocialEntry("Dave", 0x20004, 15, true)));
            Harness.FramesUntil(() => SocialRows(social).Length == 1);
            Assert.Equal(0x20004, SocialRows(social)[0]);
            // A blacklisted player's menu has two options: take Dave off the blacklist, FRIEND_OPERATION(3, name), or add him as a
            // friend, FRIEND_OPERATION(0, name).
            RowMenu(peer, social, 0x20004, 2, 1, "onRemoveBacklistRequest");
            AssertFriendOperation(Next(peer), 3, "Dave");
            RowMenu(peer, social, 0x20004, 2, 0, "onAddFriendRequest", false);
            AssertFriendOperation(Next(peer), 0, "Dave");

            // The server's Soc notice (FRIEND_NOTIFY) moves Bob to the blacklist, and the shown list follows.
            peer.Reply(CommandCode.FRIEND_NOTIFY, new object[] { (byte)Unit.ADDED_BLACK_LIST }.Concat(SocialEntry("Bob", 0x20002, 10, true)).ToArray());
            Harness.FramesUntil(() => SocialRows(social).Length == 2);
            Assert.Equal(new[] { 0x20004, 0x20002 }, SocialRows(social));
            Assert.False(SocialMng.instance.isFriendByDbid((PackedDbId)0x20002));
        }
    }

    static int[] TeamPlaces(UITeam team)
    {
        return Enumerable.Range(0, 5).Select(i => (int)team.transform.Find("offset/Members/Member" + i).GetComponent<TeamPetViewItem>().memberDbid).ToArray();
    }

    [Fact]
    public void Job55_TeamMembersShowAndTheLeadersAutoRemoveOptionSendsTheDisbandCommand()
    {
        using (Peer peer = EnterGame())
        {
            SpawnPartner(peer);
            UIShare hud = UIShare.instance;
            // The server's QryTeamMb (leader first) reaches TeamMng through NetMng, and the HUD shows the count.
            peer.Reply(CommandCode.QryTeamMb, (byte)2, SelfId, (byte)0, PartnerId, (byte)0);
            Harness.FramesUntil(() => TeamMng.instance.CurTeamMemberCount == 2);
            Assert.Equal((PackedDbId)SelfId, TeamMng.instance.m_teamInfo.leaderDbid);
            Assert.True(hud.m_teamMemberCount.activeSelf);
            Assert.Equal("2", hud.m_teamMemberCountLabel.text);
            // The leader's "remove members who go offline" option is on, as AccountStore.Load would have set it from its key 133 (the
            // file name is a hidden string, StringTable 111, so nothing is loaded here).
            Singleton<AccountStore>.instance.ShowDamageNumbers = true;

            // The HUD's team button toggles the panel: the members take their places (the partner's latest info is asked for), and the
            // option box, reporting its state when it starts, sends SUB_CMD_TEAM_DISBAND(1, 0) for the leader and shows its notice.
            Harness.Click(UIShare.instance, "Team");   // the HUD's team button (UIShare.onOpenTeam)
            UITeam team = UITeam.instance;
            Assert.Equal(new[] { SelfId, PartnerId, 0, 0, 0 }, TeamPlaces(team));
            AssertRoleInfoRequests(peer, PartnerId);
            Sent disband = Next(peer);
            Assert.Equal(CommandCode.SUB_CMD_TEAM_DISBAND, disband.Command);
            Assert.Equal((byte)1, disband.Byte());
            Assert.Equal(0, disband.Int());
            Assert.True(disband.AtEnd);
            Assert.True(IBaseUI<UIMsgbox>.isSimpleShow());
            Harness.Click(UIMsgbox.instance, "offset/OK");

            // A member's tap opens the member menu: the local role leads the team QryTeamMb gave (RoleData.isLeader), so kick and
            // hand-over come before whisper, friend, blacklist and view; the options' function names are hidden strings (565-575, 634, 636).
            Harness.Click(team, "offset/Members/Member1");
            Assert.True(IBaseUI<UIPopMenu>.isSimpleShow());
            Assert.Equal(6, UIPopMenu.instance.transform.Find("offset/Options").GetComponentsInChildren<UIButtonMessage>(false).Length);
            Harness.Click(UIPopMenu.instance, "close");
            // An empty place's tap opens no menu.
            Harness.Click(team, "offset/Members/Member2");
            Assert.False(IBaseUI<UIPopMenu>.isSimpleShow());

            // Turning the option off stores it, then AccountStore's save throws on its blank settings keys (hidden strings).
            Harness.Click(team, "offset/LeaveAuto");
            Assert.False(Singleton<AccountStore>.instance.leaveAutoDelMember);

            // With the leader's "refuse requests" and the member's "accept invitations" boxes on, TeamMng answers as UIShare's boxes
            // would and queues nothing: TeamResponseJoin(player, 1 = refuse), TeamResponseInvitation(team id, 0 = accept).
            Harness.Click(team, "offset/LeaderAuto");
            Harness.Click(team, "offset/MemberAuto");
            peer.Reply(CommandCode.NtfTeam, (ushort)7, PartnerId, (byte)Spread.Request);
            Sent refuse = Next(peer);
            Assert.Equal(CommandCode.TeamResponseJoin, refuse.Command);
            Assert.Equal(PartnerId, refuse.Int());
            Assert.Equal((byte)1, refuse.Byte());
            Assert.True(refuse.AtEnd);
            peer.Reply(CommandCode.NtfTeam, (ushort)8, PartnerId, (byte)Spread.Invite);
            Sent accept = Next(peer);
            Assert.Equal(CommandCode.TeamResponseInvitation, accept.Command);
            Assert.Equal((ushort)8, accept.UShort());
            Assert.Equal((byte)0, accept.Byte());
            Assert.True(accept.AtEnd);
            Assert.Equal(0, TeamMng.instance.getTeamMsgCount());

            // The leader's Disband button (TeamMng.onDisbandTeam) sends SUB_CMD_TEAM_DISBAND(1, 0); Follow is the members' only.
            Harness.Click(team, "offset/Follow");
            Harness.Click(team, "offset/Disband");
            disband = Next(peer);
            Assert.Equal(CommandCode.SUB_CMD_TEAM_DISBAND, disband.Command);
            Assert.Equal((byte)1, disband.Byte());
            Assert.Equal(0, disband.Int());
            Assert.True(disband.AtEnd);

            // The server's empty member list is leaving the team: LEAVE_TEAM empties the places, and the team-changed message
            // refreshes the HUD, which shows no count for a role in no team.
            peer.Reply(CommandCode.QryTeamMb, (byte)0);
            Harness.FramesUntil(() => TeamPlaces(team)[1] == 0);
            Assert.Equal(new[] { 0, 0, 0, 0, 0 }, TeamPlaces(team));
            Assert.False(hud.m_teamMemberCount.activeSelf);
        }
    }

    [Fact]
    public void Job55_AMembersFollowAsksForTheLeadersPlaceAndWalksThere()
    {
        using (Peer peer = SceneTests.EnterScene())
        {
            SpawnPartner(peer);
            // The partner's first RoleMov asks for its latest info.
            AssertRoleInfoRequests(peer, PartnerId);
            // HpMp: with its HP the player may act, and FightMng asks for the fight data of a living player (FightMemberInfo).
            peer.Reply(CommandCode.CounterUpdate, 100u, 50u);
            Assert.Equal(CommandCode.FightMemberInfo, Next(peer).Command);
            // The partner leads a team the local role is in. The team panel asks for nothing: the partner's info is fresh.
            peer.Reply(CommandCode.QryTeamMb, (byte)2, PartnerId, (byte)0, (int)SceneMng.instance.m_localPlayer.m_roleInfo.m_dbid, (byte)0);
            Harness.FramesUntil(() => TeamMng.instance.CurTeamMemberCount == 2);
            Harness.Click(UIShare.instance, "Team");   // the HUD's team button (UIShare.onOpenTeam)
            UITeam team = UITeam.instance;

            // Follow (TeamMng.onFollowLeader) asks for the leader's place: QryLeadPos is the next packet.
            Harness.Click(team, "offset/Follow");
            Sent follow = Next(peer);
            Assert.Equal(CommandCode.QryLeadPos, follow.Command);
            Assert.True(follow.AtEnd);

            // The reply (scene, x, y, z) sets the player walking there through its own path-finding.
            Player player = SceneMng.instance.m_localPlayer;
            Vector3 leader = new Vector3(30, 0, 40);
            float before = Vector3.Distance(player.m_cachedTransform.position, leader);
            peer.Reply(CommandCode.QryLeadPos, (byte)SceneMng.instance.m_curSceneID, (short)30, (short)0, (short)40);
            Harness.FramesUntil(() => Vector3.Distance(player.m_cachedTransform.position, leader) < before - 1f);
            Assert.Equal(leader, player.m_curSubPathPoint.Position);
        }
    }

    static object[] TopEntryValues(string name, int id, byte level, uint power)
    {
        return new object[] { name, id, (byte)1, (byte)1, level, (ushort)0, (int)power, (byte)0 };
    }

    static void AssertTopRequests(Peer peer, byte board, Range2 type, byte first, byte last)
    {
        Sent t = Next(peer);
        Assert.Equal(CommandCode.t, t.Command);
        Assert.Equal(board, t.Byte());
        Assert.Equal((byte)0, t.Byte());
        Assert.True(t.AtEnd);
        Sent h = Next(peer);
        Assert.Equal(CommandCode.H, h.Command);
        Assert.Equal((byte)type, h.Byte());
        Assert.Equal(first, h.Byte());
        Assert.Equal(last, h.Byte());
        Assert.True(h.AtEnd);
    }

    [Fact]
    public void Job56_RankingPagesAreAskedForAndTheRepliesFillTheBoard()
    {
        using (Peer peer = EnterGame())
        {
            // UIScene's rankings button toggles the screen on the level board, page 0: EquipRecord asks for the board (t 4) and
            // the page's ranks 1-6 (H).
            ShopTests.TapScene("ChainRight/Top");
            UITop top = UITop.instance;
            AssertTopRequests(peer, 4, Range2.LEVEL, 1, 6);
            Assert.True(top.transform.Find("offset/LoadWait").gameObject.activeSelf);

            // The QryTop reply (board, first rank, entries) fills the page; the board redraws on UPDATE_TOP.
            var reply = new System.Collections.Generic.List<object> { (byte)Range2.LEVEL, (byte)1, (byte)2 };
            reply.AddRange(TopEntryValues("First", 0x30001, 60, 9000));
            reply.AddRange(TopEntryValues("Second", 0x30002, 55, 8000));
            peer.Reply(CommandCode.QryTop, reply.ToArray());
            Harness.FramesUntil(() => !top.transform.Find("offset/LoadWait").gameObject.activeSelf);
            TopPetViewItem[] places = Enumerable.Range(0, 6).Select(i => top.transform.Find("offset/Members/Member" + i).GetComponent<TopPetViewItem>()).ToArray();
            Assert.Equal(new[] { true, true, false, false, false, false }, places.Select(p => p.gameObject.activeSelf).ToArray());
            Assert.Equal("First", places[0].memberInfo.roleName);
            Assert.Equal((PackedDbId)0x30002, places[1].memberInfo.dbid);

            // A ranked player's tap opens the player menu (whisper, friend, blacklist, view; their function names are hidden).
            Harness.Click(top, "offset/Members/Member0");
            Assert.True(IBaseUI<UIPopMenu>.isSimpleShow());
            Assert.Equal("First", UIPopMenu.instance.titleText);
            Harness.Click(UIPopMenu.instance, "close");

            // Another tab asks for its own board: coin is t 5, H(1, 1, 6).
            Harness.Click(top, "offset/Tabs/Coin");
            AssertTopRequests(peer, 5, Range2.COIN, 1, 6);
            Assert.True(top.transform.Find("offset/Groups/Coin").gameObject.activeSelf);
            Assert.False(top.transform.Find("offset/Groups/Level").gameObject.activeSelf);

            // The Top notice carries one's own place on a board (F: the level board); QryBtl replaces the challenge records.
            peer.Reply(CommandCode.Top, (byte)Level.F, 7);
            peer.Reply(CommandCode.QryBtl, (byte)1, 0x30001, "First", (byte)1, SelfId, "Self", (byte)0, (byte)60, 1000);
            Harness.FramesUntil(() => Singleton<EquipRecord>.instance.PowerRecords.Count == 1);
            Assert.Equal(7, Singleton<EquipRecord>.instance.m_levelPlayerCount);
            Assert.Equal("First", Singleton<EquipRecord>.instance.PowerRecords[0].attackedName);
        }
    }

    static bool Checked(UISystem system, string path)
    {
        return system.transform.Find("offset/" + path).GetComponent<UICheckbox>().isChecked;
    }

    [Fact]
    public void Job57_SettingsChangeAndReadBackAndLogOutReturnsToTheLogin()
    {
        using (Peer peer = EnterGame())
        {
            // UIScene's system button toggles the settings screen; each box reports to UISystem, which sets AccountStore's settings.
            ShopTests.TapScene("ChainBottom/System");
            UISystem system = UISystem.instance;
            Harness.Frames(1);
            Assert.True(Checked(system, "ShowRoleName"));
            Assert.True(Checked(system, "Camera/Free"));
            Harness.Click(system, "offset/ShowRoleName");
            Harness.Click(system, "offset/BG");
            Harness.Click(system, "offset/Camera/Pitch45");
            Harness.Click(system, "offset/Quality/Low");
            Harness.Click(system, "offset/LessPowerMode");
            system.m_roleShowCount.sliderValue = 1f;  // the slider dragged to its end
            Assert.False(Singleton<SceneRoleManager>.instance.ShowRoleName);
            Assert.False(AudioMng.instance.m_enableBG);
            Assert.Equal(45, SceneMng.instance.m_cameraPitchSetting);
            Assert.Equal(1, QualitySettings.GetQualityLevel());
            Assert.Equal(0.6f, SceneMng.instance.m_cameraDisScale);
            Assert.True(Singleton<AccountStore>.instance.tg);
            Assert.Equal(30, Application.targetFrameRate);
            Assert.Equal(SceneRoleManager.MidRoleLimit, Singleton<SceneRoleManager>.instance.maxFullRoles);
            Assert.Equal("30", system.m_roleShowCountLabel.text);

            // Closing saves through AccountStore.B: the screen hides, then the save throws on its first repeated blank key (the
            // settings keys are hidden strings), so no file is written.
            Harness.Click(system, "close");
            Assert.False(IBaseUI<UISystem>.isSimpleShow());

            // Opened again, the screen reads the settings back.
            ShopTests.TapScene("ChainBottom/System");
            Assert.False(Checked(system, "ShowRoleName"));
            Assert.True(Checked(system, "ShowRolePet"));
            Assert.False(Checked(system, "BG"));
            Assert.False(Checked(system, "Camera/Free"));
            Assert.True(Checked(system, "Camera/Pitch45"));
            Assert.True(Checked(system, "Quality/Low"));
            Assert.False(Checked(system, "Quality/High"));
            Assert.True(Checked(system, "LessPowerMode"));
            Assert.Equal(1f, system.m_roleShowCount.sliderValue);

            // Log out: PlatformMng.LoginOut → UIManager.returnLoginUI closes the connection, clears the managers (the local player
            // goes) and asks SceneMng for the login scene; its callback name (StringTable.MJ) is blank, so UIMisc is not shown.
            Harness.Click(system, "offset/ReturnLogin");
            Harness.Frames(2);
            Assert.False(NetMng.instance.m_tcpSession.IsConnected());
            Assert.True(SceneMng.instance.m_localPlayer == null);
            Assert.Equal(SceneMng.LoginSceneID, SceneMng.instance.m_curSceneID);
            Assert.False(IBaseUI<UIMisc>.isSimpleShow());
            QualitySettings.SetQualityLevel(2);  // the stand-in's starting level, for the tests after this one
        }
    }

    /// <summary>
    /// Taps a notice icon of the HUD and answers its box. Every box's callback name is a hidden string (StringTable FR, FS, Ft,
    /// Fu), so OK sends nothing; the handler it names then gets the box's answer as UIMsgbox would hand it on.
    /// </summary>
    static void Answer(string notice, string handler, bool ok, object expectedParam)
    {
        UIShare share = UIShare.instance;
        Harness.Frames(1);
        Assert.True(share.transform.Find("Notices/" + notice).gameObject.activeSelf);
        Harness.Click(share, "Notices/" + notice);
        Assert.True(IBaseUI<UIMsgbox>.isSimpleShow());
        object boxParam = UIMsgbox.instance.callbackParam;
        Assert.Equal(expectedParam, boxParam);
        Harness.Click(UIMsgbox.instance, ok ? "offset/OK" : "offset/Cancel");
        Assert.False(IBaseUI<UIMsgbox>.isSimpleShow());
        // Past the box's hidden callback name (StringTable FR, FS, Ft or Fu): the handler it names gets the box's answer.
        share.gameObject.SendMessage(handler, new UIMsgbox.MsgboxResult { bOK = ok, callBackParam = boxParam });
    }

    [Fact]
    public void Job53_AnswerATeamRequestAnInvitationATradeRequestAndAPKChallenge()
    {
        using (Peer peer = EnterGame())
        {
            SpawnPartner(peer);

            // NtfTeam (team id, player, kind) reaches TeamMng through NetMng; its queue lights the team notice. A join request is
            // answered with TeamResponseJoin(player, 0 = accept).
            peer.Reply(CommandCode.NtfTeam, (ushort)7, PartnerId, (byte)Spread.Request);
            Harness.FramesUntil(() => TeamMng.instance.getTeamMsgCount() == 1);
            Answer("TeamMsg", "onRequestJoinRet", true, (PackedDbId)PartnerId);
            AssertRoleInfoRequests(peer, PartnerId);
            Sent join = Next(peer);
            Assert.Equal(CommandCode.TeamResponseJoin, join.Command);
            Assert.Equal(PartnerId, join.Int());
            Assert.Equal((byte)0, join.Byte());
            Assert.True(join.AtEnd);

            // An invitation is answered with TeamResponseInvitation(team id, 1 = refuse).
            peer.Reply(CommandCode.NtfTeam, (ushort)7, PartnerId, (byte)Spread.Invite);
            Harness.FramesUntil(() => TeamMng.instance.getTeamMsgCount() == 1);
            Answer("TeamMsg", "onInviteJoinRet", false, (ushort)7);
            Sent invite = Next(peer);
            Assert.Equal(CommandCode.TeamResponseInvitation, invite.Command);
            Assert.Equal((ushort)7, invite.UShort());
            Assert.Equal((byte)1, invite.Byte());
            Assert.True(invite.AtEnd);

            // The trade request push (TrdNt kRequest) reaches SocialMng, which hands it to UIShare: its notice lights. Accepting
            // it: TradeRequest(2, player).
            peer.Reply(CommandCode.TradeNotify, PartnerId, (byte)Slot.kRequest);
            Harness.FramesUntil(() => UIShare.instance.transform.Find("Notices/TradeMsg").gameObject.activeSelf);
            Answer("TradeMsg", "onRequestTradeRet", true, (PackedDbId)PartnerId);
            Sent trade = Next(peer);
            Assert.Equal(CommandCode.TradeRequest, trade.Command);
            Assert.Equal((byte)2, trade.Byte());
            Assert.Equal(PartnerId, trade.Int());
            Assert.True(trade.AtEnd);

            // The PK challenge push (PK, kind Request) lights the PK notice the same way. Refusing it: PKRequest(1, player).
            peer.Reply(CommandCode.PK, PartnerId, (byte)Key.Request);
            Harness.FramesUntil(() => UIShare.instance.transform.Find("Notices/PKMsg").gameObject.activeSelf);
            Answer("PKMsg", "onRequestPKRet", false, (PackedDbId)PartnerId);
            Sent pk = Next(peer);
            Assert.Equal(CommandCode.PKRequest, pk.Command);
            Assert.Equal((byte)1, pk.Byte());
            Assert.Equal(PartnerId, pk.Int());
            Assert.True(pk.AtEnd);
            Harness.Frames(1);
            Assert.False(UIShare.instance.transform.Find("Notices/PKMsg").gameObject.activeSelf);
        }
    }
}
