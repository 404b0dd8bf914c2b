/*
 * Models an inventory item, converts it to and from a compact form, and works out what it adds to
 * a creature's combat values. Each Calc method wraps the item in a one-element array and builds a
 * base from the creature's attributes through IconResolver's weighted table, plus a PetRow column
 * for some values. It then applies the item's flat and percent bonuses reported by BagManager.
 * CalcTotalScore weights and sums these results. ReadFrom, TryDecode and Encode share one field
 * order, and a set bit in the mask means that field is absent. ItemEffectEntry splits an effect
 * code into a kind and an effect id and formats its description from BuffData.
 */
using System;
using System.Text;
using System.Linq;
using UnityEngine;
using Game;
using App.Net;
using App.PetPlacement;
using App.Display;
using App.Codecs;

namespace Game
{
	/// <summary>
	/// Holds one bonus entry; the serializers always handle First before Second.
	/// </summary>
	public struct StatPair
	{
		public ushort First;
		public ushort Second;

		public StatPair(ushort first, ushort second)
		{
			First = first;
			Second = second;
		}
	}

	public class ItemInstance
	{
		public ushort Level;
		public byte Grade;
		public bool IsLocked;
		public StatPair[] Bonuses;
		public ushort Durability;
		public uint ExpireTime;
		/// <summary>
		/// SetTempCount keeps the current count between 0 and this maximum; both values start at 1.
		/// </summary>
		public ushort MaxTempCount = 1;
		private int _tempCount = 1;
		public byte Tier;
		public ushort Strength;
		public ushort Agility;
		public ushort Intellect;
		/// <summary>
		/// Bonuses is copied into a new array, and since StatPair is a struct, the clone's bonuses
		/// can change without touching the original's.
		/// </summary>
		public ItemInstance Clone()
		{
			ItemInstance item = new ItemInstance();
			item.Level = Level;
			item.Grade = Grade;
			item.IsLocked = IsLocked;
			if (Bonuses != null)
			{
				item.Bonuses = (StatPair[])Bonuses.Clone();
			}
			item.Durability = Durability;
			item.ExpireTime = ExpireTime;
			item.MaxTempCount = MaxTempCount;
			item._tempCount = _tempCount;
			item.Tier = Tier;
			item.Strength = Strength;
			item.Agility = Agility;
			item.Intellect = Intellect;
			return item;
		}
		/// <summary>
		/// An ExpireTime of 0 makes this false at any time; otherwise the item counts as expired
		/// once the current server time passes ExpireTime.
		/// </summary>
		public bool IsExpired()
		{
			return ExpireTime > 0 && ExpireTime < MonoSingleton<NetMng>.Instance.CurServerTime32;
		}
		public int TempCount()
		{
			return _tempCount;
		}
		/// <summary>
		/// Clamps the count into 0..MaxTempCount: with MaxTempCount 1, a count of 5 stores 1 and a
		/// count of -2 stores 0.
		/// </summary>
		public void SetTempCount(int count)
		{
			if (count < 0)
			{
				_tempCount = 0;
			}
			else if (count > MaxTempCount)
			{
				_tempCount = MaxTempCount;
			}
			else
			{
				_tempCount = count;
			}
		}
		/// <summary>
		/// The base is not added to the result. The base is the PetRow column for the creature's
		/// form (0 when the form id is 0 or has no row) plus the weighted attributes for
		/// Mask.Attack. The result is base × percent / 100, truncated, plus the flat bonus. With
		/// base 250, percent 12 and flat 5, that is 30 + 5 = 35.
		/// </summary>
		public ushort CalcAttackPower(Creature creature)
		{
			ItemInstance[] items = new ItemInstance[]
			{
				this
			};
			uint total = 0u;
			uint baseValue = 0u;
			ushort formId = creature.FormId();
			if (formId > 0)
			{
				PetRow row = Singleton<TableLoader>.Instance.GetRow<PetRow>(formId);
				if (row != null)
				{
					baseValue = (uint)row.anf;
				}
			}
			baseValue += Singleton<IconResolver>.Instance.ComputeWeightedAttribute(creature.AttackStat(), creature.DefenseStat(), creature.SpeedStat(), creature.SpecialStat(), creature.SpecialDefenseStat(), Mask.Attack);
			int flatBonus;
			int percentBonus;
			Singleton<BagManager>.Instance.SumStats(items, Frame.AttackPower, out flatBonus, out percentBonus);
			total += (uint)((int)(baseValue * percentBonus * 0.01 + float.Epsilon) + flatBonus);
			// The cast to ushort keeps only the low 16 bits of the sum.
			return (ushort)total;
		}
		/// <summary>
		/// Uses the same scheme as CalcAttackPower, with a different PetRow column and
		/// Mask.Defense.
		/// </summary>
		public ushort CalcDefensePower(Creature creature)
		{
			ItemInstance[] items = new ItemInstance[]
			{
				this
			};
			uint total = 0u;
			uint baseValue = 0u;
			ushort formId = creature.FormId();
			if (formId > 0)
			{
				PetRow row = Singleton<TableLoader>.Instance.GetRow<PetRow>(formId);
				if (row != null)
				{
					baseValue = (uint)row.ang;
				}
			}
			baseValue += Singleton<IconResolver>.Instance.ComputeWeightedAttribute(creature.AttackStat(), creature.DefenseStat(), creature.SpeedStat(), creature.SpecialStat(), creature.SpecialDefenseStat(), Mask.Defense);
			int flatBonus;
			int percentBonus;
			Singleton<BagManager>.Instance.SumStats(items, Frame.DefensePower, out flatBonus, out percentBonus);
			total += (uint)((int)(baseValue * percentBonus * 0.01 + float.Epsilon) + flatBonus);
			return (ushort)total;
		}
		/// <summary>
		/// There is no PetRow part here; the base comes only from attributes. The AllRate bonus is
		/// applied to the same base on top of the CritRate bonus: 5% CritRate and 10% AllRate on a
		/// base of 200 give 10 + 20 = 30, plus the flat parts.
		/// </summary>
		public ushort CalcCritRate(Creature creature)
		{
			ItemInstance[] items = new ItemInstance[]
			{
				this
			};
			uint total = 0u;
			uint baseValue = Singleton<IconResolver>.Instance.ComputeWeightedAttribute(creature.AttackStat(), creature.DefenseStat(), creature.SpeedStat(), creature.SpecialStat(), creature.SpecialDefenseStat(), Mask.CritRate);
			int flatBonus;
			int percentBonus;
			Singleton<BagManager>.Instance.SumStats(items, Frame.CritRate, out flatBonus, out percentBonus);
			total += (uint)((int)(baseValue * percentBonus * 0.01 + float.Epsilon) + flatBonus);
			Singleton<BagManager>.Instance.SumStats(items, Frame.AllRate, out flatBonus, out percentBonus);
			total += (uint)((int)(baseValue * percentBonus * 0.01 + float.Epsilon) + flatBonus);
			return (ushort)total;
		}
		/// <summary>
		/// Mirrors CalcCritRate, using DodgeRate together with the same AllRate bonus.
		/// </summary>
		public ushort CalcDodgeRate(Creature creature)
		{
			ItemInstance[] items = new ItemInstance[]
			{
				this
			};
			uint total = 0u;
			uint baseValue = Singleton<IconResolver>.Instance.ComputeWeightedAttribute(creature.AttackStat(), creature.DefenseStat(), creature.SpeedStat(), creature.SpecialStat(), creature.SpecialDefenseStat(), Mask.DodgeRate);
			int flatBonus;
			int percentBonus;
			Singleton<BagManager>.Instance.SumStats(items, Frame.DodgeRate, out flatBonus, out percentBonus);
			total += (uint)((int)(baseValue * percentBonus * 0.01 + float.Epsilon) + flatBonus);
			Singleton<BagManager>.Instance.SumStats(items, Frame.AllRate, out flatBonus, out percentBonus);
			total += (uint)((int)(baseValue * percentBonus * 0.01 + float.Epsilon) + flatBonus);
			return (ushort)total;
		}
		public ushort CalcHitRate(Creature creature)
		{
			ItemInstance[] items = new ItemInstance[]
			{
				this
			};
			uint total = 0u;
			uint baseValue = Singleton<IconResolver>.Instance.ComputeWeightedAttribute(creature.AttackStat(), creature.DefenseStat(), creature.SpeedStat(), creature.SpecialStat(), creature.SpecialDefenseStat(), Mask.HitRate);
			int flatBonus;
			int percentBonus;
			Singleton<BagManager>.Instance.SumStats(items, Frame.HitRate, out flatBonus, out percentBonus);
			total += (uint)((int)(baseValue * percentBonus * 0.01 + float.Epsilon) + flatBonus);
			return (ushort)total;
		}
		public ushort CalcSpeed(Creature creature)
		{
			ItemInstance[] items = new ItemInstance[]
			{
				this
			};
			uint total = 0u;
			uint baseValue = Singleton<IconResolver>.Instance.ComputeWeightedAttribute(creature.AttackStat(), creature.DefenseStat(), creature.SpeedStat(), creature.SpecialStat(), creature.SpecialDefenseStat(), Mask.Speed);
			int flatBonus;
			int percentBonus;
			Singleton<BagManager>.Instance.SumStats(items, Frame.Speed, out flatBonus, out percentBonus);
			total += (uint)((int)(baseValue * percentBonus * 0.01 + float.Epsilon) + flatBonus);
			return (ushort)total;
		}
		public ushort CalcCritDamage(Creature creature)
		{
			ItemInstance[] items = new ItemInstance[]
			{
				this
			};
			uint total = 0u;
			uint baseValue = Singleton<IconResolver>.Instance.ComputeWeightedAttribute(creature.AttackStat(), creature.DefenseStat(), creature.SpeedStat(), creature.SpecialStat(), creature.SpecialDefenseStat(), Mask.CritDamage);
			int flatBonus;
			int percentBonus;
			Singleton<BagManager>.Instance.SumStats(items, Frame.CritDamage, out flatBonus, out percentBonus);
			total += (uint)((int)(baseValue * percentBonus * 0.01 + float.Epsilon) + flatBonus);
			return (ushort)total;
		}
		public ushort CalcMoveSpeed(Creature creature)
		{
			ItemInstance[] items = new ItemInstance[]
			{
				this
			};
			uint total = 0u;
			uint baseValue = Singleton<IconResolver>.Instance.ComputeWeightedAttribute(creature.AttackStat(), creature.DefenseStat(), creature.SpeedStat(), creature.SpecialStat(), creature.SpecialDefenseStat(), Mask.MoveSpeed);
			int flatBonus;
			int percentBonus;
			Singleton<BagManager>.Instance.SumStats(items, Frame.MoveSpeed, out flatBonus, out percentBonus);
			total += (uint)((int)(baseValue * percentBonus * 0.01 + float.Epsilon) + flatBonus);
			return (ushort)total;
		}
		/// <summary>
		/// Uses only the PetRow column for the form and no attribute part, so a creature with form
		/// id 0 gets just the flat bonus.
		/// </summary>
		public ushort CalcAttackRange(Creature creature)
		{
			ItemInstance[] items = new ItemInstance[]
			{
				this
			};
			uint total = 0u;
			uint baseValue = 0u;
			ushort formId = creature.FormId();
			if (formId > 0)
			{
				PetRow row = Singleton<TableLoader>.Instance.GetRow<PetRow>(formId);
				if (row != null)
				{
					baseValue = (uint)row.anh;
				}
			}
			int flatBonus;
			int percentBonus;
			Singleton<BagManager>.Instance.SumStats(items, Frame.AttackRange, out flatBonus, out percentBonus);
			total += (uint)((int)(baseValue * percentBonus * 0.01 + float.Epsilon) + flatBonus);
			return (ushort)total;
		}
		public ushort CalcAccuracy(Creature creature)
		{
			ItemInstance[] items = new ItemInstance[]
			{
				this
			};
			uint total = 0u;
			uint baseValue = Singleton<IconResolver>.Instance.ComputeWeightedAttribute(creature.AttackStat(), creature.DefenseStat(), creature.SpeedStat(), creature.SpecialStat(), creature.SpecialDefenseStat(), Mask.Accuracy);
			int flatBonus;
			int percentBonus;
			Singleton<BagManager>.Instance.SumStats(items, Frame.Accuracy, out flatBonus, out percentBonus);
			total += (uint)((int)(baseValue * percentBonus * 0.01 + float.Epsilon) + flatBonus);
			return (ushort)total;
		}
		/// <summary>
		/// Attack, defense, hit and speed count once. The larger of crit and dodge, crit damage,
		/// move speed and accuracy count twice, and attack range counts five times. For example,
		/// 35, 20, crit 4, dodge 6, hit 3, speed 2, crit damage 1, move 0, range 1 and accuracy 2
		/// give 35+20+12+3+2+2+0+5+4 = 83.
		/// </summary>
		public uint CalcTotalScore(Creature creature)
		{
			int score = 0;
			score += CalcAttackPower(creature);
			score += CalcDefensePower(creature);
			score += Mathf.Max((int)CalcCritRate(creature), (int)CalcDodgeRate(creature)) * 2;
			score += CalcHitRate(creature);
			score += CalcSpeed(creature);
			score += CalcCritDamage(creature) * 2;
			score += CalcMoveSpeed(creature) * 2;
			score += CalcAttackRange(creature) * 5;
			return (uint)(score + CalcAccuracy(creature) * 2);
		}
		/// <summary>
		/// Reads the fields in the shared order and skips each field whose bit is set in mask, so
		/// that field keeps its default. ExpireTime is passed through NetMng's amendWithTimeZone,
		/// which TryDecode does not do.
		/// </summary>
		public static ItemInstance ReadFrom(ItemFieldReader reader, Sequence mask)
		{
			ItemInstance item = new ItemInstance();
			if ((mask & Sequence.B) == 0)
			{
				item.Grade = reader.ReadByte();
			}
			if ((mask & Sequence.a) == 0)
			{
				item.Level = reader.ReadUInt16();
			}
			if ((mask & Sequence.b) == 0)
			{
				item.IsLocked = (reader.ReadByte() > 0);
			}
			if ((mask & Sequence.C) == 0)
			{
				// A count of 0 leaves Bonuses null rather than an empty array.
				int count = reader.ReadByte();
				if (count > 0)
				{
					item.Bonuses = new StatPair[count];
					for (int i = 0; i < count; i++)
					{
						item.Bonuses[i] = new StatPair(reader.ReadByte(), reader.ReadUInt16());
					}
				}
			}
			if ((mask & Sequence.c) == 0)
			{
				item.Durability = reader.ReadUInt16();
			}
			if ((mask & Sequence.D) == 0)
			{
				item.ExpireTime = MonoSingleton<NetMng>.Instance.amendWithTimeZone(reader.ReadUInt32());
			}
			if ((mask & Sequence.d) == 0)
			{
				// The temp count starts full, equal to the maximum just read.
				item.MaxTempCount = reader.ReadUInt16();
				item.SetTempCount((int)item.MaxTempCount);
			}
			if ((mask & Sequence.E) == 0)
			{
				item.Tier = reader.ReadByte();
			}
			if ((mask & Sequence.e) == 0)
			{
				item.Strength = reader.ReadUInt16();
				item.Agility = reader.ReadUInt16();
				item.Intellect = reader.ReadUInt16();
			}
			return item;
		}
		/// <summary>
		/// Each field is one character minus offset, except ExpireTime (two characters) and the
		/// three attributes (three characters). The bonus list is a count followed by two
		/// characters per pair. Returns the number of characters used from start, or 0 as soon as
		/// the data runs short, in which case result is left partly filled.
		/// </summary>
		public static int TryDecode(string data, int start, Sequence mask, int offset, out ItemInstance result)
		{
			result = new ItemInstance();
			int length = data.Length;
			int i = start;
			if ((mask & Sequence.B) == 0)
			{
				if (i >= length)
				{
					return 0;
				}
				result.Grade = (byte)((int)data[i++] - offset);
			}
			if ((mask & Sequence.a) == 0)
			{
				if (i >= length)
				{
					return 0;
				}
				result.Level = (ushort)((int)data[i++] - offset);
			}
			if ((mask & Sequence.b) == 0)
			{
				if (i >= length)
				{
					return 0;
				}
				result.IsLocked = ((int)data[i++] - offset > 0);
			}
			if ((mask & Sequence.C) == 0)
			{
				if (i >= length)
				{
					return 0;
				}
				int count = (int)data[i++] - offset;
				if (count > 0)
				{
					if (i + count * 2 > length)
					{
						return 0;
					}
					result.Bonuses = new StatPair[count];
					for (int j = 0; j < count; j++)
					{
						result.Bonuses[j] = new StatPair((ushort)((int)data[i++] - offset), (ushort)((int)data[i++] - offset));
					}
				}
			}
			if ((mask & Sequence.c) == 0)
			{
				if (i >= length)
				{
					return 0;
				}
				result.Durability = (ushort)((int)data[i++] - offset);
			}
			if ((mask & Sequence.D) == 0)
			{
				if (i + 1 >= length)
				{
					return 0;
				}
				uint high = (uint)((int)data[i++] - offset);
				uint low = (uint)((int)data[i++] - offset);
				result.ExpireTime = (high << 16 | low);
			}
			if ((mask & Sequence.d) == 0)
			{
				if (i >= length)
				{
					return 0;
				}
				result.MaxTempCount = (ushort)((int)data[i++] - offset);
				result.SetTempCount((int)result.MaxTempCount);
			}
			if ((mask & Sequence.E) == 0)
			{
				if (i >= length)
				{
					return 0;
				}
				result.Tier = (byte)((int)data[i++] - offset);
			}
			if ((mask & Sequence.e) == 0)
			{
				if (i + 2 >= length)
				{
					return 0;
				}
				result.Strength = (ushort)((int)data[i++] - offset);
				result.Agility = (ushort)((int)data[i++] - offset);
				result.Intellect = (ushort)((int)data[i++] - offset);
			}
			return i - start;
		}
		/// <summary>
		/// Writes the layout that TryDecode reads, so decoding with the same mask and offset gives
		/// the values back. Each value plus offset is cast to char, so it must stay below 65536
		/// minus offset. For example, Grade 3 with offset 32 becomes character code 35.
		/// </summary>
		public static string Encode(ItemInstance item, Sequence mask, int offset)
		{
			StringBuilder stringBuilder = new StringBuilder();
			if ((mask & Sequence.B) == 0)
			{
				stringBuilder.Append((char)(item.Grade + offset));
			}
			if ((mask & Sequence.a) == 0)
			{
				stringBuilder.Append((char)(item.Level + offset));
			}
			if ((mask & Sequence.b) == 0)
			{
				stringBuilder.Append((char)((item.IsLocked ? 1 : 0) + offset));
			}
			if ((mask & Sequence.C) == 0)
			{
				// A null Bonuses still writes a count of 0, which decodes back to null.
				int count = (item.Bonuses != null) ? item.Bonuses.Length : 0;
				stringBuilder.Append((char)(count + offset));
				for (int i = 0; i < count; i++)
				{
					stringBuilder.Append((char)(item.Bonuses[i].First + offset));
					stringBuilder.Append((char)(item.Bonuses[i].Second + offset));
				}
			}
			if ((mask & Sequence.c) == 0)
			{
				stringBuilder.Append((char)(item.Durability + offset));
			}
			if ((mask & Sequence.D) == 0)
			{
				// Splits ExpireTime into its high and low 16-bit halves, so 70000 becomes 1 and
				// 4464 before the offset is added.
				stringBuilder.Append((char)((item.ExpireTime >> 16) + offset));
				stringBuilder.Append((char)((item.ExpireTime & 65535u) + offset));
			}
			if ((mask & Sequence.d) == 0)
			{
				stringBuilder.Append((char)(item.MaxTempCount + offset));
			}
			if ((mask & Sequence.E) == 0)
			{
				stringBuilder.Append((char)(item.Tier + offset));
			}
			if ((mask & Sequence.e) == 0)
			{
				stringBuilder.Append((char)(item.Strength + offset));
				stringBuilder.Append((char)(item.Agility + offset));
				stringBuilder.Append((char)(item.Intellect + offset));
			}
			return stringBuilder.ToString();
		}

