// Jobs 16-30: the scene, its HUD (UIScene, UIShare) and the world (other roles, NPCs, chat, quests, mail, guide, sound).
using System;
using System.Collections.Generic;
using App.Codecs;
using App.Display;
using App.Net;
using App.PetPlacement;
using Game;
using UnityEngine;
using Xunit;

public class SceneTests
{
	const ushort SceneId = 1;
	static readonly PackedDbId LocalId = (PackedDbId)1001;

	/// <summary>The VIP level table's first level as LoadVipLevels reads it (the table's file name is a hidden string, so no file is
	/// read).</summary>
	internal static void LoadRows()
	{
		Singleton<ActivityRewards>.Instance.LoadVipLevels(new System.IO.StringReader("head\n0,0,0,0,0,false,false,true,10,vip0\n"));
	}

	/// <summary>The scene as the jobs after the role selection see it: the way in of Harness.EnterGame, with the TransScn at 10/0/20.</summary>
	internal static Peer EnterScene()
	{
		return Harness.EnterGame(peer => LoadRows(), x: 10, z: 20);
	}

	[Fact]
	public void Job24_RoleSelectionStopsAtThePlayerModelAndTransScnShowsUISceneAndUIShare()
	{
		using (Peer peer = Harness.LoginToRoleList())
		{
			// UIMisc selects the role list's role and SceneMng.transScene makes its Player: RoleEquipTable.BuildRole →
			// ModelLoader.CombineSkinnedModel stops there (the role bundle is absent and the base model's name is the hidden
			// StringTable.Ml), so SceneMng has no local player and the HUD is not shown; Harness.SelectRole checks the stop and
			// puts in what the spawn would have made.
			Tables.Scene(SceneId);
			LoadRows();
			Player player = Harness.SelectRole(peer);
			Harness.Frames(3);
			Assert.False(IBaseUI<UIScene>.isSimpleShow());

			peer.Reply(CommandCode.TransScn, (byte)SceneId, (short)10, (short)0, (short)20);
			Harness.FramesUntil(() => IBaseUI<UIScene>.isSimpleShow());
			Assert.Equal(SceneId, SceneMng.instance.m_curSceneID);
			Assert.Same(player, SceneMng.instance.m_localPlayer);
			Assert.Equal(LocalId, player.m_roleInfo.m_dbid);
			Assert.Equal(new Vector3(10, 0, 20), player.m_cachedTransform.position);
			Assert.True(IBaseUI<UIShare>.isSimpleShow());
			// The player keeps the server told of its position: C2GS_RQST_CACHE_MOVE(server time, x, y, z).
			Sent move = Harness.Next(peer, CommandCode.C2GS_RQST_CACHE_MOVE);
			move.UInt();
			Assert.Equal(10f, move.Float());
			Assert.Equal(0f, move.Float());
			Assert.Equal(20f, move.Float());

			// The joystick, shown with the HUD: a drag up the screen on its compass walks the player (alive: HpMp) along the
			// camera's forward, and the player tells the server where it is; the release stops it.
			peer.Reply(CommandCode.CounterUpdate, 500u, 500u);
			Harness.FramesUntil(() => player.m_couldOperating);
			GameObject compass = UIJoystick.instance.m_compass.gameObject;
			// The player takes the camera's forward at the drag; the camera keeps settling behind it afterwards.
			Vector3 forward = player.m_cameraFollowed.forward;
			forward.y = 0f;
			compass.SendMessage("OnPress", true);
			compass.SendMessage("OnDrag", new Vector2(0f, 30f));
			move = Harness.Next(peer, CommandCode.C2GS_RQST_CACHE_MOVE);
			move.UInt();
			Vector3 sent = new Vector3(move.Float(), move.Float(), move.Float());
			Assert.True(Vector3.Dot((sent - new Vector3(10, 0, 20)).normalized, forward.normalized) > 0.99f, sent.ToString());
			compass.SendMessage("OnPress", false);
			Harness.Frames(2);
			Vector3 stopped = player.m_cachedTransform.position;
			Harness.Frames(30);
			Assert.Equal(stopped, player.m_cachedTransform.position);

			// A pinch on the scene as UIManager takes it: finger 0 down, finger 1 down while 0 is held, then finger 1 dragged
			// apart (the camera comes in) and back a step (it goes out again).
			GameObject root = UIManager.Instance.gameObject;
			Finger(root, 0, new Vector2(100f, 100f), "OnPress", true);
			PlayerLoop.Touch(new Vector2(100f, 100f));
			UIManager.Instance.StartCoroutine(SecondFingerDown(root));
			Harness.Frames(1);
			float distance = player.m_cameraDis;
			Finger(root, 1, new Vector2(250f, 100f), "OnDrag", new Vector2(50f, 0f));
			Assert.True(player.m_cameraDis < distance);
			distance = player.m_cameraDis;
			Finger(root, 1, new Vector2(230f, 100f), "OnDrag", new Vector2(-20f, 0f));
			Assert.True(player.m_cameraDis > distance);
		}
	}

