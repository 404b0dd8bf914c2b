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
using static Harness;

public class HudTests
{
	const ushort SceneId = 1;
	const int LocalId = 1001;
	const int OtherId = 2002;

	/// <summary>RoleWhInf for a role: id, name, scene, sex, flags, 6 worn items, gold, silver, gem, guide step, two times, level
	/// (the role's own, 30, apart from the partner's levels that PetWhInf and PetSimInf give), stage.</summary>
	internal static void RoleDetail(Peer peer, int id, string name, int gold, byte guideStep = 0)
	{
		peer.Reply(CommandCode.RoleDetailInfo, SceneTests.Values(id, name, (byte)SceneId, (byte)0, (byte)0,
			SceneTests.WornItem(), SceneTests.WornItem(), SceneTests.WornItem(), SceneTests.WornItem(), SceneTests.WornItem(), SceneTests.WornItem(), gold, 0, 0, guideStep, 0, 0, (byte)30, (byte)1));
	}

	/// <summary>PetWhInf (RoleAppearanceInfo) for a role's partner: id, vocation, stage, level, name, exp, stage exp, HP, MP, the
	/// seven allocated points, 6 worn items, form (none), angel.</summary>
	internal static object[] PartnerInfo(int id, Flags vocation, Weight stage, byte level, uint exp, uint hp, uint mp)
	{
		return SceneTests.Values(id, (byte)vocation, (byte)stage, level, "", exp, (ushort)0, hp, mp,
			(ushort)0, (ushort)0, (ushort)0, (ushort)0, (ushort)0, (ushort)0, (ushort)0,
			SceneTests.WornItem(), SceneTests.WornItem(), SceneTests.WornItem(), SceneTests.WornItem(), SceneTests.WornItem(), SceneTests.WornItem(),
			(byte)Group.None, (byte)0);
	}

	[Fact]
	public void Job19_UIShareOpensCharacterChatFacesTeamVipAndAutoHuntStopsAtHp()
	{
		using (Peer peer = SceneTests.EnterScene())
		{
			UIShare share = UIShare.instance;
			Harness.Click(share, "RoleInfo/Photo");
			Assert.True(SceneTests.Shown<UIRoleInfo>());
			Harness.Click(UIRoleInfo.instance, "close");
			Assert.False(SceneTests.Shown<UIRoleInfo>());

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

			// Auto-hunt: with the partner's HP from HpMp the player may act; Player.beginGuaiJi sets the hunt flag on the role's entry
			// in the scene's role map, which is the local role, and the box stays on (UIShare.refreshCheckGuaiJi reads it as F()).
			peer.Reply(CommandCode.CounterUpdate, 100u, 50u);
			Harness.FramesUntil(() => SceneMng.instance.m_localPlayer.m_couldOperating);
			Assert.True(share.m_checkGuaiJi.gameObject.activeInHierarchy);
			Harness.Click(share, "GuaiJi");
			Assert.True(share.m_checkGuaiJi.isChecked);
			Assert.True(SceneMng.instance.m_localPlayer.m_roleInfo.IsRoleInfoGuaJiState());
			// The server's TransScn to another scene (its row through the scene table's row loader) makes the HUD anew; shown, it
			// sets the box from the role's state: it is on.
			Tables.Scene(2);
			peer.Reply(CommandCode.TransScn, (byte)2, (short)10, (short)0, (short)20);
			Harness.FramesUntil(() => UIShare.instance != share && IBaseUI<UIShare>.isSimpleShow());
			Assert.True(UIShare.instance.m_checkGuaiJi.isChecked);
		}
	}

	/// <summary>The level table (hidden file name) through its row loader: 100 exp a level.</summary>
	static void LevelTable()
	{
		var levels = new System.Text.StringBuilder("#level,exp\n");
		for (int i = 1; i <= 20; i++) levels.Append(i).Append(",100\n");
		Singleton<IconResolver>.Instance.LoadUpgradeExp(new StringReader(levels.ToString()));
	}

	[Fact]
	public void Job19_ThePortraitShowsThePartnersLevelAndExpFromItsPackets()
	{
		// Before the scene comes in: PetWhInf gives the partner at level 11; LevUpAoi raises it to 12 and Exp sets 50 of the
		// level's 100. The HUD reads them when the scene comes in (TransScn shows UIShare).
		using (Peer peer = Harness.EnterGame(p =>
		{
			SceneTests.LoadRows();
			LevelTable();
			p.Reply(CommandCode.RoleAppearanceInfo, PartnerInfo(LocalId, Flags.MAGIC, Weight.STAGE_1, 11, 0, 100, 50));
			p.Reply(CommandCode.RoleUpgrade, LocalId, (byte)12);
			p.Reply(CommandCode.MoneyUpdate, 50u);
			Harness.FramesUntil(() => SceneMng.instance.m_localPlayer.m_roleInfo.m_onlineData.m_money == 50);
		}, LocalId, x: 10, z: 20))
		{
			Assert.Equal("12", UIShare.instance.m_petLevel.text);
			Assert.Equal(0.5f, UIShare.instance.m_expSlider.sliderValue, 3);
		}
	}

