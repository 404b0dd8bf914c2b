// Jobs 41-44: the forging screens (UICardForge, UICardInlay, UICardSynthesis, UICardUpgrade and the fifth tab UIModifyPrefix),
// opened from the bag's forging button and the forge tab bar, fed from BagManager's bag and confirmed to a loopback server.
//
// Hidden strings on the way from the bag to a forging screen: the bag's item slots are made with click handler
// StringTable.GetString207 (blank), the bag's UIShow option that hands the item on calls GetString223 (blank), and
// FilterGroup.Broadcast sends the item to the screen under GetString205 (blank). So the bag never reaches the screen (see PutFromBag).
using System;
using System.IO;
using App.Codecs;
using App.Display;
using App.Net;
using App.PetPlacement;
using Game;
using UnityEngine;
using Xunit;
using static Harness;

public class CardTests
{
	/// <summary>
	/// The way into the game (Harness.EnterGame: BagManager drops bag packets while SceneMng.m_localPlayer is null, and UIShare
	/// makes the cost checks the forge asks). The VIP table's file name is a hidden string: its one row (VIP 0, 4 bag pages, the
	/// fifth forge tab and the protection scroll switched on) is read by LoadVipLevels.
	/// </summary>
	static Peer EnterScene()
	{
		return Harness.EnterGame(peer =>
			Singleton<ActivityRewards>.Instance.LoadVipLevels(new StringReader("kind,points,code,pages,slot,tab5,scroll,replenish,cost,tag\n0,0,0,4,0,1,1,0,0,\n")));
	}

	/// <summary>The server's RefsBag (capacity 40), waited for until BagManager holds the first item.</summary>
	static void SendBag(Peer peer, params byte[][] items)
	{
		var args = new object[items.Length + 2];
		args[0] = (byte)40;
		args[1] = (byte)items.Length;
		Array.Copy(items, 0, args, 2, items.Length);
		peer.Reply(CommandCode.Bag, args);
		Harness.FramesUntil(() => Singleton<BagManager>.Instance.GetSlot(items[0][0]) != null);
	}

	/// <summary>
	/// A bag item handed to the forging screen. The slot's tap stops at its blank handler (GetString207); the handler it names,
	/// onClickItem, offers the hand-over option (callback GetString223, blank), on when the screen's locker takes the item, and
	/// FilterGroup.Broadcast would send the item to the locker's owner under GetString205 (blank): onRecvItemFromBag, the handler
	/// every forging screen defines, is what that blank name stands for.
	/// </summary>
	static void PutFromBag(int bagSlot, bool accepted = true)
	{
		UIBag bag = UIBag.instance;
		UIShow.Options.reset();
		bag.gameObject.SendMessage("onClickItem", bag.m_listItemSlot[bagSlot]);
		Assert.Equal(accepted, UIShow.Options.listEnable[0]);
		if (accepted) bag.m_bagLocker.OwnerObject.SendMessage("onRecvItemFromBag", Singleton<BagManager>.Instance.GetSlot(bagSlot));
	}

	/// <summary>The gem table's row 40 (attribute, gem type 2, grade 5) and gem item 620 that carries it.</summary>
	static void GemRows()
	{
		Tables.Load<GemData>("loadSuffixTable", "40," + (ushort)Frame.MaxHp + ":0:10:0,2,5");
		Tables.Item(620, Stage.Gem, (ushort)Frame.Gem + ":0:40:0");
	}

	/// <summary>A tap that sends nothing: the player's own position report (C2GS_RQST_CACHE_MOVE, every 3 s from Player.Update)
	/// comes, then the tap, and the next packet the server sees is the next report.</summary>
	static void TapSendsNothing(Peer peer, Component screen, string path)
	{
		Next(peer, CommandCode.C2GS_RQST_CACHE_MOVE);
		Harness.Click(screen, path);
		Assert.Equal(CommandCode.C2GS_RQST_CACHE_MOVE, peer.Receive().Command);
	}

	/// <summary>The bag from UIScene's bag button, then the bag's forging button: UICardForge opens with the bag locked to it.</summary>
	static UICardForge OpenForgeFromBag()
	{
		Harness.Click(UIScene.instance, "ChainBottom/Bag");
		Assert.True(IBaseUI<UIBag>.isSimpleShow());
		Harness.Click(UIBag.instance, "offset/CardUpgrade");
		Assert.True(IBaseUI<UICardForge>.isSimpleShow());
		Assert.Equal(UICardForge.instance.gameObject, UIBag.instance.m_bagLocker.OwnerObject);
		return UICardForge.instance;
	}

