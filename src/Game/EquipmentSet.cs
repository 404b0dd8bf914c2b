/*
 * A role's worn equipment and what it adds up to. The items, level, stage ("Star"), vocation and
 * current hp/mp are the role's own (RoleData.m_eqPos and its partner, m_onlineData), read here under
 * the names the bag's checks use; max hp/mp are the partner's computed pools. Refresh recomputes
 * each stat summed over the equipment with its percent bonus applied after a slot changes.
 */
using App.Codecs;
using App.PetPlacement;

namespace Game
{
	public class EquipmentSet
	{
		readonly RoleData m_owner;

		public EquipmentSet(RoleData owner)
		{
			m_owner = owner;
		}

		public ItemInstance[] Equips { get { return m_owner.m_eqPos; } }
		public byte Level { get { return m_owner.m_onlineData.Level; } }
		public byte Star { get { return (byte)m_owner.m_onlineData.Nature; } }
		public Flags Vocation { get { return m_owner.m_onlineData.Species; } }
		public uint Hp { get { return m_owner.m_onlineData.CurrentHp; } }
		public uint Mp { get { return m_owner.m_onlineData.CurrentMana; } }
		// 穿戴者（ItemInstance.CalcTotalScore 为之评分的 Creature）：角色的伙伴
		public Creature Wearer { get { return m_owner.m_onlineData; } }

		private uint m_attack;
		private uint m_magicAttack;
		private uint m_defense;
		private uint m_magicDefense;
		private uint m_health;

		public void Refresh()
		{
			m_attack = SumStat(Frame.Attack);
			m_magicAttack = SumStat(Frame.MagicAttack);
			m_defense = SumStat(Frame.Defense);
			m_magicDefense = SumStat(Frame.MagicDefense);
			m_health = SumStat(Frame.Health);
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

		public uint GetMaxHp() { return m_owner.m_onlineData.MaxHp(); }
		public uint GetMaxMp() { return m_owner.m_onlineData.MaxMana(); }
		public uint GetAttack() { return m_attack; }
		public uint GetMagicAttack() { return m_magicAttack; }
		public uint GetDefense() { return m_defense; }
		public uint GetMagicDefense() { return m_magicDefense; }
		public uint GetHealth() { return m_health; }
	}
}
