/*
 * Item table row with display, trade, price, level and slot fields, plus the effect lists
 * inherited from AttributeParser; nothing here is computed.
 */
using App.Codecs;
using Game;
using System.Collections.Generic;

namespace App.PetPlacement
{
	public class ItemTemplate : AttributeParser
	{
		public string Name;
		public ItemGrade Grade;
		public string Icon;
		public Width Material;
		public Depth Faction;
		public bool IsLocked;
		public Sort Rarity;
		public bool IsTradable;
		public ushort Level;
		public Flags Element;
		public Flags Job;
		public Pad Stat;
		/// <summary>
		/// Price and SellPrice are separate fields, and neither is derived from the other.
		/// </summary>
		public uint Price;
		public ushort MaxLevel;
		public Layer Set;
		public ushort Sockets;
		public Group Effect;
		public string Description;
		public uint SellPrice;
		public ushort Durability;
		public byte Tier;
		public byte Weight;
		public byte Slots;
		public byte Flags;
		public ushort Requirement;
		public byte Stack;
		public ushort Sort;

		// 表里读入、没有对应旧字段的列
		public Stage ItemType;
		public Group Usage;
		public ushort Id;
		public ushort IconId;
		public Weight Quality;
		// 时效（秒）
		public uint Duration;
		public ushort MaxStack;
		public ushort SetId;
		public ItemGrade Star;
		public ushort ModelId;
		public ushort EffectId;
		// 卡牌的三个镶嵌孔类型（0 = 没有这个孔）
		public byte TransformStage1;
		public byte TransformStage2;
		public byte TransformStage3;
		// 背包里这种物品的总数，由背包刷新时累加
		public int Count;

		// 第 12 列（Usage）：使用场合，1 = 战斗外，2 = 战斗中，3 = 两者皆可
		public byte UsableOutOfBattle
		{
			get { return (byte)((byte)Usage & 1); }
		}

		public bool UsableInBattle
		{
			get { return ((byte)Usage & 2) != 0; }
		}

		public ushort A
		{
			get { return Id; }
		}

		public ushort C
		{
			get { return ModelId; }
		}

		public ushort b
		{
			get { return MaxStack; }
		}

		public string name
		{
			get { return Name; }
		}

		public string Title
		{
			get { return Name; }
		}

		public string aou
		{
			get { return Name; }
		}

		public string amount
		{
			get { return Name; }
		}

		public Pad PadType
		{
			get { return Stat; }
			set { Stat = value; }
		}

		public Pad apd
		{
			get { return Stat; }
		}

		public Pad Gender
		{
			get { return Stat; }
		}

		public Pad RequiredSex
		{
			get { return Stat; }
		}

		public ItemSubType subType
		{
			get { return new ItemSubType(Stat, Effect); }
		}

		// 卡牌表、时装表把部位写进 Category，背包按 Category 读物品类型：部位进 Effect，类型是 ItemType
		public ItemCategory Category
		{
			get { return new ItemCategory(ItemType, Effect); }
			set { Effect = value.Part; }
		}

		// 装备部位：物品表第 17 列（Effect），卡牌、时装表的部位列
		public Group Slot
		{
			get { return Effect; }
		}

		public Stage type
		{
			get { return ItemType; }
		}

		public Stage category
		{
			get { return ItemType; }
		}

		public Stage aov
		{
			get { return ItemType; }
		}

		public Stage m_type
		{
			get { return ItemType; }
		}

		public Stage m_bagItemType
		{
			get { return ItemType; }
		}

		public Stage useType
		{
			get { return ItemType; }
		}

		public Width SubType
		{
			get { return Material; }
			set { Material = value; }
		}

		public Width aow
		{
			get { return Material; }
		}

		public Width rank
		{
			get { return Material; }
		}

		public Width carrerLimit
		{
			get { return Material; }
		}

		public Layer LayerType
		{
			get { return Set; }
			set { Set = value; }
		}

		public Layer UseState
		{
			get { return Set; }
		}

		public Weight apb
		{
			get { return Quality; }
		}

		public Weight resLv
		{
			get { return Quality; }
		}

		public Weight m_cardStage
		{
			get { return Quality; }
		}

		public Weight grade
		{
			get { return Quality; }
		}

		public ushort RequiredLevel
		{
			get { return Level; }
			set { Level = value; }
		}

		public ushort level
		{
			get { return Level; }
		}

		public ushort m_level
		{
			get { return Level; }
		}

		public ushort stars
		{
			get { return Star; }
		}

		public Depth BindType
		{
			get { return Faction; }
			set { Faction = value; }
		}

		public Depth aox
		{
			get { return Faction; }
		}


		public Group apg
		{
			get { return Effect; }
		}

		public Group EquipPart
		{
			get { return Effect; }
		}

		public Group degree
		{
			get { return Effect; }
		}

		public Group itemID
		{
			get { return Effect; }
		}

		public Group m_itemTypeValue
		{
			get { return Effect; }
		}

		public Group itemSetId
		{
			get { return Effect; }
		}

		public Sort SortType
		{
			get { return Rarity; }
			set { Rarity = value; }
		}

		public Sort param_TargetType
		{
			get { return Rarity; }
		}

		public string Tip
		{
			get { return Description; }
			set { Description = value; }
		}

		public string Appearance
		{
			get { return Icon; }
			set { Icon = value; }
		}

		public string aph
		{
			get { return Icon; }
		}

		public uint ape
		{
			get { return Price; }
		}

		// 职业限制
		public Flags apc
		{
			get { return Element; }
		}

		public Flags vocation
		{
			get { return Element; }
		}

		public Flags Vocation
		{
			get { return Element; }
		}

		public Flags RequiredCareer
		{
			get { return Element; }
		}

		public Flags slot
		{
			get { return Element; }
		}

		public byte m_gemType1
		{
			get { return TransformStage1; }
		}

		public byte m_gemType2
		{
			get { return TransformStage2; }
		}

		public byte m_gemType3
		{
			get { return TransformStage3; }
		}

		public int QualityUp1
		{
			get { return TransformStage1; }
		}

		public int QualityUp2
		{
			get { return TransformStage2; }
		}

		public int QualityUp3
		{
			get { return TransformStage3; }
		}

		public List<ItemEffectEntry> effects
		{
			get { return ActiveBuffs; }
		}

		public List<ItemEffectEntry> m_itemFunction
		{
			get { return ActiveBuffs; }
		}

		public ItemEffectEntry[] aor
		{
			get { return ActiveBuffs.ToArray(); }
		}

		public List<ItemEffectEntry> GetEffects(Frame attribute)
		{
			return GetBuffsOf(attribute);
		}

		public List<ItemEffectEntry> GetEntries(Frame attribute)
		{
			return GetBuffsOf(attribute);
		}

		public void a(Frame attribute, out int flat, out int percent)
		{
			SumBonus(attribute, out flat, out percent);
		}

		public void getEffectAttr(Frame attribute, out int flat, out int percent)
		{
			SumBonus(attribute, out flat, out percent);
		}

		// 使用消耗：被动列表里的扣减项，结果为负数
		public void getConsumeAttr(Frame attribute, out int flat, out int percent)
		{
			SumReduction(attribute, out flat, out percent);
		}

		public void GetCost(Frame attribute, out int flat, out int percent)
		{
			SumReduction(attribute, out flat, out percent);
		}

		public bool MeetsCondition(uint hp, uint maxHp, uint mp, uint maxMp, uint anger, uint energy, uint stamina)
		{
			return CanApply(hp, maxHp, mp, maxMp, anger, energy, stamina);
		}
	}
}
