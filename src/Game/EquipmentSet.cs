/*
 * A role's worn equipment (one slot per Group slot value 0-6) and what it adds up to: level,
 * star and vocation of the wearer, current hp/mp, and each stat summed over the equipment with
 * its percent bonus applied. Refresh recomputes the sums after a slot changes. It is the wearer
 * (Creature) that ItemInstance.CalcTotalScore scores an item for; its level is the creature's.
 */
using App.Codecs;
using App.PetPlacement;

namespace Game
{
	public class EquipmentSet : Creature
	{
		public const int SlotCount = 7;

		public ItemInstance[] Equips = new ItemInstance[SlotCount];
		public byte Star;
		public Flags Vocation;
		public uint Hp;
		public uint Mp;

		private uint m_maxHp;
		private uint m_maxMp;
		private uint m_attack;
		private uint m_magicAttack;
		private uint m_defense;
		private uint m_magicDefense;
		private uint m_health;

		public void Refresh()
		{
			m_maxHp = SumStat(Frame.MaxHp);
			m_maxMp = SumStat(Frame.MaxMana);
			m_attack = SumStat(Frame.Attack);
			m_magicAttack = SumStat(Frame.MagicAttack);
			m_defense = SumStat(Frame.Defense);
			m_magicDefense = SumStat(Frame.MagicDefense);
			m_health = SumStat(Frame.Health);
			if (Hp > m_maxHp)
			{
				Hp = m_maxHp;
			}
			if (Mp > m_maxMp)
			{
				Mp = m_maxMp;
			}
		}

		// 所有装备的某项属性：固定值之和再加上百分比
		private uint SumStat(Frame stat)
		{
			int total;
			int percent;
			Singleton<BagManager>.Instance.SumStats(Equips, stat, out total, out percent);
			int value = total + total * percent / 100;
			return value > 0 ? (uint)value : 0u;
		}

		public uint GetMaxHp() { return m_maxHp; }
		public uint GetMaxMp() { return m_maxMp; }
		public uint GetAttack() { return m_attack; }
		public uint GetMagicAttack() { return m_magicAttack; }
		public uint GetDefense() { return m_defense; }
		public uint GetMagicDefense() { return m_magicDefense; }
		public uint GetHealth() { return m_health; }
	}
}