	static void Finger(GameObject root, int id, Vector2 position, string message, object value)
	{
		UICamera.se = id;
		UICamera.sf.pos = position;
		root.SendMessage(message, value);
	}

	static System.Collections.IEnumerator SecondFingerDown(GameObject root)
	{
		yield return null;
		Finger(root, 1, new Vector2(200f, 100f), "OnPress", true);
	}

	internal static bool Shown<T>() where T : MonoBehaviour
	{
		return MonoSingleton<T>.instance != null && MonoSingleton<T>.instance.gameObject.activeSelf;
	}

	[Fact]
	public void Job16_MenuSwitchAndFeatureButtonsOpenTheirScreens()
	{
		using (Peer peer = EnterScene())
		{
			UIScene scene = UIScene.instance;
			bool stretch = UIManager.instance.m_sceneBtnsStretch;
			Harness.Click(scene, "MenuSwitch");
			Assert.Equal(!stretch, UIManager.instance.m_sceneBtnsStretch);
			Assert.Equal(!stretch, scene.m_groupChainBottom.m_stretch);

			var buttons = new (string path, Func<bool> shown)[]
			{
				("ChainBottom/Bag", () => Shown<UIBag>() && Shown<UIRoleInfo>()),
				("ChainBottom/Skill", () => Shown<UIRoleInfo>() && Shown<UIAttribute>()),
				("ChainBottom/Mission", Shown<UIMission>),
				("ChainBottom/Recruit", Shown<UIRecruit>),
				("ChainBottom/System", Shown<UISystem>),
				("ChainBottom/Forge", Shown<UICardForge>),
				("ChainRight/Top", Shown<UITop>),
				("ChainRight/Announcement", Shown<UIAnnouncement>),
				("ChainRight/Social", Shown<UISocial>),
				("ChainUp/Activity", Shown<UIActivityHelp>),
				("ChainUp/Rewards", Shown<UIActivityHelp>),
				("ChainUp/Ernie", Shown<UIErnie>),
				("ChainRight/Exchange", Shown<UIExchange>),
				("ChainUp/Store", Shown<UIStore>),
				("SmallMap/Radar", Shown<UIWorldMap>),
				("FirstReplenish", Shown<UIFirstReplenish>),
			};
			var failed = new List<string>();
			foreach (var b in buttons)
			{
				Harness.Click(scene, b.path);
				if (!b.shown()) failed.Add(b.path);
			}
			Assert.Empty(failed);

			// A top-up total (TotalRpln): ActivityRewards sends NormalActivity_TotalReplenish, which UIScene hears as CurCurrency:
			// the first-top-up button goes.
			peer.Reply(CommandCode.NET_TOTAL_REPLENISH, 100u);
			Harness.FramesUntil(() => !scene.m_firstReplenishBtn.gameObject.activeSelf);
		}
	}

	/// <summary>One worn item as the server writes it for a role (RoleWear: no slot): item id, locked, no bonuses,
	/// durability, expiry, count, tier, three attributes.</summary>
	internal static object[] WornItem()
	{
		return new object[] { (ushort)0, (byte)0, (byte)0, (ushort)0, 0u, (ushort)0, (byte)0, (ushort)0, (ushort)0, (ushort)0 };
	}

	internal static object[] Values(params object[] parts)
	{
		var list = new List<object>();
		foreach (object p in parts)
		{
			if (p is object[] many) list.AddRange(many);
			else list.Add(p);
		}
		return list.ToArray();
	}

	/// <summary>The player-count setting at its least (UISystem's slider at 0: one full role, the local player's): other roles are
	/// shown as names only, without a model (a full one, built with the stage RoleWhInf gives, stops at the role bundle's hidden
	/// names as the local player's does). The bottom chain folds 0.3 s after the scene comes in: MenuSwitch opens it.</summary>
	internal static void ShowOtherRolesAsNames()
	{
		Harness.Frames(30);
		Harness.Click(UIScene.instance, "MenuSwitch");
		Harness.Click(UIScene.instance, "ChainBottom/System");
		UISystem.instance.m_roleShowCount.sliderValue = 0f;
		Assert.Equal(SceneRoleManager.MinRoleLimit, Singleton<SceneRoleManager>.Instance.maxFullRoles);
		Harness.Click(UISystem.instance, "close");
	}

