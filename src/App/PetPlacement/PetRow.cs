/*
 * Partner (pet) table row, keyed by species×1000 + stage (Creature.FormId). Besides name, icon,
 * model and skills it holds five stat pairs in the order the talent code uses them (attack,
 * defense, speed, special, special defense): the pair's type byte is the base talent and its
 * value the growth per level. loadPetTable reads no column for Talent, BaseHp, BaseMana, BaseSpirit,
 * anf, ang, anh, reinforced and intensify (it skips columns 18-22, 24 and 25): they stay 0.
 */
using Game;

namespace App.PetPlacement
{
	public class PetRow
	{
		public string Name;
		public string Icon;
		public ushort ModelId;
		public byte Level;
		public Flags Element;
		public byte Rarity;
		public byte GrowthType;
		public byte Stat1Type;
		public float Stat1Value;
		public byte Stat2Type;
		public float Stat2Value;
		public byte Stat3Type;
		public float Stat3Value;
		public byte Stat4Type;
		public float Stat4Value;
		public byte Stat5Type;
		public float Stat5Value;
		public ushort SkillId;
		public ushort PassiveSkillId;
		public ushort EggItemId;

		public ushort Talent;
		public uint BaseHp;
		public uint BaseMana;
		public uint BaseSpirit;
		public uint anf;
		public uint ang;
		public uint anh;

		// 升阶时显示的属性变化：五项是本阶与下一阶行里的基础天资（RoleData 的 alloc_strength…alloc_agility 即这五项天资）
		public int strength
		{
			get { return Stat1Type; }
		}

		public int physical
		{
			get { return Stat2Type; }
		}

		public int wisdom
		{
			get { return Stat3Type; }
		}

		public int spirit
		{
			get { return Stat4Type; }
		}

		public int agility
		{
			get { return Stat5Type; }
		}

		public int reinforced;
		public int intensify;

		public byte BaseAttackTalent
		{
			get { return Stat1Type; }
		}

		public float AttackGrowth
		{
			get { return Stat1Value; }
		}

		public byte BaseDefenseTalent
		{
			get { return Stat2Type; }
		}

		public float DefenseGrowth
		{
			get { return Stat2Value; }
		}

		public byte BaseSpeedTalent
		{
			get { return Stat3Type; }
		}

		public float SpeedGrowth
		{
			get { return Stat3Value; }
		}

		public byte BaseSpecialTalent
		{
			get { return Stat4Type; }
		}

		public float SpecialGrowth
		{
			get { return Stat4Value; }
		}

		public byte BaseSpecialDefenseTalent
		{
			get { return Stat5Type; }
		}

		public float SpecialDefenseGrowth
		{
			get { return Stat5Value; }
		}
	}
}
