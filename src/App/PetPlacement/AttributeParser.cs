/*
 * Holds two lists of effect entries and answers questions about them. ParseBuffs fills a list from
 * a table string. SumBonus and GetBuffsOf read the active list, while SumReduction and CanApply
 * read the passive list. Rows for items, skills, gems and others inherit both lists.
 */
using System.Collections.Generic;
using App.Codecs;
using App.Net;
using Game;
using UnityEngine;

namespace App.PetPlacement
{
	public class AttributeParser
	{
		public List<ItemEffectEntry> ActiveBuffs = new List<ItemEffectEntry>();
		public List<ItemEffectEntry> PassiveBuffs = new List<ItemEffectEntry>();

		/// <summary>
		/// Appends one entry per ';' group, and each group needs four ':' numbers: "5:1:20:0" gives
		/// code 5, flags 1, amount 20 and extra 0. The list must already exist and is not cleared
		/// first. Null or empty text adds nothing.
		/// </summary>
		public static void ParseBuffs(string text, ref List<ItemEffectEntry> buffs)
		{
			if (string.IsNullOrEmpty(text))
			{
				return;
			}
			string[] entries = text.Split(';');
			for (int i = 0, count = entries.Length; i < count; i++)
			{
				string[] parts = entries[i].Split(':');
				ItemEffectEntry entry = new ItemEffectEntry();
				entry.EffectCode = (ushort)GameTime.ParseInt(parts[0].Trim());
				entry.Flags = (byte)GameTime.ParseInt(parts[1].Trim());
				entry.Amount = (uint)GameTime.ParseInt(parts[2].Trim());
				entry.Extra = (ushort)GameTime.ParseInt(parts[3].Trim());
				buffs.Add(entry);
			}
		}

		/// <summary>
		/// Only entries for the given attribute count. FixAdd 30, FixReduce 10 and PercentAdd 5
		/// give flat 20 and percent 5. Other kinds are ignored.
		/// </summary>
		public void SumBonus(Frame attribute, out int flat, out int percent)
		{
			flat = 0;
			percent = 0;
			foreach (ItemEffectEntry buff in ActiveBuffs)
			{
				if (buff.EffectId() != attribute)
				{
					continue;
				}
				switch (buff.Kind())
				{
					case ItemEffectEntry.EffectKind.FixAdd:
						flat += (int)buff.Amount;
						break;
					case ItemEffectEntry.EffectKind.FixReduce:
						flat -= (int)buff.Amount;
						break;
					case ItemEffectEntry.EffectKind.PercentAdd:
						percent += (int)buff.Amount;
						break;
					case ItemEffectEntry.EffectKind.PercentReduce:
						percent -= (int)buff.Amount;
						break;
				}
			}
		}

		/// <summary>
		/// Only FixReduce and MaxPercentReduce entries count, and both are subtracted, so each
		/// total is zero or negative.
		/// </summary>
		public void SumReduction(Frame attribute, out int flat, out int percent)
		{
			flat = 0;
			percent = 0;
			foreach (ItemEffectEntry buff in PassiveBuffs)
			{
				if (buff.EffectId() != attribute)
				{
					continue;
				}
				switch (buff.Kind())
				{
					case ItemEffectEntry.EffectKind.FixReduce:
						flat -= (int)buff.Amount;
						break;
					case ItemEffectEntry.EffectKind.MaxPercentReduce:
						percent -= (int)buff.Amount;
						break;
				}
			}
		}

		public List<ItemEffectEntry> GetBuffsOf(Frame attribute)
		{
			List<ItemEffectEntry> result = new List<ItemEffectEntry>();
			foreach (ItemEffectEntry buff in ActiveBuffs)
			{
				if (buff.EffectId() == attribute)
				{
					result.Add(buff);
				}
			}
			return result;
		}

		/// <summary>
		/// Returns false at the first passive entry that the current pools cannot pay. HP uses
		/// &gt;=, so a cost must leave at least 1 HP: a cost of 50 with 50 HP fails. MP uses &gt;,
		/// so MP may reach zero. Percent costs round up, so 10% of 495 max HP is 49.5, which
		/// becomes 50. Anger, energy and stamina compare Amount whatever the kind.
		/// </summary>
		public bool CanApply(uint hp, uint maxHp, uint mp, uint maxMp, uint anger, uint energy, uint stamina)
		{
			foreach (ItemEffectEntry buff in PassiveBuffs)
			{
				switch (buff.EffectId())
				{
					case Frame.Hp:
						switch (buff.Kind())
						{
							case ItemEffectEntry.EffectKind.FixReduce:
								if (buff.Amount >= hp)
								{
									return false;
								}
								break;
							case ItemEffectEntry.EffectKind.MaxPercentReduce:
								if (Mathf.CeilToInt(buff.Amount * 0.01f * maxHp) >= hp)
								{
									return false;
								}
								break;
						}
						break;
					case Frame.Mp:
						switch (buff.Kind())
						{
							case ItemEffectEntry.EffectKind.FixReduce:
								if (buff.Amount > mp)
								{
									return false;
								}
								break;
							case ItemEffectEntry.EffectKind.MaxPercentReduce:
								if (Mathf.CeilToInt(buff.Amount * 0.01f * maxMp) > mp)
								{
									return false;
								}
								break;
						}
						break;
					case Frame.Anger:
						if (buff.Amount > anger)
						{
							return false;
						}
						break;
					case Frame.Energy:
						if (buff.Amount > energy)
						{
							return false;
						}
						break;
					case Frame.Stamina:
						if (buff.Amount > stamina)
						{
							return false;
						}
						break;
				}
			}
			return true;
		}

		// 表格读入时按引用填写的两个列表
		public ref List<ItemEffectEntry> Attributes
		{
			get { return ref ActiveBuffs; }
		}

		public ref List<ItemEffectEntry> SubAttributes
		{
			get { return ref PassiveBuffs; }
		}

		public List<ItemEffectEntry> Effects
		{
			get { return ActiveBuffs; }
		}

		public static void Parse(string text, ref List<ItemEffectEntry> buffs)
		{
			ParseBuffs(text, ref buffs);
		}

		public void GetStat(Frame attribute, out int flat, out int percent)
		{
			SumBonus(attribute, out flat, out percent);
		}
	}
}
