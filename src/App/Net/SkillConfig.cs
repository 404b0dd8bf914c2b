/*
 * Skill row that inherits the active and passive effect lists, so CanApply can check its costs and
 * SumBonus can total its bonuses, alongside display, star and job fields.
 */
using App.Codecs;
using App.PetPlacement;
using Game;

namespace App.Net
{
	public class SkillConfig : AttributeParser
	{
		public ushort Id;
		public string Name;
		public string Title;
		public string Subtitle;
		public string Level;
		public Endpoint Cost;
		public string Summary;
		public string Detail;
		public byte Rank;
		public string Icon;
		public string Flavor;
		public float Scale;
		public ushort Sort;
		public Hatch Source;
		public byte Tier;
		public Sort Grade;
		public bool IsUnlocked;
		public Band Gender;
		public byte MinStars;
		public byte MaxStars;
		public ushort Group;
		public string Effect;
		public Flags Job;
		public string Tooltip;
		public string Extra;

		public string NextLevel;
		public byte MaxLevel;
		public ushort RequiredLevel;
		public byte TargetType;
		public string Animation;
		public string Sound;
		public float Range;
		public ushort Cooldown;
		public Hatch CastType;
		public byte Element;
		public Sort SortType;
		public Group Flag;
		public Band AreaType;
		public byte MaxTargets;
		public byte HitCount;
		public Flags Vocation;
		public string Description;
		public string UpgradeDescription;

		// 表格中没有的列：升级所需物品、击中特效与音效（美术名，空白）、震屏次数、击中副动作的时间（FightObj 取 0.5 秒）
		public ushort needItemId;
		public string hitEffect = string.Empty;
		public string hitSEPath = string.Empty;
		public byte shakeTimes;
		public float animationTime;

		// 第 20 列：技能系（同一技能各阶共用的编号，0 = 不是角色技能）
		public ushort BuffId
		{
			get { return Group; }
			set { Group = value; }
		}

		public int series
		{
			get { return Group; }
		}

		// 下一阶技能：同系、等级为 NextLevel 的那一行
		public ushort nextSkillId
		{
			get
			{
				foreach (SkillConfig skill in Singleton<TableLoader>.Instance.GetTable<SkillConfig>().Values)
				{
					if (series != 0 && skill.series == series && skill.Level == NextLevel)
					{
						return skill.Id;
					}
				}
				return 0;
			}
		}

		public ushort nextLvSkillId
		{
			get { return nextSkillId; }
		}

		public ushort enchanceTargetType
		{
			get { return nextSkillId; }
		}

		public ushort requireItemType
		{
			get { return needItemId; }
		}

		public int enchanceSlot
		{
			get { return stage; }
		}

		public ushort id
		{
			get { return Id; }
		}

		public ushort skillId
		{
			get { return Id; }
		}

		public string name
		{
			get { return Name; }
		}

		public string skillName
		{
			get { return Name; }
		}

		public string displayName
		{
			get { return Name; }
		}

		public string lockedName
		{
			get { return Name; }
		}

		public string description
		{
			get { return Description; }
		}

		// 等级文字
		public string grade
		{
			get { return Level; }
		}

		public byte stage
		{
			get { return (byte)GameTime.ToInt(Level); }
		}

		public byte requiredLevel
		{
			get { return (byte)RequiredLevel; }
		}

		public Flags vocation
		{
			get { return Vocation; }
		}

		// 主动技能的释放方式不为0
		public int activeType
		{
			get { return (int)CastType; }
		}

		// 冷却时间
		public uint cost
		{
			get { return Cooldown; }
		}

		public Endpoint requirement
		{
			get { return Cost; }
		}

		public Endpoint needMoney
		{
			get { return Cost; }
		}

		public Band targetType
		{
			get { return AreaType; }
		}

		public Sort m_targetType
		{
			get { return SortType; }
		}

		public byte m_selectFighterNumberMin
		{
			get { return MaxTargets; }
		}

		public ushort animationID
		{
			get { return (ushort)GameTime.ToInt(Animation); }
		}

		public string skillEffect
		{
			get { return Effect; }
		}

		public string SEPath
		{
			get { return Sound; }
		}

		public bool isAvailable(uint hp, uint maxHp, uint mp, uint maxMp, uint anger, uint energy, uint stamina)
		{
			return CanApply(hp, maxHp, mp, maxMp, anger, energy, stamina);
		}

		public void GetPassiveStats(Frame attribute, out int flat, out int percent)
		{
			SumBonus(attribute, out flat, out percent);
		}
	}
}