		// 协议、表格与界面里的名字：Grade 是格子位置，Level 是物品表 ID，MaxTempCount 是数量，
		// Tier 是强化等级，三个属性值是镶嵌的宝石 ID
		public bool fashionValid;
		public byte okWear;
		public ushort pSlt;

		public byte aab
		{
			get { return Grade; }
			set { Grade = value; }
		}

		public byte Position
		{
			get { return Grade; }
			set { Grade = value; }
		}

		public byte Index
		{
			get { return Grade; }
		}

		public byte index
		{
			get { return Grade; }
		}

		public byte m_globalIndex
		{
			get { return Grade; }
		}

		public int bagSlot
		{
			get { return Grade; }
		}

		public byte slotIndex
		{
			get { return Grade; }
		}

		public void SetSlot(int slot)
		{
			Grade = (byte)slot;
		}

		public ushort ItemID
		{
			get { return Level; }
			set { Level = value; }
		}

		public ushort aaa
		{
			get { return Level; }
			set { Level = value; }
		}

		public ushort ItemId
		{
			get { return Level; }
		}

		public ushort TemplateId
		{
			get { return Level; }
			set { Level = value; }
		}

		public ushort templateId
		{
			get { return Level; }
		}

		public ushort id
		{
			get { return Level; }
		}

