// Jobs 31-33: the fight, from the server's fight stage to the rounds and back to the scene.
using System;
using System.Collections;
using System.Reflection;
using App.Codecs;
using App.Display;
using App.Net;
using App.PetPlacement;
using Game;
using UnityEngine;
using Xunit;
using static Harness;

public class FightTests : IDisposable
{
    const ushort SceneID = 1;
    const ushort FightID = 7;
    const int LocalDbid = ((int)App.Codecs.Stack.Player << 12) | 1;
    const int EnemyDbid = ((int)App.Codecs.Stack.Monster << 12) | (5 << 16);   // row 5
    const ushort AttackSkill = 1, EscapeSkill = 3, PoisonBuff = 9, Potion = 601;

    /// <summary>
    /// The way into the game (Harness.EnterGame) with the local player's id and its partner's vocation (COMMON); before the scene
    /// comes in, the rows the fight reads go through the tables' row loaders (their files are named by hidden strings). Then the
    /// partner (stage 1, HP and MP) comes through PetWhInf and the attack is learned through GET_SKILL_LIST. From here on the
    /// log is kept, and an exception in it fails the test (Dispose).
    /// </summary>
    static Peer EnterScene()
    {
        Peer peer = Harness.EnterGame(p =>
        {
            // The VIP level table's first level (hidden file name), which UIScene reads, through LoadVipLevels.
            Singleton<ActivityRewards>.instance.LoadVipLevels(new System.IO.StringReader("head\n0,0,0,0,0,false,false,true,10,vip0\n"));
            // The attack: an active skill of series 1 for COMMON partners that hits one enemy; escape (3) is the fight's own
            // skill (series 0: no partner learns it), on oneself.
            Tables.Skill(AttackSkill, 1, 1, area: (byte)Band.Enemy);
            Tables.Skill(EscapeSkill, 1, 0, cast: 0, side: (byte)Sort.self);
            Tables.Buff(PoisonBuff, "poison", "poison");
            Singleton<PlayerSkills>.instance.RefreshSkillLists();   // as LoadAllTables does after the skill table
            // The enemies' row 5 (name, description, model, element, category, ..., rank): a Monster id is read from the
            // mercenary table (FightObj, UITargetSceneInfo), through its row loader.
            Tables.Load<MercenaryRow>("loadMercenaryTable", "5,Wolf,wolf,5,0,0,0,0,1");
            WWWResourceMng.m_bundleEffect = new AssetBundle { name = WWWResourceMng.EffectPath };   // the effect bundle, blank art
        }, LocalDbid, vocation: Flags.COMMON);
        peer.Reply(CommandCode.RoleAppearanceInfo, HudTests.PartnerInfo(LocalDbid, Flags.COMMON, Weight.STAGE_1, 10, 0, 100, 50));
        peer.Reply(CommandCode.GET_SKILL_LIST, (byte)1, AttackSkill);   // the attack is learned
        Harness.FramesUntil(() => SceneMng.instance.m_localPlayer.m_roleInfo.isAlive());
        s_log = new LogCapture();
        return peer;
    }

    static LogCapture s_log;

    /// <summary>A fight test fails on an exception that the loop caught and logged (Debug.LogException) after EnterScene.</summary>
    public void Dispose()
    {
        if (s_log == null) return;
        s_log.Dispose();
        string log = s_log.ToString();
        s_log = null;
        int at = ("\n" + log).IndexOf("\nException: ");
        Assert.True(at < 0, at < 0 ? "" : log.Substring(at, Math.Min(1500, log.Length - at)));
    }

    /// <summary>The next FightSelfAction: the server time, the action's kind (1 a skill, 2 an item), the target's place in the
    /// fight and the skill or item id, and nothing after.</summary>
    static void ReceiveSelfAction(Peer peer, byte kind, byte target, ushort id)
    {
        Sent act = Next(peer);
        Assert.Equal(CommandCode.FightSelfAction, act.Command);
        Assert.Equal(NetMng.instance.CurServerTime32, act.UInt(), 5u);
        Assert.Equal(kind, act.Byte());
        Assert.Equal(target, act.Byte());
        Assert.Equal(id, act.UShort());
        Assert.True(act.AtEnd);
    }