	[Fact]
	public void Job25_OtherRoleArrivesMovesIntoSightAndLeaves()
	{
		using (Peer peer = EnterScene())
		{
			const int otherId = 2002;
			peer.Reply(CommandCode.Time, 100000);
			ShowOtherRolesAsNames();
			// RoleWhInf: id, name, scene, sex, flags, 6 worn items, gold, silver, gem, armed, two times, level, stage.
			peer.Reply(CommandCode.RoleDetailInfo, Values(otherId, "Other", (byte)SceneId, (byte)0, (byte)0,
				WornItem(), WornItem(), WornItem(), WornItem(), WornItem(), WornItem(), 0, 0, 0, (byte)0, 0, 0, (byte)12, (byte)1));
			Harness.FramesUntil(() => Singleton<SceneRoleManager>.Instance.GetRoleName((PackedDbId)otherId) == "Other");
			Assert.Equal(12, Singleton<SceneRoleManager>.Instance.GetRoleLevel((PackedDbId)otherId));
			// PetSimInf: id, vocation, camp, title, level, 6 worn items, mount, angel, power — the role's info is complete.
			peer.Reply(CommandCode.RoleEquipInfo, Values(otherId, (byte)0, (byte)1, "", (byte)12,
				WornItem(), WornItem(), WornItem(), WornItem(), WornItem(), WornItem(), (byte)0, (byte)0, 0));
			Harness.FramesUntil(() => Singleton<SceneRoleManager>.Instance.HasRoleInfo((PackedDbId)otherId));

			// RoleMov: id, team, x, y, z, flags, level — within sight of the player (at 10, 0, 20): the role is made.
			peer.Reply(CommandCode.RolePosition, otherId, (ushort)0, (short)12, (short)0, (short)22, (byte)0, (byte)12);
			RoleInfoSync entry = null;
			Harness.FramesUntil(() => (entry = Singleton<SceneRoleManager>.Instance.GetRoleEntry((PackedDbId)otherId, false)).Owner != null);
			Role other = entry.Owner;
			Assert.Equal(new Vector3(12, 0, 22), other.m_cachedTransform.position);
			Assert.Equal(SceneMng.instance.m_normalRoot, other.m_cachedTransform.parent);

			// RoleLevSc: the role's last update is set back so that the next visibility pass (AOIMng, every 0.5 s) releases it.
			peer.Reply(CommandCode.RoleLeave, otherId);
			Harness.FramesUntil(() => entry.Owner == null);
			Assert.True(other == null);
		}
	}

	[Fact]
	public void Job27_ChatReceiveLandsInItsChannelAndTheChatWindowSendsWithACooldown()
	{
		using (Peer peer = EnterScene())
		{
			// NtfChat: channel, sender id, name, level, receiver id, name, level, content.
			peer.Reply(CommandCode.ChatReceive, (byte)ChatChannelText.ChatChannel.Common, 2002, "Other", (byte)3, 0, "", (byte)0, "hello");
			ChatMng chat = Singleton<ChatMng>.Instance;
			Harness.FramesUntil(() => chat.messages.Count > 0);
			ChatMessage msg = chat.messages[chat.messages.Count - 1];
			Assert.Equal(ChatChannelText.ChatChannel.Common, msg.channel);
			Assert.Equal("hello", msg.content);
			Assert.Equal("Other", msg.senderName);
			Assert.Equal("Other", Singleton<SceneRoleManager>.Instance.GetRoleName((PackedDbId)2002));

			// UIShare's simple chat opens the chat window; its send goes out as ChatSend(channel, target, text).
			Harness.Click(UIShare.instance, "SimpleChat");
			Assert.True(IBaseUI<UIChat>.isSimpleShow());
			// A first send within 5 s of the start is held back by the same cooldown: let the clock pass it.
			Harness.FramesUntil(() => GameTime.realTime > ChatMng.SendCooldownSeconds, 1000);
			Harness.Type(UIChat.instance, "offset/Input", "hi all");
			Harness.Click(UIChat.instance, "offset/Send");
			Sent sent = Harness.Next(peer, CommandCode.ChatSend);
			Assert.Equal((byte)ChatChannelText.ChatChannel.Common, sent.Byte());   // opened without a channel: the common one
			Assert.Equal("", sent.String());
			Assert.Equal("hi all", sent.String());
			Assert.Equal("", UIChat.instance.m_input.text);

			// Within the 5 s cooldown nothing is sent and the text stays.
			Harness.Type(UIChat.instance, "offset/Input", "again");
			Harness.Click(UIChat.instance, "offset/Send");
			Assert.Equal("again", UIChat.instance.m_input.text);
		}
	}