		public ushort m_dataIndex
		{
			get { return Level; }
		}

		public ushort type
		{
			get { return Level; }
		}

		public int itemTypeID
		{
			get { return Level; }
		}

		public bool Bound
		{
			get { return IsLocked; }
		}

		public StatPair[] prefixes
		{
			get { return Bonuses; }
		}

		// 每个词缀：第一个数是等级，第二个数是词缀表 ID
		public Affix[] Affixes
		{
			get
			{
				if (Bonuses == null)
				{
					return null;
				}
				Affix[] affixes = new Affix[Bonuses.Length];
				for (int i = 0; i < Bonuses.Length; i++)
				{
					affixes[i] = new Affix();
					affixes[i].Id = Bonuses[i].Second;
					affixes[i].Level = (byte)Bonuses[i].First;
				}
				return affixes;
			}
		}

		public ushort SkillId
		{
			get { return Durability; }
		}

		public ushort Count
		{
			get { return MaxTempCount; }
		}

		public ushort aag
		{
			get { return MaxTempCount; }
			set { MaxTempCount = value; }
		}

		public ushort m_amount
		{
			get { return MaxTempCount; }
			set { MaxTempCount = value; }
		}

		public uint Amount
		{
			get { return MaxTempCount; }
			set { MaxTempCount = (ushort)value; }
		}

