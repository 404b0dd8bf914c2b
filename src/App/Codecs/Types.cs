using UnityEngine;
using System;
using System.Collections.Generic;

namespace App.Codecs
{
	public enum Grade : byte
	{
		None = 0,
		ServerOK = 2,
		FightEnd_Attack1 = 3,
		FightEnd_Attack2 = 4,
		Value5 = 5
	}

	public enum Bank : byte
	{
		None,
		BeginRound,
		MidRound,
		EndRound,
		EndFightMoveOk,
		// End: FightObj finishes an action at EndFightMoveOk, FightMng.cs:492 waits for it; Idle: FightMng.cs:494 hands the fighter back to the None that :488 launches from
		End = EndFightMoveOk,
		Idle = None
	}

	public enum Rung : int
	{
		Normal,
		a,
		B,
		b,
		C,
		c,
		D,
		d,
		E,
		e,
		F = 13,
		f = 10,
		G = 11,
		g = 12,
		H = 14,
		h = 15,
		// Special: parseChatContent's other answer than Normal (ChatMng.cs:179/265); Text/Activity: the announcement's and the replenish reward's links carry the data the server writes (JSON), which the link switch runs only under B (ConditionFactory)
		Special = a,
		Text = B,
		Activity = B
	}

	public enum Lane : byte
	{
		A,
		a,
		B,
		b,
		C
	}

	public enum Bit : byte
	{
		A = 1,
		B = 4,
		a = 2,
		// CountMissionsByKind keeps quests whose kind lies inside the mask: ready = the main kind A (GuideMng.checkMissionGet guides only the main quest, TryGetActiveMission); Tracked = the scroll quests' kind B, whose handed-in quests addMission drops (MissionManager.cs:686) so that a scroll can start them again
		ready = A,
		Tracked = B
	}

	public enum Bucket2 : int
	{
		None = -1,
		A = 0,
		B,
		b,
		Value3,
		Value4,
		Value5,
		Value6,
		Value7,
		Value8,
		Value9,
		Value10,
		Value11,
		Value12,
		// MissionManager.FillCategorizedMissions files available main/side/daily quests in buckets 8/7/6 (ClassifyMission returns e/E/d for them) and finished ones in 9-11 (the loop from F to 11)
		d = Value6,
		E = Value7,
		e = Value8,
		F = Value9
	}

	public enum Span : int
	{
		A,
		a,
		B,
		E,
		Value4,
		Value5,
		Value6,
		Value7,
		Value8
	}

	public enum Count2 : int
	{
		Primary = 0,
		Secondary = 1,
		Trigger = 2,
		Pickup = 3,
		Decoration = 4,
		// the NPC loader only warns on them (TableLoader.cs:539/545): NPCs with daily talk or a linked mercenary are the talking kinds the scene lists (SceneConfig.cs:98)
		Daily = Primary,
		Mercenary = Secondary
	}

	public enum Mode2 : ushort
	{
		None = 0,
		ONLINE = 1,
		GuaJi = 2,
		XunLu = 4,
		InFight = 8,
		Value16 = 16,
		Value32 = 32,
		Value64 = 64,
		Value256 = 256,
		Value512 = 512,
		All = 65535,
		LowMask = 255,
		HighMask = 65280,
		NONE = None
	}

	public enum Cell : byte
	{
		Value0,
		Value1,
		Value2
	}

	public enum Band : byte
	{
		None,
		Self,
		Enemy
	}

	public enum Frame : ushort
	{
		None = 255,
		Hp = 0,
		Mp,
		MaxHp,
		MaxMana,
		Attack,
		Defense,
		SpecialAttack,
		SpecialDefense,
		Speed,
		Accuracy,
		Evasion,
		Luck,
		CritRate,
		CritDamage,
		HitRate,
		DodgeRate,
		MoveSpeed,
		AttackPower,
		DefensePower,
		AttackRange,
		PosiHp,
		PosiHpPecent,
		PosiMp,
		PosiMpPecent,
		NegaHp,
		NegaHpPecent,
		NegaMp,
		NegaMpPecent,
		AllRate,
		Anger,
		AttackTalent,
		BossAchieve,
		Cash,
		Coin,
		Compose,
		CooldownBonus,
		CooldownRate,
		CriticalChance = 39,
		DefenseTalent = 50,
		Diamond = 40,
		Value47 = 47,
		DodgeBonus = 48,
		Energy = 49,
		ErrorTime = 51,
		Gem = 52,
		GemCost = 53,
		Gold = 54,
		GoldCost = Anger,
		Health = 56,
		HealthRegen = 57,
		Item = 58,
		Value59 = 59,
		MagicAttack = 60,
		MagicDefense = 61,
		ManaBonus = 62,
		ManaRegen = 63,
		Medal = 64,
		Mission = 66,
		LevelReward = 66,
		PLAYER_CARD = 67,
		Physical = 72,
		PowerReserve = 74,
		Quantity = GoldCost,
		RageBonus = 76,
		RageRegen = 77,
		ShieldBonus = 78,
		ShieldRegen = 79,
		SpecialDefenseTalent = 80,
		SpecialTalent = 81,
		SpeedTalent = 82,
		StageOne = 83,
		StageThree = 84,
		StageTwo = 85,
		Stamina = GemCost,
		StaminaBonus = 87,
		StaminaRegen = 88,
		ThornsBonus = 90,
		ThornsRegen = 91,
		Ticket = 92,
		WarningTime = 94,
		X = 95,
		kVipPrize = 96,
		u = 97,
		// the use costs: CanApply's Anger/Energy/Stamina are checked against Gold/Silver/Gem (BagManager.cs:532, FightMng.cs:594), as BuildDescription's GoldCost/GemCost (BagManager.cs:908-915), the bag's T/U (UIBag.cs:562-572) and autoRestoreHpMp's gold Quantity (Player.cs:682); the other names past 74 are effect codes and packet kinds that only the absent tables and server number
		T = GoldCost,
		U = GemCost,
		NONE = None
	}

