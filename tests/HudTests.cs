// Jobs 19-23, 29, 30: the HUD over the scene (UIShare, the target portrait and player menu, the world map), the tutorial
// (GuideMng through UIGuide) and sound and effects (AudioMng, EnvironmentSE, EffectMng, BuffListMng).
using System;
using System.Collections.Generic;
using System.IO;
using App.Codecs;
using App.Display;
using App.Net;
using App.PetPlacement;
using Game;
using UnityEngine;
using Xunit;

public class HudTests
{
	const ushort SceneId = 1;
	const int LocalId = 1001;
	const int OtherId = 2002;

	/// <summary>RoleWhInf for a role: id, name, scene, sex, flags, 6 worn items, gold, silver, gem, armed, two times, level, stage.</summary>
	static void RoleDetail(Peer peer, int id, string name, int gold)
	{
		peer.Reply(CommandCode.RoleDetailInfo, SceneTests.Values(id, name, (byte)SceneId, (byte)0, (byte)0,
			SceneTests.WornItem(), SceneTests.WornItem(), SceneTests.WornItem(), SceneTests.WornItem(), SceneTests.WornItem(), SceneTests.WornItem(), gold, 0, 0, (byte)0, 0, 0, (byte)12, (byte)1));
	}

	static void AddItemRow(ushort id, Stage category)
	{
		Singleton<TableLoader>.Instance.GetTable<ItemTemplate>()[id] = new ItemTemplate { Id = id, Name = "item" + id, Icon = "icon" + id, Category = category };
	}

	/// <summary>One bag item as ItemInstance.Decode(…, Sequence.Bag) reads it: slot, id, bound, bonus count, durability, expiry,
	/// count, forge level, three gem ids.</summary>
	static byte[] BagItem(byte slot, ushort itemId, ushort count)
	{
		var s = new MemoryStream();
		var w = new BinaryWriter(s);
		w.Write(slot); w.Write(itemId); w.Write((byte)0); w.Write((byte)0); w.Write((ushort)0); w.Write(0u);
		w.Write(count); w.Write((byte)0); w.Write((ushort)0); w.Write((ushort)0); w.Write((ushort)0);
		return s.ToArray();
	}

	[Fact]
	public void Job19_UIShareOpensCharacterChatFacesTeamVipAndAutoHuntStopsAtHp()
	{
		using (Peer peer = SceneTests.EnterScene())
		{
			UIShare share = UIShare.instance;
			Harness.Click(share, "RoleInfo/Photo");
			Assert.True(SceneTests.Shown<UIRoleInfo>());
			IBaseUI<UIRoleInfo>.simpleHide();

			Harness.Click(share, "SimpleChat");
			Assert.True(IBaseUI<UIChat>.isSimpleShow());
			Harness.Click(share, "SimpleChat");
			Assert.False(IBaseUI<UIChat>.isSimpleShow());

			// The emote grid shows 5 frames after its button (UIShare.Update).
			Assert.False(share.m_groupSceneFaces.gameObject.activeSelf);
			Harness.Click(share, "SimpleChat/FaceBtn");
			Harness.FramesUntil(() => share.m_groupSceneFaces.gameObject.activeSelf, 20);

			Harness.Click(share, "Team");
			Assert.True(SceneTests.Shown<UITeam>());
			Harness.Click(share, "VIP");
			Assert.True(SceneTests.Shown<UIVIP>());

			// Auto-hunt: the check goes on, then Player.beginGuaiJi refuses because m_couldOperating asks RoleData.IsDieState, which
			// reads curAttrVal.val_hp that nothing the server sends fills (see SceneTests.Job17): the check is set back off.
			Harness.Click(share, "GuaiJi");
			Assert.False(share.m_checkGuaiJi.isChecked);
			Assert.False(SceneMng.instance.m_localPlayer.m_roleInfo.F());
		}
	}

	[Fact]
	public void Job20_QuickEquipSendsItemOperationRequest()
	{
		using (Peer peer = SceneTests.EnterScene())
		{
			// The item table's row 602: an artifact for slot 0 (column 12) that adds 20 attack power (column 18, 17:0:20:0).
			SceneTests.LoadRows<ItemTemplate>("loadItemTable", "602,Ring,1,4,0,0,0,0,0,0,0,0,0,1,,10,0,,17:0:20:0,0,0,,");
			peer.Reply(CommandCode.Bag, (byte)40, (byte)1, BagItem(3, 602, 1));
			BagManager bag = Singleton<BagManager>.Instance;
			Harness.FramesUntil(() => bag.Slots[3] != null);
			// ItemHandleResult (success, the bag slot 3, the item's slot pSlt 3): the new item scores more than the empty slot 0
			// (0), so BagManager files it as an improvement and UIShare.Update offers it.
			peer.Reply(CommandCode.ItemHandleResult, (byte)Tier.Success, (byte)3, (ushort)3);
			UIShare share = UIShare.instance;
			Harness.FramesUntil(() => share.m_quickEquipRoot.activeSelf);
			Assert.Equal(602, share.m_quickEquipItemSlot.item.ItemId);
			Harness.Click(share, "QuickEquipCtrl/QuickEquip/Equip");
			Assert.False(share.m_quickEquipRoot.activeSelf);
			// ItemOperationRequest: server time, operation 1 (equip), bag slot, count 1.
			Sent sent = SceneTests.ReceiveCommand(peer, CommandCode.ItemOperationRequest);
			sent.UInt();
			Assert.Equal(1, sent.Byte());
			Assert.Equal(3, sent.Byte());
			Assert.Equal(1, sent.UShort());
		}
	}