		public byte ForgeLevel
		{
			get { return Tier; }
		}

		public byte tier
		{
			get { return Tier; }
		}

		public int aah
		{
			get { return Tier; }
		}

		public int value
		{
			get { return Tier; }
		}

		public ushort QualityUp1
		{
			get { return Strength; }
		}

		public ushort QualityUp2
		{
			get { return Agility; }
		}

		public ushort QualityUp3
		{
			get { return Intellect; }
		}

		// 卡牌第 1～3 个孔镶嵌的宝石：没有镶嵌时为 0，否则为卡牌表里这个孔的类型
		public byte m_gemType1
		{
			get { return InlaidGemType(Strength, 1); }
		}

		public byte m_gemType2
		{
			get { return InlaidGemType(Agility, 2); }
		}

		public byte m_gemType3
		{
			get { return InlaidGemType(Intellect, 3); }
		}

		private byte InlaidGemType(ushort gemId, int hole)
		{
			if (gemId == 0)
			{
				return 0;
			}
			ItemTemplate template = Singleton<TableLoader>.Instance.GetRow<ItemTemplate>(Level);
			if (template == null)
			{
				return 0;
			}
			return hole == 1 ? template.TransformStage1 : hole == 2 ? template.TransformStage2 : template.TransformStage3;
		}