	[Fact]
	public void Job41_ForgeFromTheBagButtonSendsBnAndTheAQReplyShowsTheForgedCard_ThenTheTabsOpenTheOtherScreens()
	{
		using (Peer peer = EnterScene())
		{
			// The forge recipe table (its file name is hidden): quality-1 items take one 601 per forge level, bought at 0.
			UICardForge.loadCardForgeTable(new StringReader("id,stuff,price\n0,601,\n"));
			Tables.Card(510, 2, 1, 1);             // the weapon (part 2), quality 1 (forged up to 5 times), stage 1 (recipe row 0)
			Tables.Item(601, Stage.Material);
			Tables.Card(520, 1);
			SendBag(peer, BagItem(3, 510, 1), BagItem(4, 520, 1), BagItem(7, 601, 2));
			// The first forge of a weapon costs round(80000 × 0.6^9 × 0.25 × 0.7 × 0.02) × 50 = 150 gold (0.15 for other parts).
			peer.Reply(CommandCode.Money, (byte)Priority2.Gold, 149);
			Harness.FramesUntil(() => Singleton<BagManager>.Instance.Gold == 149);

			UICardForge forge = OpenForgeFromBag();
			Harness.Click(forge, "offset/OK");     // no card yet: onOK returns at its own check, nothing is sent
			// The inlay tab, a card put in it, then back to the forge tab: one card screen is shown at a time.
			Harness.Click(forge, "offset/Tabs/Tab3");
			UICardInlay inlay = UICardInlay.instance;
			PutFromBag(4);
			Assert.Equal(520, inlay.m_cardSlot.item.ItemId);
			Harness.Click(inlay, "offset/Tabs/Tab2");
			Assert.True(IBaseUI<UICardForge>.isSimpleShow());
			Assert.Equal(1, CardScreensShown());

			PutFromBag(3);
			Assert.Equal(510, forge.m_cardSlot.item.ItemId);
			Assert.Equal(601, forge.m_stuffSlot.item.ItemId);   // the material the recipe asks for
			Assert.Equal(0, Singleton<BagManager>.Instance.GetSlot(3).TempCount());   // the bag's card is held by the forge
			TapSendsNothing(peer, forge, "offset/OK");   // 149 < 150: UIShare refuses
			peer.Reply(CommandCode.Money, (byte)Priority2.Gold, 150);
			Harness.FramesUntil(() => Singleton<BagManager>.Instance.Gold == 150);
			Harness.Click(forge, "offset/OK");

			Sent sent = Next(peer, CommandCode.bn);
			Assert.Equal(3, sent.Byte());          // the card's bag slot
			Assert.Equal(2, sent.Byte());
			Assert.Equal(7, sent.Byte());          // the material's bag slot
			Assert.Equal(0, sent.Byte());
			Assert.True(sent.AtEnd);

			// The server forges: the bag slot now holds the card at forge level 1, then aQ names that slot.
			peer.Reply(CommandCode.BagSlot, BagItem(3, 510, 1, 1));
			peer.Reply(CommandCode.aQ, (byte)3);
			Harness.FramesUntil(() => forge.m_cardSlot.item.ForgeLevel == 1);
			Assert.Equal(510, forge.m_cardSlot.item.ItemId);
			Assert.Equal(520, inlay.m_cardSlot.item.ItemId);   // the forge's reply leaves the inlay's card alone

			// The five tabs: each opens its screen, which selects its own tab.
			Harness.Click(forge, "offset/Tabs/Tab1");
			Assert.True(IBaseUI<UICardSynthesis>.isSimpleShow());
			Assert.Equal(1, UICardSynthesis.instance.m_groupTabs.getCurSelectIndex());
			Harness.Click(UICardSynthesis.instance, "offset/Tabs/Tab0");
			Assert.True(IBaseUI<UICardUpgrade>.isSimpleShow());
			Assert.Equal(0, UICardUpgrade.instance.m_groupTabs.getCurSelectIndex());
			Harness.Click(UICardUpgrade.instance, "offset/Tabs/Tab3");
			Assert.True(IBaseUI<UICardInlay>.isSimpleShow());
			Assert.Equal(3, UICardInlay.instance.m_groupTabs.getCurSelectIndex());
			Harness.Click(UICardInlay.instance, "offset/Tabs/Tab4");
			Assert.True(IBaseUI<UIModifyPrefix>.isSimpleShow());
			Assert.Equal(4, UIModifyPrefix.instance.m_groupTabs.getCurSelectIndex());
			Harness.Click(UIModifyPrefix.instance, "offset/Tabs/Tab2");
			Assert.Equal(2, forge.m_groupTabs.getCurSelectIndex());
			Assert.Equal(1, CardScreensShown());
			Assert.Null(forge.m_cardSlot.item);    // reopening resets the forge
		}
	}