    static object[] Member(int dbid, byte index, int hp, int mp)
    {
        return new object[] { dbid, index, hp, 100, mp, 50 };
    }

    /// <summary>FightStage (ready) → the client asks for the members → FightMemberInfo → UILoading → the fighters are placed.</summary>
    static void StartFight(Peer peer, params object[][] members)
    {
        peer.Reply(CommandCode.FightStage, FightID, (byte)1, (ushort)1);
        Sent ask = Next(peer);
        Assert.Equal(CommandCode.FightMemberInfo, ask.Command);
        Assert.True(ask.AtEnd);

        var values = new System.Collections.Generic.List<object> { FightID, (byte)0, (byte)members.Length };
        foreach (object[] m in members) values.AddRange(m);
        peer.Reply(CommandCode.FightMemberInfo, values.ToArray());
        Harness.FramesUntil(() => IBaseUI<UIFight>.isSimpleShow());
        // The fighters are made with UIFight, and their first Update (FightObj.updateShowText) builds each one's HP and MP bars
        // from prefabs named by StringTable.GetString1279/1278 (blank) and stops there every frame: put in the sliders those
        // prefabs would have given.
        foreach (FightObj fighter in FightMng.instance.m_arrMembers)
        {
            if (fighter == null) continue;
            if (fighter.m_showHP) typeof(FightObj).GetField("m_hpSlider", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(fighter, new GameObject("hp").AddComponent<UISlider>());
            if (fighter.m_showMP) typeof(FightObj).GetField("m_mpSlider", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(fighter, new GameObject("mp").AddComponent<UISlider>());
        }
    }

    [Fact]
    public void Job31_FightStageAndMembersPlaceTheFightersAndRunTheReadyCountdown()
    {
        using (Peer peer = EnterScene())
        {
            StartFight(peer, Member(LocalDbid, 0, 100, 50), Member(EnemyDbid, 10, 80, 0));
            FightMng fight = FightMng.instance;
            Assert.True(fight.IsFighting);
            Assert.False(SceneMng.instance.m_normalRoot.gameObject.activeSelf);

            FightObj self = fight.m_arrMembers[0], enemy = fight.m_arrMembers[10];
            Assert.Same(self, fight.LocalPlayerFighter);
            Transform set = SceneMng.instance.m_fightPosSetRoot;
            Assert.Equal(set.Find("fightpos_friend_1/fightpos_friend_1").position, self.m_cachedTransform.position);
            Assert.Equal(set.Find("fightpos_enemy_1/fightpos_enemy_1").position, enemy.m_cachedTransform.position);
            Assert.True(self.m_showMP);
            Assert.False(enemy.m_showMP);

            Harness.FramesUntil(() => fight.CurFightStage == Block.Action_Ready_Countdown);
            Assert.InRange(fight.RemainReadyTime, 0f, FightMng.ReadyTimeLimit);

            // Auto-fight: the checkbox turns it on; 1.5 s into the countdown the default skill goes to the first enemy.
            Harness.Click(UIFight.instance, "AutoFight");
            Assert.True(fight.m_autoFight);
            ReceiveSelfAction(peer, 1, 10, AttackSkill);
            Assert.Equal(Block.Action_Ready_Self_OK, fight.CurFightStage);
        }
    }

    [Fact]
    public void Job32_APotionUsableInBattleIsOnTheItemBarAndGoesOutAsTheRoundsItemAction()
    {
        using (Peer peer = EnterScene())
        {
            // A potion usable in battle (usage 2), on oneself, two in the bag's first slot; a tonic usable only out of battle
            // (usage 1) in the second.
            Tables.Item(Potion, Stage.Potion, usage: 2);
            Tables.Item(Potion + 1, Stage.Potion, usage: 1);
            peer.Reply(CommandCode.Bag, (byte)40, (byte)2, BagItem(0, Potion, 2), BagItem(1, Potion + 1, 1));
            Harness.FramesUntil(() => Singleton<BagManager>.instance.Slots[1] != null);

            StartFight(peer, Member(LocalDbid, 0, 100, 50), Member(EnemyDbid, 10, 80, 0));
            FightMng fight = FightMng.instance;
            Harness.FramesUntil(() => fight.CurFightStage == Block.Action_Ready_Countdown);

            // Only the potion got a shortcut.
            var items = UIFight.instance.m_listItemShortcut;
            Assert.Equal(Potion, items[0].item.aaa);
            Assert.Equal(2, items[0].item.aag);
            Assert.DoesNotContain(items, x => x.item != null && x.item.aaa == Potion + 1);

            // Its click handler's name is StringTable.GetString207 (blank), so the tap reaches nothing; what that handler
            // (UIFight.onClickItem) runs sends the item on the player's own fighter.
            Harness.Click(UIFight.instance, "ItemList/Grid/ItemSlot");
            Assert.Equal(Block.Action_Ready_Countdown, fight.CurFightStage);
            Assert.True(fight.useItemToSelectedFighter(items[0].item.aaa, null));
            ReceiveSelfAction(peer, 2, 0, Potion);
        }
    }

    [Fact]
    public void Job32_UIFightEscapeSendsFightSelfActionAndTheSkillShortcutStopsAtItsHiddenHandlerName()
    {
        using (Peer peer = EnterScene())
        {
            StartFight(peer, Member(LocalDbid, 0, 100, 50), Member(EnemyDbid, 10, 80, 0));
            FightMng fight = FightMng.instance;
            Harness.FramesUntil(() => fight.CurFightStage == Block.Action_Ready_Countdown);

            // The learned attack got its shortcut; its click handler's name is StringTable.GetString372 (blank), so the click
            // reaches nothing and no action is chosen.
            SkillShortcut shortcut = UIFight.instance.m_listSkillShortcut[0];
            Assert.Equal(AttackSkill, shortcut.skillID);
            Assert.True(shortcut.consumeEnable);
            Harness.FramesUntil(() => shortcut.icon.alpha == 1f);   // the shortcuts fade in while the action is being chosen
            Harness.Click(UIFight.instance, "SkillList/Grid/SkillShortcut");
            Assert.Equal(Block.Action_Ready_Countdown, fight.CurFightStage);

            // Escape: skill 3 on oneself.
            Harness.Click(UIFight.instance, "Escape");
            ReceiveSelfAction(peer, 1, 0, EscapeSkill);
            Assert.Equal(Block.Action_Ready_Self_OK, fight.CurFightStage);
            Harness.FramesUntil(() => shortcut.icon.alpha == 0f);   // and fade out once it is chosen
        }
    }

    [Fact]
    public void Job32_ASkillWhoseMpCostIsNotMetShowsItsShortcutDisabled()
    {
        using (Peer peer = EnterScene())
        {
            // Skill 2 (series 2): an active skill of the player's vocation that takes 60 MP (passive entry 101:0:60:0: MP, fixed reduce).
            Tables.Skill(2, 1, 2, passive: "101:0:60:0");
            Singleton<PlayerSkills>.instance.RefreshSkillLists();
            peer.Reply(CommandCode.GET_SKILL_LIST, (byte)2, AttackSkill, (ushort)2);

            // FightMemberInfo gives the player 50 MP of 50: the attack (no cost) is usable, the fireball is not.
            StartFight(peer, Member(LocalDbid, 0, 100, 50), Member(EnemyDbid, 10, 80, 0));
            var shortcuts = UIFight.instance.m_listSkillShortcut;
            SkillShortcut attack = shortcuts.Find(x => x.skillID == AttackSkill), fireball = shortcuts.Find(x => x.skillID == 2);
            Assert.True(attack.consumeEnable);
            Assert.False(fireball.consumeEnable);
            Assert.Equal("skill2", fireball.icon.spriteName);
        }
    }

    static int BuffCount(FightObj fighter)
    {
        return ((ICollection)typeof(FightObj).GetField("m_listBuffEffect", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(fighter)).Count;
    }

    [Fact]
    public void Job33_RoundReplaysReadyAndPreBuffThroughFightObjAndTheEndReturnsToTheScene()
    {
        using (Peer peer = EnterScene())
        {
            StartFight(peer, Member(LocalDbid, 0, 100, 50), Member(EnemyDbid, 10, 80, 0));
            FightMng fight = FightMng.instance;
            FightObj enemy = fight.m_arrMembers[10];
            Harness.FramesUntil(() => fight.CurFightStage == Block.Action_Ready_Countdown);
            // The names over heads (Text3DMng: the local player's among them) are hidden during the fight.
            Assert.Empty(Text3DMng.instance.GetComponentsInChildren<UILabel>());

            // The enemy has chosen its action.
            Assert.True(enemy.m_actionReadying);
            peer.Reply(CommandCode.FightOtherAction, FightID, (byte)10);
            Harness.FramesUntil(() => !enemy.m_actionReadying);

            // The server's round: a poison on the enemy before the actions (HP 80 → 70, two rounds).
            peer.Reply(CommandCode.FightStage, FightID, (byte)Grade.ServerOK, (ushort)2);
            peer.Reply(CommandCode.FightRoundPreBuff, FightID, (byte)1, (byte)10, (byte)1, (byte)PoisonBuff, 70, 0, (byte)2);
            Harness.FramesUntil(() => fight.CurFightStage == Block.Action_Launch);
            Harness.FramesUntil(() => enemy.m_fightObjInfo.seed == 70u);
            Assert.Equal(1, BuffCount(enemy));

            // The fight is won: the round ends, then after the closing wait FightMng leaves the fight through SceneMng, whose
            // return releases the registered screens (UIFight among them) and shows UIScene, UIShare and the names over heads
            // again; no exception on the way (Dispose).
            peer.Reply(CommandCode.FightStage, FightID, (byte)Grade.FightEnd_Attack1, (ushort)2);
            Harness.FramesUntil(() => fight.CurFightStage == Block.End_CurFight);
            Assert.Equal(Zone.Win_FirstTry, fight.CurFightResult);
            Harness.FramesUntil(() => !fight.IsFighting, 600);
            Harness.Frames(2);
            Assert.True(SceneMng.instance.m_normalRoot.gameObject.activeSelf);
            Assert.Equal(SceneID, SceneMng.instance.m_curSceneID);
            Assert.Equal(Block.None, fight.CurFightStage);
            Assert.Null(fight.LocalPlayerFighter);
            Assert.True(enemy == null);
            Assert.False(IBaseUI<UIFight>.isSimpleShow());
            Assert.True(IBaseUI<UIScene>.isSimpleShow());
            Assert.True(IBaseUI<UIShare>.isSimpleShow());
            Assert.Contains(Text3DMng.instance.GetComponentsInChildren<UILabel>(), l => l.name == "Text3DName");
        }
    }

    [Fact]
    public void Job33_FightActPlaysTheHitOnTheEnemyAndTheFighterComesBackForItsNextAction()
    {
        using (Peer peer = EnterScene())
        {
            StartFight(peer, Member(LocalDbid, 0, 100, 50), Member(EnemyDbid, 10, 80, 0));
            FightMng fight = FightMng.instance;
            FightObj self = fight.m_arrMembers[0], enemy = fight.m_arrMembers[10];
            Harness.FramesUntil(() => fight.CurFightStage == Block.Action_Ready_Countdown);

            // The local player's attack on the enemy: it costs 5 MP, the hit takes the enemy to 50 HP.
            peer.Reply(CommandCode.FightStage, FightID, (byte)Grade.ServerOK, (ushort)2);
            peer.Reply(CommandCode.FightOtherActionRslt, FightID, (byte)0, 100, 45, (byte)BattleAction.ActionKind.UseSkill, AttackSkill,
                (byte)1, (byte)10, (byte)1, (byte)BattleAction.ResultFlag.None, 50, 0, (byte)0);
            Harness.FramesUntil(() => self.m_curActionStage == Bank.BeginRound);
            Assert.Equal(45u, self.m_fightObjInfo.offset);

            // The attacker walks to the enemy, hits it (its HP bar at 50 of 100), walks back, and FightMng takes the action
            // off, giving the fighter back to None for its next action.
            Harness.FramesUntil(() => self.m_curActionStage == Bank.MidRound, 600);
            float far = Vector3.Distance(self.m_originalPos, enemy.m_cachedTransform.position);
            Assert.True(Vector3.Distance(self.m_cachedTransform.position, enemy.m_cachedTransform.position) < far / 2);
            Harness.FramesUntil(() => enemy.m_fightObjInfo.seed == 50u, 600);
            UISlider enemyHp = (UISlider)typeof(FightObj).GetField("m_hpSlider", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(enemy);
            Harness.FramesUntil(() => enemyHp.sliderValue == 0.5f);
            Harness.FramesUntil(() => self.m_curActionStage == Bank.None, 600);
            Assert.True(Vector3.Distance(self.m_originalPos, self.m_cachedTransform.position) < 0.01f);

            // The won fight ends the round.
            peer.Reply(CommandCode.FightStage, FightID, (byte)Grade.FightEnd_Attack1, (ushort)2);
            Harness.FramesUntil(() => fight.CurFightStage == Block.End_CurFight);
        }
    }

    [Fact]
    public void Rule_SkillWithoutATargetGoesToTheEnemySelectedAtTheCountdownStartAndOnlyOncePerRound()
    {
        using (Peer peer = EnterScene())
        {
            StartFight(peer, Member(LocalDbid, 0, 100, 50), Member(EnemyDbid, 10, 80, 0), Member(EnemyDbid + 1, 11, 80, 0));
            FightMng fight = FightMng.instance;
            Harness.FramesUntil(() => fight.CurFightStage == Block.Action_Ready_Countdown);
            // The countdown start selects the first active enemy (physics picks never hit here, so the selection stays).
            Assert.Same(fight.m_arrMembers[10], fight.CurSelectedFighter);
            // UITargetSceneInfo shows it from the mercenary row (at its 0.2 s text refresh).
            Harness.FramesUntil(() => UITargetSceneInfo.instance.m_showName.text == "Wolf", 30);
            Assert.Equal("1", UITargetSceneInfo.instance.m_level.text);

            // What a skill click runs (UIFight.onClickSkillShortcut; the shortcut's handler name, StringTable.GetString372, is
            // blank): no target is given, so the selected fighter is taken, an enemy as the skill needs.
            Assert.True(fight.useSkillToSelectedFighter(AttackSkill));
            ReceiveSelfAction(peer, 1, 10, AttackSkill);

            // The action of this round is chosen: a second one is refused.
            Assert.False(fight.useSkillToSelectedFighter(AttackSkill));
            Assert.Equal(Block.Action_Ready_Self_OK, fight.CurFightStage);
        }
    }

    [Fact]
    public void Rule_TwoReadyTimeoutsInARowTurnAutoFightOn()
    {
        using (Peer peer = EnterScene())
        {
            StartFight(peer, Member(LocalDbid, 0, 100, 50), Member(EnemyDbid, 10, 80, 0));
            FightMng fight = FightMng.instance;
            for (int round = 1; round <= 2; round++)
            {
                // Nothing chosen in 10 s: the default skill goes to the first enemy.
                Harness.FramesUntil(() => fight.CurFightStage == Block.Action_Ready_Countdown);
                Assert.False(fight.m_autoFight);
                Harness.FramesUntil(() => fight.CurFightStage == Block.Action_Ready_Self_OK, 700);
                ReceiveSelfAction(peer, 1, 10, AttackSkill);
                Assert.Equal(round, fight.m_readyTimeOutCount);
                if (round == 1)
                {
                    // The server plays an empty round and opens the next one.
                    peer.Reply(CommandCode.FightStage, FightID, (byte)Grade.ServerOK, (ushort)1);
                    peer.Reply(CommandCode.FightStage, FightID, (byte)1, (ushort)2);
                }
            }
            Assert.True(fight.m_autoFight);
            Assert.True(UIFight.instance.m_checkAutoFight.isChecked);
        }
    }

    [Fact]
    public void Job32_SocialAndStoreButtonsToggleTheirScreensBesideTheFight()
    {
        using (Peer peer = EnterScene())
        {
            StartFight(peer, Member(LocalDbid, 0, 100, 50), Member(EnemyDbid, 10, 80, 0));
            Harness.Click(UIFight.instance, "LeftBottom/Social");
            Assert.True(IBaseUI<UISocial>.isSimpleShow());
            Harness.Click(UIFight.instance, "LeftBottom/Social");
            Assert.False(IBaseUI<UISocial>.isSimpleShow());
            Harness.Click(UIFight.instance, "LeftBottom/Store");
            Assert.True(IBaseUI<UIStore>.isSimpleShow());
            Assert.True(FightMng.instance.IsFighting);
        }
    }
}