		public ItemInstance clone()
		{
			return Clone();
		}

		public ItemInstance A()
		{
			return Clone();
		}

		public ItemInstance getIndex()
		{
			return Clone();
		}

		public int B()
		{
			return TempCount();
		}

		public int getAmount()
		{
			return TempCount();
		}

		public int GetCount()
		{
			return TempCount();
		}

		public int getCount()
		{
			return TempCount();
		}

		public int GetStackCount()
		{
			return TempCount();
		}

		public void A(int count)
		{
			SetTempCount(count);
		}

		public void setAmount(int count)
		{
			SetTempCount(count);
		}

		public void ApplyAmount(int count)
		{
			SetTempCount(count);
		}

		// 把界面上暂扣的数量恢复成给定值
		public void RefreshDurability(int count)
		{
			SetTempCount(count);
		}

		// owner：本地角色的 amf；物品按同一角色的装备（穿戴者）计分
		public uint F(object owner)
		{
			return this.CalcFightForce(MonoSingleton<SceneMng>.Instance.m_localPlayer.m_roleInfo.Equipment);
		}

		/// <summary>
		/// 各场合的名字就是协议里不带的字段位（见 Sequence）。
		/// </summary>
		public static Sequence FieldMask(Sequence context)
		{
			return context;
		}

