/*
 * Affix (prefix) table row: one attribute set per grade, and the kind of each grade's first
 * attribute.
 */
using System;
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
	}
}