	[Fact]
	public void Job21_ExchangeAndStoreJumpStopAtTheirMsgboxCallbacks()
	{
		using (Peer peer = SceneTests.EnterScene())
		{
			const ushort exchangeId = 5;
			AddItemRow(501, Stage.Material);
			AddItemRow(700, Stage.Material);
			peer.Reply(CommandCode.Bag, (byte)40, (byte)1, BagItem(0, 501, 3));
			Harness.FramesUntil(() => Singleton<BagManager>.Instance.Slots[0] != null);
			// The exchange row as its table (hidden file name) would hold it: item 700 ×1 for 2 × item 501, no money.
			var row = new ExchangeConfig { Id = 700, Chapter = 1, Kind = Priority2.Null };
			row.RequiredIds.Add(501);
			row.OptionalIds.Add(2);
			Singleton<TableLoader>.Instance.GetTable<ExchangeConfig>()[exchangeId] = row;

			UIShare share = UIShare.instance;
			share.gameObject.SendMessage("showExchangePanel", new object[] { exchangeId, share.gameObject });
			Assert.True(IBaseUI<UIMsgbox>.isSimpleShow());
			Assert.Equal(exchangeId, (ushort)UIMsgbox.A.callbackParam);
			// Its OK goes to the callback named by StringTable.fE (hidden, blank; it stands for callbackExchange, which sends
			// TidyAndLoseItemOrSkill): the exchange stops here.
			Assert.Equal("", UIMsgbox.A.callbackFun);
			IBaseUI<UIMsgbox>.simpleHide();

			// Short of bound gold: the store offer's callback is StringTable.FN (hidden, blank; it stands for
			// callbackCheckMoneyCostLinkStore, which opens UIStore): the jump stops there.
			Assert.False(share.checkMoneyCostEnough(Priority2.GoldBind, 100));
			Assert.True(IBaseUI<UIMsgbox>.isSimpleShow());
			Assert.Same(share.gameObject, UIMsgbox.A.callbackObj);
			Assert.Equal("", UIMsgbox.A.callbackFun);
		}
	}

	[Fact]
	public void Job22_TargetPortraitPopsThePlayerMenuWhoseHandlersAreHidden()
	{
		using (Peer peer = SceneTests.EnterScene())
		{
			RoleDetail(peer, OtherId, "Other", 0);
			Harness.FramesUntil(() => Singleton<SceneRoleManager>.Instance.GetRoleName((PackedDbId)OtherId) == "Other");
			IBaseUI<UITargetSceneInfo>.simpleShow(UITargetSceneInfo.TargetKind.RoleDbid, (PackedDbId)OtherId);
			UITargetSceneInfo target = UITargetSceneInfo.instance;
			// The portrait follows the role's entry every 0.2 s (level shown is its partner's, 0 here).
			Harness.FramesUntil(() => target.m_showName.text.Contains("Other"));
			Assert.Equal("0", target.m_level.text);

			Harness.Click(target, "Photo");
			Assert.True(IBaseUI<UIPopMenu>.isSimpleShow());
			UIPopMenu menu = UIPopMenu.instance;
			Assert.Equal("Other", menu.m_titleLabel.text);
			// Team, whisper, PK, the two social options and view info (trade only when UIManager.m_tradeEnable).
			int shown = 0;
			foreach (Transform option in menu.m_optionRoot) if (option.gameObject.activeSelf) shown++;
			Assert.Equal(6, shown);
			// Each option calls the handler named by a hidden StringTable string (Fv: onRequestTeam → TeamApplyRequest, Fw:
			// onPrivateChat, Fx: onTradeRequest → TradeRequest, Fy: onPKRequest → PKRequest, fb: onViewRole), all blank:
			// a tap on the first option reaches nothing and no TeamApplyRequest is sent — the menu stops here.
			Harness.Click(menu, "offset/Options/Option(Clone)");
			Assert.False(IBaseUI<UIPopMenu>.isSimpleShow());
		}
	}