	[Fact]
	public void Job42_InlayAGemFromTheForgeTabSendsItemGemInlayAndTheReplyShowsTheInlaidCard()
	{
		using (Peer peer = EnterScene())
		{
			Tables.Card(520, 1, holes: "2:0:0");   // hole 1 takes gems of type 2
			GemRows();
			Tables.Load<GemData>("loadSuffixTable", "41," + (ushort)Frame.MaxHp + ":0:10:0,5,2");   // gem 621: type 5, grade 2
			Tables.Item(621, Stage.Gem, (ushort)Frame.Gem + ":0:41:0");
			SendBag(peer, BagItem(4, 520, 1), BagItem(9, 620, 3), BagItem(10, 621, 1));

			UICardForge forge = OpenForgeFromBag();
			Harness.Click(forge, "offset/Tabs/Tab3");
			UICardInlay inlay = UICardInlay.instance;
			Assert.True(IBaseUI<UICardInlay>.isSimpleShow());
			Assert.False(IBaseUI<UICardForge>.isSimpleShow());   // the inlay takes the forge's place
			Assert.Equal(inlay.gameObject, UIBag.instance.m_bagLocker.OwnerObject);
			PutFromBag(4);
			Assert.Equal(520, inlay.m_cardSlot.item.ItemId);
			Harness.Click(inlay, "offset/OK");     // a card and no gem: onOK returns at its own check, nothing is sent
			PutFromBag(10, false);                 // the bag offers no inlay for a gem of another type
			PutFromBag(9);
			Assert.Equal(620, inlay.m_gemSlot_1.item.ItemId);
			Harness.Click(inlay, "offset/OK");

			Sent sent = Next(peer, CommandCode.ITEM_GEM_INLAY);
			Assert.Equal(4, sent.Byte());          // the card's bag slot
			Assert.Equal(3, sent.Byte());
			Assert.Equal(9, sent.Byte());          // the gem's bag slot
			Assert.Equal(0, sent.Byte());          // hole 1
			Assert.True(sent.AtEnd);
			// A refusal (255) leaves card and gem in place and OK ready to ask again.
			peer.Reply(CommandCode.ITEM_GEM_INLAY, (byte)255);
			peer.Reply(CommandCode.Money, (byte)Priority2.Gem, 7);
			Harness.FramesUntil(() => Singleton<BagManager>.Instance.Gem == 7);
			Harness.Click(inlay, "offset/OK");
			Assert.Equal(9, Next(peer, CommandCode.ITEM_GEM_INLAY).Body[2]);

			peer.Reply(CommandCode.BagSlot, BagItem(4, 520, 1, 0, 620));
			peer.Reply(CommandCode.ITEM_GEM_INLAY, (byte)4);
			Harness.FramesUntil(() => inlay.m_cardSlot.item.Strength == 620);   // the card's first gem, from BagSlot
			Assert.Equal(2, inlay.m_cardSlot.item.m_gemType1);                  // in hole 1, of the hole's type
			Assert.Null(inlay.m_gemSlot_1.item);   // the card was put again: its holes are empty
			Assert.Null(forge.m_cardSlot.item);    // the inlay's reply (the same command as the forge's) leaves the forge alone
		}
	}

	static int CardScreensShown()
	{
		bool[] shown = { IBaseUI<UICardUpgrade>.isSimpleShow(), IBaseUI<UICardSynthesis>.isSimpleShow(), IBaseUI<UICardForge>.isSimpleShow(),
			IBaseUI<UICardInlay>.isSimpleShow(), IBaseUI<UIModifyPrefix>.isSimpleShow() };
		return Array.FindAll(shown, x => x).Length;
	}