	[Fact]
	public void Job36_AWhisperGoesOutWithItsChannelTargetAndTheBagItemLinkedToIt()
	{
		using (Peer peer = EnterScene())
		{
			// The item table's row 602 (id, name, icon, type, …, tip: 23 columns) and the bag holding it in slot 3 (RefsBag: capacity,
			// count, slot, id, bound, bonus count, durability, expiry, count, forge level, three gem ids).
			Tables.Load<ItemTemplate>("loadItemTable", "602,Sword,1,0,0,0,0,1,0,0,0,0,,1,,10,0,,,0,0,,");
			peer.Reply(CommandCode.Bag, (byte)40, (byte)1, (byte)3, (ushort)602, (byte)0, (byte)0, (ushort)0, 0u, (ushort)1, (byte)0, (ushort)0, (ushort)0, (ushort)0);
			Harness.FramesUntil(() => Singleton<BagManager>.Instance.GetSlot(3) != null);

			// A whisper from Other while the chat window is closed: UIShare shows its notice, whose tap opens the window on the
			// private channel.
			peer.Reply(CommandCode.ChatReceive, (byte)ChatChannelText.ChatChannel.Private, 2002, "Other", (byte)3, (int)(uint)LocalId, "Hero", (byte)1, "psst");
			Harness.FramesUntil(() => UIShare.instance.m_whisperMsgSprite.gameObject.activeSelf);
			Harness.Click(UIShare.instance, "Notices/WhisperMsg");
			Assert.True(IBaseUI<UIChat>.isSimpleShow());
			// The window's prefill "@Other " is the hidden format StringTable.Fs (blank): the player types it, then the text.
			Harness.Type(UIChat.instance, "offset/Input", "@Other look ");

			// The bag's item sent to the chat: the slot's tap (StringTable.GetString207) and its "send to chat" option
			// (GetString221, UIBag.onItemSendChat) are hidden names, so the option's call is made here as UIShow would make it.
			Harness.Click(UIScene.instance, "ChainBottom/Bag");
			UIBag.instance.SendMessage("onItemSendChat", 3);
			Assert.Equal("@Other look [Sword]", UIChat.instance.m_input.text);
			Harness.FramesUntil(() => GameTime.realTime > ChatMng.SendCooldownSeconds, 1000);
			Harness.Click(UIChat.instance, "offset/Send");

			// ChatSend(channel, target, content): the item is its link, as ChatMng reads one (Control, then the item's code).
			Sent sent = Harness.Next(peer, CommandCode.ChatSend);
			Assert.Equal((byte)ChatChannelText.ChatChannel.Private, sent.Byte());
			Assert.Equal("Other", sent.String());
			string content = sent.String();
			Assert.StartsWith("look " + Delimiters.Control, content);
			ItemInstance linked;
			Assert.Equal(content.Length - 6, ItemInstance.Parse(content, 6, Sequence.Current, 127, out linked));
			Assert.Equal(602, linked.templateId);
		}
	}

	[Fact]
	public void Job26_DynamicRefreshCreatesMovesAndRemovesAnNpcWhoseTalkListsItsFunctions()
	{
		using (Peer peer = EnterScene())
		{
			const ushort npcId = 500;
			SceneNpcManager npcs = Singleton<SceneNpcManager>.Instance;
			Assert.Null(npcs.GetNpc(npcId));

			// DynamicRefresh (npc id, state, scene, x, y, z) places a trigger NPC with two functions (as the NPC table's column 12
			// gives them) beside the player.
			Npc npc = PlaceNpc(peer, npcId, "Guard", new Vector3(12, 0, 22), Count2.Trigger, ConditionFactory.Create("shop:Smith:500:3"), ConditionFactory.Create("transScene:Gate:2"));
			NpcEntry entry = npcs.GetNpc(npcId);
			Assert.Equal(new Vector3(12, 0, 22), entry.SpawnData.Position);
			Assert.Equal(Tap.Walk, entry.SpawnData.State);

			// The player (alive: HpMp) walks into its trigger, as the physics tells it: the talk lists both functions, and a tap on
			// one closes the talk and runs it, which stops at ConditionFactory's action table (its names are hidden strings).
			peer.Reply(CommandCode.CounterUpdate, 500u, 500u);
			Harness.FramesUntil(() => SceneMng.instance.m_localPlayer.m_couldOperating);
			SceneMng.instance.m_localPlayer.gameObject.SendMessage("OnTriggerEnter", npc.GetComponent<Collider>());
			Harness.FramesUntil(() => IBaseUI<UINpcTalk>.isSimpleShow());
			UINpcTalk talk = UINpcTalk.instance;
			Assert.Equal(new[] { "Smith", "Gate" }, new[] { talk.m_listMenu[0].label.text, talk.m_listMenu[1].label.text });
			using (var log = new LogCapture())
			{
				Harness.Click(talk.m_listMenu[1], ".");
				Assert.Contains("ConditionFactory.Execute", log.ToString());
			}
			Assert.False(IBaseUI<UINpcTalk>.isSimpleShow());

			peer.Reply(CommandCode.DynamicRefresh, npcId, (byte)Tap.Run, (byte)SceneId, (short)45, (short)0, (short)55);
			Harness.FramesUntil(() => entry.SpawnData.Position.x == 45);
			Assert.Equal(new Vector3(45, 0, 55), entry.SpawnData.Position);
			Assert.Equal(Tap.Run, entry.SpawnData.State);
			Assert.Same(entry, npcs.GetNpc(npcId));

			// State 0 (or another scene) removes it.
			peer.Reply(CommandCode.DynamicRefresh, npcId, (byte)0, (byte)SceneId, (short)45, (short)0, (short)55);
			Harness.FramesUntil(() => npcs.GetNpc(npcId) == null);
		}
	}

