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
		Value4,
		SkillBook,
		MissionScroll,
		Package,
		Gem,
		Value9,
		Card,
		// Each item tip pairs the equipment (shown on the model, kept in the equipment section BagManager.cs:474/1280, tip from GetEquippedDescription) with the card (tip from GetSlotDescription): F/e (UIBag "使用装备 装备卡牌"), Pet/ItemObject, Equip/Soul, MATERIAL/EQUIPMENT, eEquipFashion; UIStash's MyItem/Equipment the other way round (both its branches taken); Gem is the inlay's gem, apart from the card (UICardInlay.putItem); SOUL_PIECE/NORMAL ("显示卡牌"); the fashion table's rows are that equipment, the card screens' filters (e, NORMAL) the card table's rows, which BagManager calls Artifact (worn in Equipment.Equips by part :1367, forged :923, sold by grade with the card switches :1166); Skill: the skill book; UseTypeOneGrid: the potion (its hit sound)
		Fashion = Equipment,
		F = Equipment,
		Pet = Equipment,
		SOUL_PIECE = Equipment,
		eEquipFashion = Equipment,
		MATERIAL = Equipment,
		Equip = Equipment,
		e = Card,
		E = Card,
		NORMAL = Card,
		MyItem = Card,
		ItemObject = Card,
		Soul = Card,
		EQUIPMENT = Card,
		Artifact = Card,
		Skill = SkillBook,
		UseTypeOneGrid = Potion
	}

	public enum Layer : byte
	{
		None = 255,
		Locked = 0,
		Bound,
		Tradable,
		kBottomMenu,
		// GetUseState gives 0-3: the stash takes the three states past Locked (UIStash.cs:93-101), the trade the two past Bound (UITrade.cs:106-111)
		Layer1 = Bound,
		Layer2 = Tradable,
		Layer3 = kBottomMenu,
		kTradeSelf = Tradable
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
		// kDefault: the trade opens the bag at its first page (UITrade.cs:114)
		kDefault = MIN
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
		Alt0 = 0,
		Alt1 = 1,
		Alt2 = 2,
		Alt3 = 3,
		Alt4 = 4,
		Alt5 = 5,
		Alt6 = 6,
		// A: the forge's twin of the upgrade's weapon factor (UICardForge.cs:79, UICardUpgrade.cs:35); a: RoleEquipTable.cs:38 fills all six default parts that UIMisc.cs:390/412 read from 0
		A = Weapon,
		a = First,
		MIN = First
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
		// the auto-sell switches UIBag.cs:706-755 set debris a, medicine B, plain cards b, excellent cards C; BagManager.cs:1158-1176 reads them as Material, Potion, Plain, Common
		Material = a,
		Potion = B,
		Plain = b,
		Common = C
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
		// a: RoleEquipTable.cs:52 reads the stage rows 1-10; EMain: nothing fills carrerType, so the guide (GuideMng.cs:1561) compares with the value it holds
		EMain = None,
		a = STAGE_1,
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
		// the weight table serves 0-9 (IconResolver.ComputeWeightedAttribute), the pet's ten stats (Creature.cs); the role's rates (ItemInstance.cs) take the stat they rest on, and the two crit rates the first commit's eleventh value, which the table leaves at 0
		CritDamage = CritRate,
		DodgeRate = Evasion,
		HitRate = Accuracy,
		MoveSpeed = Speed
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
		// ItemInstance.ReadFrom skips the fields whose bit is set (B the slot, d the count): a bag slot carries all, an equipment slot no count, worn items (slot given by the caller), mail, trade and chat links no slot (the chat link's B, LinkTextFormatter.cs:47, is Misc's Current)
		Bag = None,
		Equip = d,
		Mail = B,
		PetWear = B,
		RoleWear = B,
		Trade = B,
		Current = B
	}

	public enum Width : byte
	{
		A,
		a,
		B,
		b,
		C,
		Common,
		// Max: UIModuleManager's default top rank, the highest value
		Max = Common,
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
		// a fashion or equipment taken off goes back to the equipment section (BagManager.HasEnoughCost puts equipment there); the lottery's prize to the bag
		Fashion = Equip,
		Default = Bag,
		Normal = Equip,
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