	[Fact]
	public void Job20_QuickEquipSendsItemOperationRequest()
	{
		using (Peer peer = SceneTests.EnterScene())
		{
			// The item table's row 602: an artifact for part 0 that adds 20 attack power (effect 17:0:20:0).
			Tables.Item(602, Stage.Artifact, "17:0:20:0");
			peer.Reply(CommandCode.Bag, (byte)40, (byte)1, BagItem(3, 602, 1));
			BagManager bag = Singleton<BagManager>.Instance;
			Harness.FramesUntil(() => bag.Slots[3] != null);
			// ItemHandleResult (success, the bag slot 3, the item's slot pSlt 3): the new item scores more than the empty slot 0
			// (0), so BagManager files it as an improvement and UIShare.Update offers it.
			peer.Reply(CommandCode.ItemHandleResult, (byte)Tier.Success, (byte)3, (ushort)3);
			UIShare share = UIShare.instance;
			Harness.FramesUntil(() => share.m_quickEquipRoot.activeSelf);
			Assert.Equal("602", share.m_quickEquipItemSlot.icon.spriteName);
			Harness.Click(share, "QuickEquipCtrl/QuickEquip/Equip");
			Assert.False(share.m_quickEquipRoot.activeSelf);
			// ItemOperationRequest: server time, operation 1 (equip), bag slot, count 1.
			Sent sent = Next(peer, CommandCode.ItemOperationRequest);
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
			Tables.Item(501, Stage.Material);
			Tables.Item(700, Stage.Material);
			peer.Reply(CommandCode.Bag, (byte)40, (byte)1, BagItem(0, 501, 3));
			Harness.FramesUntil(() => Singleton<BagManager>.Instance.Slots[0] != null);
			// The exchange row through its row loader: item 700 ×1 for 2 × item 501, no money.
			Tables.Load<ExchangeConfig>("loadExchangeTable", $"{exchangeId},ex5,700:1,,501:2,tab");

			// The exchange command (ConditionFactory's "exchange" action) is what calls showExchangePanel; its action names are
			// hidden strings (StringTable.GetString85-91, all blank), so no command reaches it: the call is made as the command would.
			UIShare share = UIShare.instance;
			share.gameObject.SendMessage("showExchangePanel", new object[] { exchangeId, share.gameObject });
			// An OK/Cancel box on the exchange's id, answering UIShare: its OK goes to the callback named by StringTable.fE (hidden,
			// blank; it stands for callbackExchange, which sends TidyAndLoseItemOrSkill): the exchange stops here. Cancel closes it.
			Assert.True(IBaseUI<UIMsgbox>.isSimpleShow());
			Assert.Equal(UIMsgbox.MsgboxStyle.OK_CANCEL_BTN, UIMsgbox.Instance.style);
			Assert.Equal(exchangeId, (ushort)UIMsgbox.Instance.callbackParam);
			Assert.Same(share.gameObject, UIMsgbox.Instance.callbackObj);
			Harness.Click(UIMsgbox.Instance, "offset/Cancel");
			Assert.False(IBaseUI<UIMsgbox>.isSimpleShow());

			// Short of bound gold at the store: a store row (its row loader) selling item 700 for 100 bound gold; the store asks
			// for its stock and RefsShp (count, id, stock) makes it ready.
			Tables.Load<StoreItemData>("loadStoreTable", "21,0,700,1,4,100,,,s21,0,,,,0,0");
			Harness.Click(UIScene.instance, "ChainUp/Store");
			peer.Reply(CommandCode.RefsShp, (byte)1, (ushort)21, (ushort)5);
			Harness.FramesUntil(() => Singleton<StoreController>.Instance.StoreReady);
			Harness.Frames(1);
			StoreMenuItem offer = null;
			foreach (StoreMenuItem item in UIStore.instance.m_storeItemParent.GetComponentsInChildren<StoreMenuItem>())
				if (item.storeItemID == 21) offer = item;
			Assert.True(offer.gameObject.activeInHierarchy);
			// The row's buy handler name is hidden (StringTable fu): onBuy is called as the row's buy would call it. UIShare's check
			// offers the store in its own OK/Cancel box (not the store's confirmation, which answers UIStore); that box's callback is
			// StringTable.FN (hidden, blank; it stands for callbackCheckMoneyCostLinkStore, which opens UIStore): the jump stops there.
			UIStore.instance.SendMessage("onBuy", offer);
			Assert.True(IBaseUI<UIMsgbox>.isSimpleShow());
			Assert.Equal(UIMsgbox.MsgboxStyle.OK_CANCEL_BTN, UIMsgbox.Instance.style);
			Assert.Same(share.gameObject, UIMsgbox.Instance.callbackObj);
			Assert.Same(share.gameObject, UIMsgbox.Instance.owner);
		}
	}

