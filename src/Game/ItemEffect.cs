/*
 * Affix row: for each item star one attribute set whose amounts are given for affix level 1.
 * SetLevel scales a star's amounts to the affix level, GetAttributes hands the set out.
 */
using System.Collections.Generic;
using App.PetPlacement;

namespace Game
{
	public class ItemEffect
	{
		public ushort Id;
		public List<AttributeParser> StarAttributes = new List<AttributeParser>();
		private Dictionary<ItemEffectEntry, uint> m_baseAmounts = new Dictionary<ItemEffectEntry, uint>();

		public AttributeParser GetAttributes(byte star)
		{
			while (StarAttributes.Count <= star)
			{
				StarAttributes.Add(new AttributeParser());
			}
			return StarAttributes[star];
		}

		public void SetLevel(byte star, uint level)
		{
			foreach (ItemEffectEntry entry in GetAttributes(star).ActiveBuffs)
			{
				uint baseAmount;
				if (!m_baseAmounts.TryGetValue(entry, out baseAmount))
				{
					baseAmount = entry.Amount;
					m_baseAmounts.Add(entry, baseAmount);
				}
				entry.Amount = baseAmount * level;
			}
		}
	}
}
