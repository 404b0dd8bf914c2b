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
		Idle = 5,
		End = 6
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
		Special = 16,
		Text = 17,
		Activity = 18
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
		Tracked = 8,
		ready = 16
	}

	public enum Bucket2 : int
	{
		None = -1,
		A = 0,
		B,
		b,
		d,
		e,
		E,
		F,
		Value7,
		Value8,
		Value9,
		Value10,
		Value11,
		Value12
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
		Mercenary = 5,
		Daily = 6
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
		GoldCost = 55,
		Health = 56,
		HealthRegen = 57,
		Item = 58,
		LevelReward = 59,
		MagicAttack = 60,
		MagicDefense = 61,
		ManaBonus = 62,
		ManaRegen = 63,
		Medal = 64,
		Mission = 66,
		PLAYER_CARD = 67,
		Physical = 72,
		PowerReserve = 74,
		Quantity = 75,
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
		Stamina = 86,
		StaminaBonus = 87,
		StaminaRegen = 88,
		T = 89,
		ThornsBonus = 90,
		ThornsRegen = 91,
		Ticket = 92,
		U = 93,
		WarningTime = 94,
		X = 95,
		kVipPrize = 96,
		u = 97,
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
		ready,
		running,
		a,
		A,
		b,
		B = 5,
		C = 6,
		Accept = a,
		Accepted = 8,
		Available = 9,
		Entrusted = 10,
		FinishTalk = b,
		FinishChallenge = B
	}

	public enum Stack : byte
	{
		a,
		b,
		c,
		C,
		Player,
		Hero,
		Monster = 6,
		Robot = 7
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
		Any = 3,
		All = Any,        // 任意性别：物品表载入时给 Default，BagManager 比 Any，UIShare 比 All，是同一个值
		Default = Any,
		ALLI_GH = 6,
		a = 7,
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

	public enum Key : byte
	{
		Value0,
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
		ExclusiveWeapon = 32,
		Active = ACTIVE
	}
}