	/// <summary>An NPC of this scene, placed by the server (DynamicRefresh) and made with its model. Its row as the NPC table would
	/// hold it (the row loader stops at the name's Replace, whose arguments are hidden strings, StringTable.GetString32/33); its model
	/// row, 900, through the model table's loader; the model's bundle is missing art: a blank file under the row's name.</summary>
	internal static Npc PlaceNpc(Peer peer, ushort id, string name, Vector3 position, Count2 type = Count2.Primary, params ConditionFactory[] functions)
	{
		var row = new MissionTemplate { Id = id, Name = name, NpcType = type, ModelId = 900, SpawnMode = 1 };
		row.Functions.AddRange(functions);
		Singleton<TableLoader>.Instance.GetTable<MissionTemplate>()[id] = row;
		Tables.Load<ModelData>("loadModelTable", "900,0,npc,npc.unity3d,npc,,1,0,0,0,0,0,0.5,2,3,6,360");
		System.IO.File.WriteAllBytes(System.IO.Path.Combine(Application.streamingAssetsPath, "npc.unity3d"), new byte[0]);
		peer.Reply(CommandCode.DynamicRefresh, id, (byte)Tap.Walk, (byte)SceneId, (short)position.x, (short)position.y, (short)position.z);
		Harness.FramesUntil(() => Singleton<SceneNpcManager>.Instance.GetNpc(id)?.NpcComponent != null);
		return Singleton<SceneNpcManager>.Instance.GetNpc(id).NpcComponent;
	}

	[Fact]
	public void Job18_QuestWalksEndInTheNpcTalkWhereTheQuestIsAcceptedAndHandedIn()
	{
		using (Peer peer = EnterScene())
		{
			// HpMp: a living player may walk. The giver (600) and the hand-in NPC (601) in this scene.
			peer.Reply(CommandCode.CounterUpdate, 500u, 500u);
			Harness.FramesUntil(() => SceneMng.instance.m_localPlayer.m_couldOperating);
			Npc giver = PlaceNpc(peer, 600, "Giver", new Vector3(5, 0, 5));
			Npc keeper = PlaceNpc(peer, 601, "Keeper", new Vector3(30, 0, 30));
			// Quest 10 (id, name, type, giver, hand-in NPC, scene, chapter, levels, target kind:id:count, target, ..., the texts to
			// accept, in progress and complete, ...).
			Tables.Load<MissionConfig>("loadMissionTable", $"10,Q10,0,600,601,{SceneId},0,0,99,{(int)Tile.C}:0:1,open the bag,,,a,p,c,0");
			Assert.Contains((ushort)10, Singleton<TableLoader>.Instance.GetRow<MissionTemplate>(600).Missions);

			// QryTask: nothing accepted. Tracing the offered quest walks to its giver, whose talk lists it; its item opens the
			// quest's talk, whose button accepts it: (CommandCode)34(quest, 0).
			peer.Reply(CommandCode.QryTask, (byte)0, (byte)0);
			Harness.FramesUntil(() => UIScene.instance.m_mainMissionGroup.activeSelf);
			Harness.Click(UIScene.instance, "MainMission/Trace");
			Harness.FramesUntil(() => IBaseUI<UINpcTalk>.isSimpleShow());
			UINpcTalk talk = UINpcTalk.instance;
			Assert.Same(giver, talk.getTrigerNpc());
			Assert.Equal("Q10", talk.m_listMenu[0].label.text);
			Harness.Click(talk.m_listMenu[0], ".");
			Assert.Equal("a", talk.m_content.text);
			Harness.Click(talk, "offset/MissionProcess");
			Assert.False(IBaseUI<UINpcTalk>.isSimpleShow());
			Sent sent = Harness.Next(peer, (CommandCode)34);
			Assert.Equal(10, sent.UShort());
			Assert.Equal(0, sent.Byte());

			// HdlTask: accepted (operation 0). RefsgTask: the progress reaches the count, and the
			// player walks to the hand-in NPC, whose talk lists it; its talk shows the complete text, the button hands it in (2).
			peer.Reply(CommandCode.HdlTask, (ushort)10, (byte)Span.A);
			Harness.FramesUntil(() => Singleton<MissionManager>.Instance.GetMissionState(10) == Ring.running);
			peer.Reply(CommandCode.RefsgTask, (ushort)10, (ushort)1);
			Harness.FramesUntil(() => IBaseUI<UINpcTalk>.isSimpleShow());
			Assert.Same(keeper, talk.getTrigerNpc());
			Harness.Click(talk.m_listMenu[0], ".");
			Assert.Equal("c", talk.m_content.text);
			Harness.Click(talk, "offset/MissionProcess");
			sent = Harness.Next(peer, (CommandCode)34);
			Assert.Equal(10, sent.UShort());
			Assert.Equal(2, sent.Byte());
		}
	}