	[Fact]
	public void Job43_CombineFiveCardsFromTheForgeTabSendsImCardComposeAndTheReplyRefillsTheSlots()
	{
		using (Peer peer = EnterScene())
		{
			// Card rows whose attribute column carries the player-card entry the synthesis's filter asks for (Frame.PLAYER_CARD).
			foreach (ushort id in new ushort[] { 530, 531 })
				Tables.Load<ItemTemplate>("loadCardTable", $"{id},card{id},{id},0,0,0,0,1,0,1,0,0,0,,{(ushort)Frame.PLAYER_CARD}:0:0:0,0,0,");
			// A bag of four slots, all filled (RefsBag, capacity 4); the five cards leave one card in each of their two slots.
			peer.Reply(CommandCode.Bag, (byte)4, (byte)4, BagItem(0, 530, 5), BagItem(1, 530, 2), BagItem(2, 531, 1), BagItem(3, 531, 1));
			Harness.FramesUntil(() => Singleton<BagManager>.Instance.GetSlot(3) != null);

			Harness.Click(OpenForgeFromBag(), "offset/Tabs/Tab1");
			UICardSynthesis synthesis = UICardSynthesis.instance;
			Assert.Equal(synthesis.gameObject, UIBag.instance.m_bagLocker.OwnerObject);
			for (int i = 0; i < 4; i++) PutFromBag(0);
			Assert.Equal(1, Singleton<BagManager>.Instance.GetSlot(0).TempCount());
			Harness.Click(synthesis, "offset/OK"); // four cards: OK stays disabled (resetOther), nothing is sent
			PutFromBag(1);
			TapSendsNothing(peer, synthesis, "offset/OK");   // no slot free for the new card: BagManager.HasEnoughCost refuses
			// The server empties slot 3 (RefseqBag): with a slot free, OK goes out.
			peer.Reply(CommandCode.BagSlot, BagItem(3, 0, 0));
			Harness.FramesUntil(() => Singleton<BagManager>.Instance.GetSlot(3) == null);
			Harness.Click(synthesis, "offset/OK");

			Sent sent = Next(peer, CommandCode.IM_CARD_COMPOSE);
			Assert.Equal(new byte[] { 0, 0, 0, 0, 1 }, new[] { sent.Byte(), sent.Byte(), sent.Byte(), sent.Byte(), sent.Byte() });
			Assert.True(sent.AtEnd);

			// The server used the five cards and made a 531 in slot 2: the reply lists what is left to show (255 = none).
			peer.Reply(CommandCode.BagSlot, BagItem(0, 530, 1));
			peer.Reply(CommandCode.BagSlot, BagItem(1, 530, 1));
			peer.Reply(CommandCode.IM_CARD_COMPOSE, (byte)2, (byte)255, (byte)255, (byte)255, (byte)255, (byte)1);
			Harness.FramesUntil(() => synthesis.m_stuffSlot[1].item == null);
			Assert.Equal(531, synthesis.m_stuffSlot[0].item.ItemId);
			Assert.Null(synthesis.m_stuffSlot[4].item);
		}
	}