		public static ItemInstance Decode(SpaceDecoder decoder, Sequence context)
		{
			return ReadFrom(decoder, FieldMask(context));
		}

		public static int Parse(string data, int start, Sequence context, int offset, out ItemInstance result)
		{
			return TryDecode(data, start, FieldMask(context), offset, out result);
		}

		public static int A(string data, int start, Sequence context, int offset, out ItemInstance result)
		{
			return TryDecode(data, start, FieldMask(context), offset, out result);
		}

		public static string A(ItemInstance item, Sequence context, int offset)
		{
			return Encode(item, FieldMask(context), offset);
		}
	}

	public class ItemNotice
	{
		public Tier Value;
		public ItemInstance Stats;

		public Tier Type
		{
			get { return Value; }
			set { Value = value; }
		}

		public Tier Result
		{
			get { return Value; }
		}

		public ItemInstance item
		{
			get { return Stats; }
			set { Stats = value; }
		}

		public ItemInstance aal
		{
			get { return Stats; }
		}

		public ItemInstance RewardItem
		{
			get { return Stats; }
		}
	}
}
namespace Game
{
	public class ItemEffectEntry
	{
		public enum EffectKind : byte
		{
			FixAdd,
			FixReduce,
			PercentAdd,
			PercentReduce,
			MaxPercentAdd,
			MaxPercentReduce
		}
		public ushort EffectCode;
		public byte Flags;
		public uint Amount;
		public ushort Extra;
		/// <summary>
		/// The hundreds digit of EffectCode picks the kind, so 312 gives 3, PercentReduce. Digits 6
		/// to 9 match no kind, and GetDescription then returns an empty string.
		/// </summary>
		public EffectKind Kind()
		{
			return (EffectKind)(byte)(EffectCode / 100 % 10);
		}
		/// <summary>
		/// The last two digits give the effect id, so 312 gives 12.
		/// </summary>
		public Frame EffectId()
		{
			return (Frame)(ushort)(EffectCode % 100);
		}
		/// <summary>
		/// Looks up the BuffData row for the effect id and formats Amount into the template chosen
		/// by kind; the Max kinds share the plain percent templates. A missing row gives an empty
		/// string.
		/// </summary>
		public string GetDescription()
		{
			BuffData buff = Singleton<TableLoader>.Instance.GetRow<BuffData>((ushort)EffectId());
			if (buff != null)
			{
				switch (Kind())
				{
				case EffectKind.FixAdd:
					return string.Format(buff.Hint, Amount);
				case EffectKind.FixReduce:
					return string.Format(buff.Note, Amount);
				case EffectKind.PercentAdd:
				case EffectKind.MaxPercentAdd:
					return string.Format(buff.Footer, Amount);
				case EffectKind.PercentReduce:
				case EffectKind.MaxPercentReduce:
					return string.Format(buff.Extra, Amount);
				}
			}
			return string.Empty;
		}
		/// <summary>
		/// Decided by kind alone: true for the three adding kinds, whether flat or percent.
		/// </summary>
		public bool IsAdditive()
		{
			return Kind() == EffectKind.FixAdd || Kind() == EffectKind.PercentAdd || Kind() == EffectKind.MaxPercentAdd;
		}
		/// <summary>
		/// True only for the two flat kinds, false for the percent and max-percent kinds.
		/// </summary>
		public bool IsFixed()
		{
			return Kind() == EffectKind.FixAdd || Kind() == EffectKind.FixReduce;
		}

		public uint Value
		{
			get { return Amount; }
		}

		public ushort value
		{
			get { return (ushort)Amount; }
		}

		// 第四个数：奖励或转换出的物品ID
		public ushort ItemId
		{
			get { return Extra; }
		}

		public ushort aao
		{
			get { return Extra; }
		}

		// 第二个数：随机组，同组只取一个
		public int RandomGroup
		{
			get { return Flags; }
		}

		public Frame a()
		{
			return EffectId();
		}

		public Frame GetEffectType()
		{
			return EffectId();
		}

		public Frame GetState()
		{
			return EffectId();
		}

		public string GetContent()
		{
			return GetDescription();
		}

		public bool IsBonus()
		{
			return IsAdditive();
		}

		// 强化只加成固定值加成
		public bool IsForgeable()
		{
			return Kind() == EffectKind.FixAdd;
		}

		public uint m_value
		{
			get { return Amount; }
		}
	}
}