	[Fact]
	public void Job18_AnAvailableQuestIsOfferedThenItsRepliesUpdateTheTraceAndItsActionOpensTheTargetThenSubmits()
	{
		using (Peer peer = EnterScene())
		{
			const ushort questId = 10;
			// RoleWhInf (the finished guide step leaves UIScene's buttons to the test; its level, 30, is the role's own); PetWhInf:
			// the partner's level, 12, which the quests go by.
			HudTests.RoleDetail(peer, (int)(uint)LocalId, "Hero", 0, GuideMng.CompleteStep);
			peer.Reply(CommandCode.RoleAppearanceInfo, HudTests.PartnerInfo((int)(uint)LocalId, Flags.MAGIC, Weight.STAGE_1, 12, 0, 100, 50));
			Harness.FramesUntil(() => SceneMng.instance.m_localPlayer.m_roleInfo.m_onlineData.m_level == 12);
			// The giver (600), as in the test above (its row loader stops at the hidden GetString32/33). Quest 10: a main quest
			// (type 0) of giver 600 with no hand-in NPC (submitted from the trace), for levels 10-20, whose target is the bag
			// (count 1); quest 11, the same for levels 30-40.
			Singleton<TableLoader>.Instance.GetTable<MissionTemplate>()[600] = new MissionTemplate { Id = 600, Name = "Giver", SceneId = SceneId, Position = new Vector3(5, 0, 5) };
			Tables.Load<MissionConfig>("loadMissionTable", $"{questId},Q10,0,600,0,{SceneId},0,10,20,{(int)Tile.C}:0:1,open the bag,,,a,p,c,0");
			Tables.Load<MissionConfig>("loadMissionTable", $"11,Q11,0,600,0,{SceneId},0,30,40,{(int)Tile.C}:0:1,later,,,a,p,c,0");
			UIScene scene = UIScene.instance;

			// QryTask: nothing accepted. The quest within the role's levels is offered to accept, the other is not; tracing the
			// offer walks to its giver.
			peer.Reply(CommandCode.QryTask, (byte)0, (byte)0);
			Harness.FramesUntil(() => scene.m_mainMissionGroup.activeSelf);
			Assert.Equal(Ring.Accept, Singleton<MissionManager>.Instance.GetMissionState(questId));
			Assert.Equal(Ring.A, Singleton<MissionManager>.Instance.GetMissionState(11));
			Assert.Equal("ic_task_accepttask_normal", scene.m_mainMissionTraceBtn.normalSprite);
			// The tap's handler sets the path at once, and the player's next Update (half a second after it was made) takes its
			// point off: the path is read as the tap leaves it, before a frame runs.
			scene.transform.Find("MainMission/Trace").gameObject.SendMessage("OnClick");
			Assert.Equal(600, SceneMng.instance.m_listScenePathPoint[SceneMng.instance.m_listScenePathPoint.Count - 1].Level);

			// QryTask: no entrusted quests, one accepted quest with its progress.
			peer.Reply(CommandCode.QryTask, (byte)0, (byte)1, questId, (ushort)0);
			Harness.FramesUntil(() => Singleton<MissionManager>.Instance.GetMissionState(questId) == Ring.B);
			Assert.Equal("open the bag", scene.m_mainMissionTraceDesc.text);
			Assert.Equal("ic_task_fighttask_normal", scene.m_mainMissionTraceBtn.normalSprite);

			// Tracing it runs its action: this quest's target is the bag.
			Harness.Click(scene, "MainMission/Trace");
			Assert.True(IBaseUI<UIBag>.isSimpleShow());

			// RefsgTask: the progress reaches the count, the quest is ready to hand in.
			peer.Reply(CommandCode.RefsgTask, questId, (ushort)1);
			Harness.FramesUntil(() => Singleton<MissionManager>.Instance.GetMissionState(questId) == Ring.b);
			Assert.Equal("ic_task_delivertask_normal", scene.m_mainMissionTraceBtn.normalSprite);
			Harness.Click(scene, "MainMission/Trace");
			Sent sent = Harness.Next(peer, (CommandCode)34);
			Assert.Equal(questId, sent.UShort());
			Assert.Equal(2, sent.Byte());

			// HdlTask: the server's operation 2 keeps it as handed in (state C, as QryTask's first list): it is not offered again,
			// and with quest 11 above the role's level the trace hides.
			peer.Reply(CommandCode.HdlTask, questId, (byte)Span.B);
			Harness.FramesUntil(() => !scene.m_mainMissionGroup.activeSelf);

			// Quest 12, whose target kind is G (a challenge), accepted: tracing it opens the challenge page, which its close hides.
			Tables.Load<MissionConfig>("loadMissionTable", $"12,Q12,0,600,0,{SceneId},0,10,20,{(int)Tile.G}:0:1,challenge,,,a,p,c,0");
			peer.Reply(CommandCode.QryTask, (byte)0, (byte)1, (ushort)12, (ushort)0);
			Harness.FramesUntil(() => scene.m_mainMissionGroup.activeSelf);
			Harness.Click(scene, "MainMission/Trace");
			Assert.True(IBaseUI<UIChallengePower>.isSimpleShow());
			Harness.Click(UIChallengePower.instance, "close");
			Assert.False(IBaseUI<UIChallengePower>.isSimpleShow());
		}
	}