	[Fact]
	public void Job22_TargetPortraitPopsThePlayerMenuWhoseHandlersAreHidden()
	{
		using (Peer peer = SceneTests.EnterScene())
		{
			RoleDetail(peer, OtherId, "Other", 0);
			Harness.FramesUntil(() => Singleton<SceneRoleManager>.Instance.GetRoleName((PackedDbId)OtherId) == "Other");
			// PetSimInf: id, vocation, stage, name, level 12, 6 worn items, form, angel, power.
			peer.Reply(CommandCode.RoleEquipInfo, SceneTests.Values(OtherId, (byte)Flags.MAGIC, (byte)Weight.STAGE_1, "", (byte)12,
				SceneTests.WornItem(), SceneTests.WornItem(), SceneTests.WornItem(), SceneTests.WornItem(), SceneTests.WornItem(), SceneTests.WornItem(), (byte)0, (byte)0, 0));
			Harness.FramesUntil(() => Singleton<SceneRoleManager>.Instance.HasRoleInfo((PackedDbId)OtherId));
			// RoleMov (level 31, the role's own, as RoleWhInf's 30): within sight of the player (at 10, 0, 20), shown by name only
			// (see SceneTests.ShowOtherRolesAsNames).
			SceneTests.ShowOtherRolesAsNames();
			peer.Reply(CommandCode.RolePosition, OtherId, (ushort)0, (short)12, (short)0, (short)22, (byte)0, (byte)31);
			Harness.FramesUntil(() => Singleton<SceneRoleManager>.Instance.GetRoleEntry((PackedDbId)OtherId, false).Owner != null);
			// Nothing in src opens the portrait for a role but a Physics pick of the role's collider in the scene (the engine
			// stand-in has no physics); it is opened as that pick would open it, on the role's id.
			IBaseUI<UITargetSceneInfo>.simpleShow(UITargetSceneInfo.TargetKind.RoleDbid, (PackedDbId)OtherId);
			UITargetSceneInfo target = UITargetSceneInfo.instance;
			// The portrait follows the role's entry every 0.2 s: the level shown is its partner's, PetSimInf's 12.
			Harness.FramesUntil(() => target.m_showName.text.Contains("Other"));
			Assert.Equal("12", target.m_level.text);

			Harness.Click(target, "Photo");
			Assert.True(IBaseUI<UIPopMenu>.isSimpleShow());
			UIPopMenu menu = UIPopMenu.instance;
			Assert.Equal("Other", menu.m_titleLabel.text);
			// Team, whisper, trade (offered as the first scene's UIManager.m_tradeEnable is on), PK, the two social options and view info.
			int shown = 0;
			foreach (Transform option in menu.m_optionRoot) if (option.gameObject.activeSelf) shown++;
			Assert.Equal(7, shown);
			// Each option calls the handler named by a hidden StringTable string (Fv: onRequestTeam, Fw: onPrivateChat, Fx:
			// onTradeRequest, Fy: onPKRequest, fb: onViewRole), all blank: past Fv, Fx and Fy, the tapped option's own parameter
			// goes to its handler (the menu reopened by the portrait's tap each time): a team request and, the role being within
			// 10 m, a trade request and a PK challenge.
			Harness.TapMenuOption(0, "onRequestTeam");
			Sent team = Next(peer, CommandCode.TeamApplyRequest);
			Assert.Equal(OtherId, team.Int());
			Harness.Click(target, "Photo");
			Harness.TapMenuOption(2, "onTradeRequest");
			Sent trade = Next(peer, CommandCode.TradeRequest);
			Assert.Equal(0, trade.Byte());
			Assert.Equal(OtherId, trade.Int());
			Harness.Click(target, "Photo");
			Harness.TapMenuOption(3, "onPKRequest");
			Sent pk = Next(peer, CommandCode.PKRequest);
			Assert.Equal(0, pk.Byte());
			Assert.Equal(OtherId, pk.Int());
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
			// The NPC list's items call the handler named by StringTable.Gz (hidden, blank; it stands for onClickFunNpcMenu), and
			// the list is the scene's NPCs, whose row loader stops at the name's Replace (hidden GetString32/33): NPC 601's row is
			// put in as the table would hold it, and the item's call is made as its tap would make it. Player.findNpc sets off.
			Singleton<TableLoader>.Instance.GetTable<MissionTemplate>()[601] = new MissionTemplate { Id = 601, Name = "Keeper", SceneId = SceneId, Position = new Vector3(30, 0, 30) };
			map.gameObject.SendMessage("onClickFunNpcMenu", (ushort)601);
			List<PetPlacement2> path = SceneMng.instance.m_listScenePathPoint;
			Assert.NotNull(path);
			Assert.Equal(601, path[path.Count - 1].Level);
			Assert.Equal(new Vector3(30, 0, 30), path[path.Count - 1].Position);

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
			// The local player's info makes its data ready and carries the guide step the role has reached (1): GuideMng goes on
			// from there, with step 1's dialogue (its table has a hidden file name: no lines) rather than step 0's tip.
			RoleDetail(peer, LocalId, "Hero", 0, 1);
			Harness.FramesUntil(() => SceneTests.Shown<UIGuide>() && UIGuide.instance.m_groupType3.activeSelf);
			Assert.False(UIGuide.instance.m_groupType4.activeSelf);
			Assert.Equal(1, GuideMng.instance.CurGuideStep);
			Assert.True(UIGuide.instance.transform.Find("offset/Type3").gameObject.activeInHierarchy);
			Harness.Click(UIGuide.instance, "offset/Type3");
			Assert.Equal(2, Next(peer, CommandCode.cs_generic_setup).Byte());

			// Steps 2-6 are the first NPC fight, already past for a role that has them: recorded up to 7.
			for (byte step = 3; step <= 7; step++)
			{
				Assert.Equal(step, Next(peer, CommandCode.cs_generic_setup).Byte());
			}
			Assert.Equal(7, GuideMng.instance.CurGuideStep);

			// The server's Guide packet (a step) is consumed as StateChange: SceneRoleManager.OnStateChanged writes the role's guide
			// step, and GuideMng goes on from there, recording the next step.
			peer.Reply(CommandCode.Guide, (byte)20);
			Assert.Equal(21, Next(peer, CommandCode.cs_generic_setup).Byte());
		}
	}

