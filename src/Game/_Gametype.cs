using App.Net;

namespace Game
{
	public enum Channel : byte
	{
		Value0,
		Value1,
		Value2,
		Value3,
		Value4,
		Value5
	}

	public enum Mode : byte
	{
		Value0,
		Value1
	}

	public interface IProtocolHandler
	{
		void onNetProtocol(int connectionId, CommandCode command, object[] args);

		void onLocalProtocol(ResultCode code, object[] args);
	}

	public enum Status : byte
	{
		ESAT_LEFT,
		ESAT_RIGHT,
		ESAT_UP,
		ESAT_DOWN,
		ESAT_SCALE,
		Value5
	}

	public enum Phase : byte
	{
		DICE,
		INJORT,
		GOLD,
		RAM
	}

	public enum Flags : byte
	{
		None,
		COMMON,
		COMBAT,
		SKILL_OR_DESIGN,
		CONCEPT_OR_AFFINITY,
		SEASONING_OR_EFFECT,
		// 伙伴属性（创伙伴界面：页签序号 + 1），与上面 1-5 同值
		PHYSICS = 1,
		TECHNIQUE = 2,
		MAGIC = 3,
		GRASS = 4,
		WATER = 5,
		Value6 = 6,
		Value7 = 7
	}

	public enum Region : byte
	{
		e_Min,
		Value1,
		Value2,
		Value3,
		Value4,
		Value5
	}

	public enum Kind : byte
	{
		Value0,
		Value1,
		Value2,
		Value3,
		Value4,
		Value5,
		Value6,
		Value7,
		Value8,
		Value9,
		Value10
	}

	public enum Stage : byte
	{
		None = 255,
		Equipment = 1,
		Material,
		Potion,
		Artifact,
		SkillBook,
		MissionScroll,
		Package,
		Gem,
		Fashion,
		Card,
		Pet = 11,
		Soul = 12,
		SOUL_PIECE = 13,
		Skill = 14,
		ItemObject = 15,
		MyItem = 16,
		NORMAL = 17,
		UseTypeOneGrid = 18,
		E = 19,
		F = 20,
		e = 21,
		eEquipFashion = 22,
		EQUIPMENT = Equipment,
		MATERIAL = Material,
		Equip = Equipment
	}

	public enum Layer : byte
	{
		None = 255,
		Locked = 0,
		Bound,
		Tradable,
		kBottomMenu,
		kTradeSelf = 4,
		Layer1 = 5,
		Layer2 = 6,
		Layer3 = 7
	}

	public enum Sort : byte
	{
		None = 255,
		self = 0,
		friend,
		Value2
	}

	public enum Scope : byte
	{
		MIN,
		R0 = MIN,	// 背包/仓库第一页
		Page = MIN,
		Role = 3,
		Equip,
		kDefault = 5
	}

	public enum Group : byte
	{
		None = 255,
		First = 0,
		Human = 1,
		Weapon = 2,
		eDebut = 3,
		eTransmogrify = 4,
		Last = 5,
		MIN = 0,
		A = 1,
		a = 2,
		Alt3 = 3,
		Alt4 = 4,
		Alt5 = 5,
		Alt6 = 6
	}

	public enum Tier : byte
	{
		Success,
		BagFull,
		EquipBagFull,
		Forged,
		Value4
	}

	public enum Scale2 : int
	{
		Value0 = 0,
		a = 1,
		B = 16,
		b = 256,
		C = 4096,
		Material = 65536,
		Potion = 1048576,
		Plain = 16777216,
		Common = 268435456
	}

	public static class Delimiters
	{
		public const char Slash = '/';
		public const char At = '@';
		public const char OpenBracket = '[';
		public const char CloseBracket = ']';
		public const char Control = '\u0001';
		public const char OpenBrace = '{';
		public const char CloseBrace = '}';
	}

	public enum Option : byte
	{
		None,
		UpgradeWeapon,
		Value2,
		Value3,
		Value4,
		Value5,
		Value6
	}

	// 交易通知的状态：请求、拒绝、开始与 TradeRequest 的 0/1/2 同序，其后是取消、锁定、确认
	public enum Slot : byte
	{
		kRequest,
		Value1,
		kBegin,
		kCancel,
		kLock,
		kOk,
		Value6
	}

	public enum Selection : byte
	{
		EST_BG,
		EST_FG,
		EST_NET,
		Value3
	}

	public enum Weight : byte
	{
		None,
		STAGE_1,
		STAGE_2,
		STAGE_3,
		STAGE_4,
		STAGE_5,
		STAGE_6,
		STAGE_7,
		STAGE_8,
		STAGE_9,
		STAGE_10,
		EMain = 11,
		a = 12,
		MIN = None,
		Max = STAGE_10
	}

	public enum Mask : byte
	{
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
		CritDamage = 11,
		DodgeRate = 12,
		HitRate = 13,
		MoveSpeed = 14
	}

	public enum Sequence : int
	{
		None = 0,
		B = 1,
		a = 2,
		b = 4,
		C = 8,
		c = 16,
		D = 32,
		d = 64,
		E = 128,
		e = 256,
		All = 65535,
		Bag = 512,
		Equip = 1024,
		Mail = 2048,
		PetWear = 4096,
		RoleWear = 8192,
		Trade = 16384,
		Current = 32768
	}

	public enum Width : byte
	{
		A,
		a,
		B,
		b,
		C,
		Common,
		Max = 6,
		Lowest = A,
		Highest = C
	}

	public enum Depth : byte
	{
		Default,
		a,
		Value2
	}

	public enum Route : byte
	{
		Bag,
		Equip,
		Fashion = 2,
		Default = 3,
		Normal = 4,
		Role = Bag,	// 背包页签：道具 = 背包格，时装 = 装备格
		cItem = Bag,
		kBag = Bag,
		equip = Equip,
		MIN = Bag,
		cFashion = Equip
	}

	public enum Rank : byte
	{
		None = 255,
		Role = 0,
		Partner
	}

	public enum Token : byte
	{
		None = 255,
		Value0 = 0,
		Value1,
		Value2,
		Value3,
		Value4,
		Value5,
		Value6
	}
}