	[Fact]
	public void Job18_ALevelUpOffersTheQuestOfTheNewRange()
	{
		using (Peer peer = EnterScene())
		{
			// A main quest for levels 30-40 is not offered below them; LevupAoi raises the role to 30 and it is.
			Tables.Load<MissionConfig>("loadMissionTable", $"11,Q11,0,600,0,{SceneId},0,30,40,{(int)Tile.C}:0:1,later,,,a,p,c,0");
			Assert.Equal(Ring.A, Singleton<MissionManager>.Instance.GetMissionState(11));
			peer.Reply(CommandCode.RoleUpgrade, (int)(uint)LocalId, (byte)30);
			Harness.FramesUntil(() => Singleton<MissionManager>.Instance.GetMissionState(11) == Ring.Accept);
		}
	}

	[Fact]
	public void Job28_MailBoxListsTheMailsAPageAtATimeAndFollowsTheMailReplies()
	{
		using (Peer peer = EnterScene())
		{
			MailManager mail = Singleton<MailManager>.Instance;
			UIScene scene = UIScene.instance;
			Assert.False(scene.m_mailNotReadCount.activeSelf);

			// QryMailInf: the unread count alone, before the list is asked for.
			peer.Reply(CommandCode.QryMailInf, (byte)2);
			Harness.FramesUntil(() => scene.m_mailNotReadCount.activeSelf);
			Assert.Equal("2", scene.m_mailNotReadCountLabel.text);

			// The Mail button opens the mail box, which asks for the list (bB); QryMail: count × (id, sender, title, time, status,
			// gold, gems, attachments). Six mails: five on the first page.
			Harness.Click(scene, "ChainRight/Mail");
			Assert.True(IBaseUI<UIMail>.isSimpleShow());
			Assert.Equal(CommandCode.bB, Harness.Next(peer, CommandCode.bB).Command);
			var values = new List<object> { (byte)6 };
			for (uint id = 1; id <= 6; id++)
				values.AddRange(new object[] { id, "GM", "mail" + id, 0u, (byte)(id == 1 ? Lane.A : Lane.B), 0u, 0u, (byte)0 });
			peer.Reply(CommandCode.QryMail, values.ToArray());
			UIMail box = UIMail.instance;
			Harness.FramesUntil(() => box.m_mailItems[0].gameObject.activeSelf);
			Assert.Equal(new[] { "mail1", "mail2", "mail3", "mail4", "mail5" }, Titles(box));
			Assert.Equal("GM", box.m_mailItems[0].FindChild("Sender").GetComponent<UILabel>().text);
			Assert.Equal("1/2", box.m_page.text);
			Assert.Equal("6", box.m_count.text);
			Assert.Equal("1", scene.m_mailNotReadCountLabel.text);

			Harness.Click(box, "offset/PageDown");
			Assert.Equal(new[] { "mail6" }, Titles(box));
			Assert.Equal("2/2", box.m_page.text);

			// HdlMail: mail 6 deleted; the box goes back to the one page left.
			peer.Reply(CommandCode.HdlMail, 6u, (byte)Lane.C);
			Harness.FramesUntil(() => box.m_page.text == "1/1");
			Assert.Equal(new[] { "mail1", "mail2", "mail3", "mail4", "mail5" }, Titles(box));

			// RefshMail: a new mail arrives at the top, unread.
			peer.Reply(CommandCode.RefshMail, 9u, "GM", "news", 0u, (byte)Lane.A, 0u, 0u, (byte)0);
			Harness.FramesUntil(() => Titles(box)[0] == "news");
			Assert.Equal("2", scene.m_mailNotReadCountLabel.text);

			Harness.Click(box, "close");
			Assert.False(IBaseUI<UIMail>.isSimpleShow());
		}
	}