	[Fact]
	public void Job44_UpgradeWithFourMaterialsAndTheProtectionScrollFromTheForgeTabSendsECardUpgradeSendAndTheReplyRefillsTheSlots()
	{
		using (Peer peer = EnterScene())
		{
			Tables.Item(540, Stage.Equip, subType: 2, career: 5);
			Tables.Item(541, Stage.Equip, subType: 2, career: 5);
			SendBag(peer, BagItem(5, 540, 1), BagItem(6, 541, 1), BagItem(8, 541, 1), BagItem(10, 541, 1), BagItem(11, 541, 1));
			// protection: ceil(500 × 0.6^(10 − Element 5) × 0.15 × Material 2) × 10 + 5 = 125 diamonds
			peer.Reply(CommandCode.Money, (byte)Priority2.Gem, 124);
			Harness.FramesUntil(() => Singleton<BagManager>.Instance.Gem == 124);

			Harness.Click(OpenForgeFromBag(), "offset/Tabs/Tab0");
			UICardUpgrade upgrade = UICardUpgrade.instance;
			Assert.Equal(upgrade.gameObject, UIBag.instance.m_bagLocker.OwnerObject);
			foreach (int slot in new[] { 5, 6, 8, 10 }) PutFromBag(slot);
			Harness.Click(upgrade, "offset/OK");   // a slot empty: OK stays disabled (resetOther), nothing is sent
			PutFromBag(11);
			Harness.Click(upgrade, "offset/SafeScroll");
			Assert.True(upgrade.m_safeScroll.isChecked);
			TapSendsNothing(peer, upgrade, "offset/OK");   // 124 < 125: UIShare.checkMoneyCostEnough refuses
			peer.Reply(CommandCode.Money, (byte)Priority2.Gem, 125);
			Harness.FramesUntil(() => Singleton<BagManager>.Instance.Gem == 125);
			Harness.Click(upgrade, "offset/OK");

			Sent sent = Next(peer, CommandCode.eCardUpgradeSend);
			Assert.Equal(new byte[] { 5, 6, 8, 10, 11, 1 }, new[] { sent.Byte(), sent.Byte(), sent.Byte(), sent.Byte(), sent.Byte(), sent.Byte() });
			Assert.True(sent.AtEnd);

			// The upgrade failed and took two materials: the reply names what is still there.
			peer.Reply(CommandCode.BagSlot, BagItem(6, 0, 0));
			peer.Reply(CommandCode.BagSlot, BagItem(8, 0, 0));
			peer.Reply(CommandCode.eCardUpgradeRecv, (byte)5, (byte)255, (byte)255, (byte)10, (byte)11, (byte)0);
			Harness.FramesUntil(() => upgrade.m_stuffSlot[1].item == null);
			Assert.Equal(540, upgrade.m_stuffSlot[0].item.ItemId);
			Assert.Null(upgrade.m_stuffSlot[2].item);
			Assert.Equal(10, upgrade.m_stuffSlot[3].item.Grade);
			Assert.Equal(11, upgrade.m_stuffSlot[4].item.Grade);
		}
	}

	[Fact]
	public void Rule_ACardsAffixFromItsBagPacketAddsTheAffixRowsAttributeForTheCardsStarTimesTheAffixLevel()
	{
		using (Peer peer = EnterScene())
		{
			// The affix table's row 7: one attribute set per star (columns 3-12), +10 MaxHp at star 1, +1 at the others.
			string one = (ushort)Frame.MaxHp + ":0:1:0";
			Tables.Load<AffixConfig>("loadPrefixTable", "7,affix,0," + (ushort)Frame.MaxHp + ":0:10:0," + string.Join(",", new[] { one, one, one, one, one, one, one, one, one }));
			Tables.Load<ItemTemplate>("loadCardTable", "550,card550,550,1,0,0,0,1,0,1,0,0,0,,,0,1,");   // a star-1 card
			SendBag(peer, BagItem(3, 550, 1, affixLevel: 2, affixId: 7));   // the card carries affix row 7 at level 2

			int total, percent;
			Singleton<BagManager>.Instance.SumStats(new[] { Singleton<BagManager>.Instance.GetSlot(3) }, Frame.MaxHp, out total, out percent);
			Assert.Equal(20, total);
			Singleton<BagManager>.Instance.SumStats(new[] { Singleton<BagManager>.Instance.GetSlot(3) }, Frame.MaxHp, out total, out percent);
			Assert.Equal(20, total);   // the level scales the row's level-1 amount, not the last result
		}
	}

	[Fact]
	public void Job42_AGemOverAnInlaidHoleAsksFirstAndTheAnswerStopsAtItsHiddenCallbackName()
	{
		using (Peer peer = EnterScene())
		{
			Tables.Card(520, 1, holes: "2:0:0");
			GemRows();
			SendBag(peer, BagItem(4, 520, 1, 0, 620), BagItem(9, 620, 1));   // hole 1 already holds gem 620

			Harness.Click(OpenForgeFromBag(), "offset/Tabs/Tab3");
			UICardInlay inlay = UICardInlay.instance;
			PutFromBag(4);
			PutFromBag(9);
			Harness.Click(inlay, "offset/OK");
			Assert.True(IBaseUI<UIMsgbox>.isSimpleShow());
			// The box calls back StringTable.GetString258 (blank, would be callbackOnOK): OK reaches no handler, nothing is sent.
			TapSendsNothing(peer, UIMsgbox.instance, "offset/OK");
			Assert.False(IBaseUI<UIMsgbox>.isSimpleShow());
		}
	}
}
