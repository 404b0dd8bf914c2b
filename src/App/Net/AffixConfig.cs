/*
 * Affix (prefix) table row: one attribute set per grade, and the kind of each grade's first
 * attribute.
 */
using System;
using System.Collections.Generic;
using App.PetPlacement;
using Game;

namespace App.Net
{
	public class AffixConfig
	{
		// 品质 0～10
		public const int GradeCount = 11;

		private AttributeParser[] m_entries = new AttributeParser[GradeCount];
		public ItemEffectEntry.EffectKind[] Kinds = new ItemEffectEntry.EffectKind[GradeCount];

		/// <summary>
		/// Creates the grade's parser on first request and keeps it, so each grade 0 to 10 returns
		/// the same non-null parser every time; a grade outside that range indexes past the array.
		/// </summary>
		public AttributeParser Entry(Weight grade)
		{
			if (m_entries[(int)grade] == null)
			{
				m_entries[(int)grade] = new AttributeParser();
			}
			return m_entries[(int)grade];
		}

		public void Entry(Weight grade, Func<ItemEffectEntry.EffectKind> kind)
		{
			Kinds[(int)grade] = kind();
		}

		// 物品上的词缀（ItemInstance.Affixes 的 Id 即本表的行）：按物品的星级取一档属性，数值是词缀 1 级的量，按词缀等级放大
		private Dictionary<ItemEffectEntry, uint> m_baseAmounts = new Dictionary<ItemEffectEntry, uint>();

		public AttributeParser GetAttributes(byte star)
		{
			return Entry((Weight)star);
		}

		public void SetLevel(byte star, uint level)
		{
			foreach (ItemEffectEntry entry in GetAttributes(star).ActiveBuffs)
			{
				uint baseAmount;
				// The first SetLevel for an entry records its current Amount as the level-1 base,
				// so later calls scale from that base and do not compound: base 5 at level 3 gives
				// 15, and a later level 2 gives 10, not 30.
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