	[Fact]
	public void Job23_WorldMapBrowsesWorldAndRegionMaps()
	{
		using (Peer peer = SceneTests.EnterScene())
		{
			// The radar opens the region map of the current scene (UIScene.onOpenWorldMap), titled by its row.
			Harness.Click(UIScene.instance, "SmallMap/Radar");
			UIWorldMap map = UIWorldMap.instance;
			Assert.False(map.m_groupWorldMap.gameObject.activeSelf);
			Assert.True(map.m_groupSubMap.gameObject.activeSelf);
			Assert.True(map.m_groupNpcList.gameObject.activeSelf);
			Assert.Equal("Scene1", map.m_title.text);
			// The NPC list's items call the handler named by StringTable.Gz (hidden, blank; it stands for onClickFunNpcMenu →
			// Player.findNpc): the auto-walk to an NPC stops there.

			Harness.Click(map, "offset/Sub/WorldBtn");
			Assert.True(map.m_groupWorldMap.gameObject.activeSelf);
			Assert.False(map.m_groupSubMap.gameObject.activeSelf);

			// Map0 is scene 101, not in the scene table: a tip and the world map stays.
			Harness.Click(map, "offset/World/Map0");
			Assert.True(map.m_groupWorldMap.gameObject.activeSelf);

			Harness.Click(map, "offset/World/CurMap");
			Assert.True(map.m_groupSubMap.gameObject.activeSelf);
		}
	}

	[Fact]
	public void Job29_GuideStepsGoThroughUIGuideAndAreRecorded()
	{
		using (Peer peer = SceneTests.EnterScene())
		{
			// The local player's info makes its data ready: GuideMng starts at step 0 with a tap-to-go-on tip.
			RoleDetail(peer, LocalId, "Hero", 0);
			Harness.FramesUntil(() => SceneTests.Shown<UIGuide>());
			Assert.True(UIGuide.instance.m_groupType4.activeSelf);
			Harness.Click(UIGuide.instance, "offset/Type4");
			Assert.Equal(1, SceneTests.ReceiveCommand(peer, CommandCode.cs_generic_setup).Byte());

			// Step 1: dialogue 1 (its table has a hidden file name: no lines), one tap ends it.
			Harness.FramesUntil(() => SceneTests.Shown<UIGuide>() && UIGuide.instance.m_groupType3.activeSelf);
			Harness.Click(UIGuide.instance, "offset/Type3");
			Assert.Equal(2, SceneTests.ReceiveCommand(peer, CommandCode.cs_generic_setup).Byte());

			// Steps 2-6 are the first NPC fight, already past for a role that has them: recorded up to 7.
			for (byte step = 3; step <= 7; step++)
			{
				Assert.Equal(step, SceneTests.ReceiveCommand(peer, CommandCode.cs_generic_setup).Byte());
			}
			Assert.Equal(7, GuideMng.instance.CurGuideStep);
		}
	}

	[Fact]
	public void Job30_SoundSwitchesEnvironmentSoundsAndBuffIconsWithoutBundles()
	{
		using (Peer peer = SceneTests.EnterScene())
		{
			AudioMng audio = AudioMng.instance;
			GameObject env = new GameObject("env");
			env.AddComponent<EnvironmentSE>();
			Assert.True(env.activeSelf);
			audio.m_enableSE = false;
			Assert.False(env.activeSelf);
			audio.EnableBGSE = true;
			Assert.True(env.activeSelf);

			// No sound bundle: the music source is made but nothing plays; the BG switch mutes it.
			audio.playBG("bg");
			Assert.NotNull(audio.m_curBGSource);
			Assert.False(audio.m_curBGSource.isPlaying);
			audio.m_enableBG = false;
			Assert.Equal(0f, audio.m_curBGSource.volume);
			// No effect bundle: EffectMng makes no effect.
			Assert.Null(EffectMng.instance.generateEffect("ef_UIMySmile03", null, -1));

			// A buff icon on UIShare's buff row, as its table row (hidden file name) would give it.
			Singleton<TableLoader>.Instance.GetTable<BuffData>()[48] = new BuffData { Id = 48, Name = "b48", Title = "buff48" };
			Transform owner = UIShare.instance.m_buffOwner;
			BuffListMng.instance.addBuff(owner, false, 48, 100);
			UISprite icon = owner.GetComponentInChildren<UISprite>();
			Assert.NotNull(icon);
			Assert.Equal("buff48", icon.spriteName);
			// Its tap handler is StringTable.GetString145 (hidden, blank; it stands for onClickBuff's tooltip): stops there.
			Assert.Equal("", icon.GetComponent<UIButtonMessage>().functionName);
			BuffListMng.instance.removeBuff(owner, 48);
			Harness.Frames(1);
			Assert.Null(owner.GetComponentInChildren<UISprite>());
		}
	}
}