	static string[] Titles(UIMail box)
	{
		var titles = new List<string>();
		foreach (Transform item in box.m_mailItems)
			if (item.gameObject.activeSelf) titles.Add(item.FindChild("Title").GetComponent<UILabel>().text);
		return titles.ToArray();
	}

	[Fact]
	public void Job17_HomeSendsReplayForALivingPlayerPastTheGuide()
	{
		using (Peer peer = EnterScene())
		{
			// RoleWhInf for the local player: gold 100 covers the VIP level's return cost (10 gold); the guide step it carries is the
			// finished guide (GuideMng.CompleteStep), so the guide leaves UIScene's buttons shown, Home among them.
			HudTests.RoleDetail(peer, (int)(uint)LocalId, "Hero", 100, GuideMng.CompleteStep);
			Harness.FramesUntil(() => Singleton<BagManager>.Instance.Gold == 100);
			// HpMp: the partner's current HP and MP; a living player may act.
			peer.Reply(CommandCode.CounterUpdate, 500u, 500u);
			Harness.FramesUntil(() => SceneMng.instance.m_localPlayer.m_couldOperating);
			// Home's cooldown (3 s) runs from the start.
			float start = GameTime.time;
			Harness.FramesUntil(() => GameTime.time - start > 3.1f, 1000);
			Assert.True(UIScene.instance.transform.Find("ChainUp/Home").gameObject.activeInHierarchy);
			Harness.Click(UIScene.instance, "ChainUp/Home");
			Sent replay = Harness.Next(peer, CommandCode.eGC_RePlay);
			Assert.Equal(0, replay.UShort());
			Assert.Equal(0, replay.UShort());
			Assert.True(replay.AtEnd);
		}
	}

	[Fact]
	public void Job24_ASecondTransScnShowsTheNewScenesNameAndMinimap()
	{
		using (Peer peer = EnterScene())
		{
			Assert.Equal("Scene1", UIScene.instance.m_sceneNameLabel.text);
			Tables.Scene(2, "map2");
			peer.Reply(CommandCode.TransScn, (byte)2, (short)30, (short)0, (short)40);
			// The scene change releases the scene's screens; UIScene is made again and reads the new scene.
			Harness.FramesUntil(() => SceneMng.instance.m_curSceneID == 2 && IBaseUI<UIScene>.isSimpleShow());
			Assert.Equal("Scene2", UIScene.instance.m_sceneNameLabel.text);
			Assert.Equal("map2", UIScene.instance.m_smallMap.spriteName);
			Assert.True(IBaseUI<UIShare>.isSimpleShow());
			Assert.Equal(new Vector3(30, 0, 40), SceneMng.instance.m_localPlayer.m_cachedTransform.position);
		}
	}

	[Fact]
	public void Job16_TheWelfareBadgeCountsTheBlessingAndUpgradeRewardsTheServerAnnounces()
	{
		using (Peer peer = EnterScene())
		{
			UIScene scene = UIScene.instance;
			Assert.False(scene.m_rewardsCount.activeSelf);
			// NET_E_BLESSING (state, claimed): ActivityRewards sends NormalActivity_Blessing, which UIScene hears as ActivePointAwardState.
			peer.Reply(CommandCode.NET_E_BLESSING, (byte)2, (byte)0);
			Harness.FramesUntil(() => scene.m_rewardsCount.activeSelf);
			Assert.Equal("1", scene.m_rewardsCountLabel.text);
			// NET_UPGRADE_REWARD (state 1: to claim): NormalActivity_UpgradeReward, heard as SuperGiftItemRefresh.
			peer.Reply(CommandCode.NET_UPGRADE_REWARD, (byte)1);
			Harness.FramesUntil(() => scene.m_rewardsCountLabel.text == "2");
		}
	}
}