	[Fact]
	public void Job40_ExpAndLevelPacketsRedrawTheHud()
	{
		using (Peer peer = SceneTests.EnterScene())
		{
			LevelTable();
			UIShare share = UIShare.instance;
			// Level (RoleUpgrade) and exp (MoneyUpdate) redraw the shown HUD's partner level and exp bar: 50 of level 13's 100.
			peer.Reply(CommandCode.RoleUpgrade, LocalId, (byte)13);
			Harness.FramesUntil(() => share.m_petLevel.text == "13");
			peer.Reply(CommandCode.MoneyUpdate, 50u);
			Harness.FramesUntil(() => share.m_expSlider.sliderValue == 0.5f);
		}
	}

	[Fact]
	public void Job30_TheSettingsSoundBoxesSwitchTheEnvironmentSoundsAndTheMusic()
	{
		using (Peer peer = SceneTests.EnterScene())
		{
			// The login screen and UIScene ask AudioMng for their music (UIScene the scene row's column 7, SceneConfig.Music); the
			// sound bundle is missing art, so nothing plays and nothing shows which track was asked for.
			AudioMng audio = AudioMng.instance;

			// The settings screen from the scene's bottom menu (MenuSwitch unfolds it once it has folded after the scene's load):
			// its SE box switches the environment sounds off and back on (the EnvironmentSE objects that AudioMng switches with it
			// come only with a scene's art, which is not part of the scripts), its BG box mutes the music.
			UIScene scene = UIScene.instance;
			Harness.FramesUntil(() => !scene.m_groupChainBottom.m_stretch);
			Harness.Click(scene, "MenuSwitch");
			Harness.Click(scene, "ChainBottom/System");
			UISystem system = UISystem.instance;
			Harness.Click(system, "offset/SE");
			Assert.False(audio.m_enableSE);
			Harness.Click(system, "offset/SE");
			Assert.True(audio.m_enableSE);
			Harness.Click(system, "offset/BG");
			Assert.False(audio.m_enableBG);
			Assert.Equal(0f, audio.m_curBGSource.volume);
		}
	}

	[Fact]
	public void Job30_AStageTimeShowsTheStagesBuffIcon()
	{
		using (Peer peer = SceneTests.EnterScene())
		{
			// RefsgBuff with a stage kind gives the HUD's third timed buff, whose id is that kind: its row through the state table's loader.
			Tables.Buff((ushort)Frame.StageOne, "stage1");
			peer.Reply(CommandCode.ServerTimeUpdate, (byte)Frame.StageOne, NetMng.instance.CurServerTime32 + 86400u);
			Transform owner = UIShare.instance.m_buffOwner;
			Harness.FramesUntil(() => owner.GetComponentInChildren<UISprite>() != null);
			Assert.Equal("stage1", owner.GetComponentInChildren<UISprite>().spriteName);
		}
	}
}