	public enum Block : byte
	{
		None,
		Action_Launch,
		End_CurFight,
		Force_End_CurFight,
		Action_Server_Ready_OK,
		Action_Wait_Data,
		Action_Self_Is_Dead,
		Action_Ready_Self_OK,
		Action_Ready_Countdown_Start,
		Action_Ready_Countdown,
		Action_Ready_Countdown_Timeout,
		Action = Action_Ready_Countdown,
		B = Action_Ready_Countdown
	}

	public enum Zone : byte
	{
		None,
		Win_FirstTry,
		Fail
	}

	public enum Lock : byte
	{
		Value0,
		Value1,
		Value2
	}

	public enum Tile : byte
	{
		B,
		a,
		b,
		C,
		c,
		D,
		d,
		E,
		e,
		F,
		f,
		G,
		g,
		Value13
	}

	public enum Ring : int
	{
		C,
		B,
		a,
		A,
		b,
		// RewardProgress.GetState gives C (set: handed in), B (in progress) or b (done); GetMissionState adds a (can accept) and A (none). QryTask's first list is the handed-in quests (Entrusted = C), its second and RefsgTask the accepted ones (Accepted = B); GuideMng traces at running (B) and submits at ready (b); a mission scroll needs Available (a)
		ready = b,
		running = B,
		Accept = a,
		Accepted = B,
		Available = a,
		Entrusted = C,
		FinishTalk = b,
		FinishChallenge = B
	}

	public enum Stack : byte
	{
		a,
		b,
		c,
		C,
		Value4,
		Value5,
		// PackedDbId.GetKind: roles are a and C (GetRootId, UITargetSceneInfo.cs:46), monsters b (:141), mercenaries c (:152); FightObj reads Hero from the monster table and Monster from the mercenary table, FightMng.cs:1069 finds role entries for Player and Robot
		Player = a,
		Robot = C,
		Hero = b,
		Monster = c
	}

	public enum Cue : byte
	{
		Value0,
		Value1,
		Value2,
		Value3
	}

	public enum Axis : int
	{
		Value0,
		Value1,
		Value2,
		Value3,
		Value4,
		Value5,
		Value6
	}

	public enum Tap : byte
	{
		Idle,
		Walk,
		Run
	}

	public enum Pad : byte
	{
		NIL,
		SEX_BOY,
		SEX_GIRL,
		// Default: TableLoader gives items and cards no sex, so Any/All (BagManager, UIExchange, UIShare) = NIL; a: the boy's model uses the second equipment row (RoleEquipTable.cs:96, UIMisc.cs:390); ALLI_GH: one of the two sexes picks the role photo (UIShare.cs:183), which one the code does not say
		Any = NIL,
		All = NIL,
		Default = NIL,
		a = SEX_BOY,
		ALLI_GH = SEX_BOY,
		Male = SEX_BOY
	}

	public enum Rail : byte
	{
		Value0,
		Value1,
		Value2,
		Value3,
		Value4,
		Value5,
		Value6,
		Value7,
		Value8
	}

	// 切磋通知的种类：请求、拒绝、接受，与 PKRequest 的 0/1/2 同序
	public enum Key : byte
	{
		Request,
		Value1,
		Value2
	}

	public enum Nudge : byte
	{
		a,
		TeamLeader
	}

	public enum Hatch : byte
	{
		Value0,
		Value1,
		Value2,
		Value3,
		Value4,
		Value5,
		Value6
	}

	public enum Tempo : ushort
	{
		Value1 = 1,
		Value2 = 2,
		Value3 = 3
	}

	public enum Glow : int
	{
		LEARNED = 1,
		UNLEARNED = 2,
		PASSIVE = 4,
		ACTIVE = 8,
		STAGE = 16,
		// ExclusiveWeapon: HasMatchingItem asks for a skill CanLearnSkill passes, among the unlearned ones
		ExclusiveWeapon = UNLEARNED,
		Active = ACTIVE
	}
}
