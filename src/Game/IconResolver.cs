/*
 * Loads three comma-separated tables and answers lookups against them: a 5-by-10 byte matrix that
 * turns five attributes into ten combat values, a per-level upgrade experience list and a
 * per-stage record list. The Load methods must run before the lookups, because every getter reads
 * these shared fields and falls back to 0, an empty string or 0xFFFFFFFF when a table is empty or
 * an index is out of range. Levels and stages are 1-based, so entry n sits at list index n-1. It
 * also maps stat categories and stages to display strings and splits a stat total across five
 * attributes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Game;
using App.Net;
using App.Display;
using App.Codecs;
using StringResources;

namespace Game
{
	public class IconResolver : Singleton<IconResolver>
	{
		/// <summary>
		/// Indexed as [attribute row 0-4, value type column 0-9]; the row order matches the five
		/// parameters of ComputeWeightedAttribute.
		/// </summary>
		private byte[,] AttributeTransTable = new byte[5, 10];								// 옵션 및 속성 종별 최종 수치 테이블
		/// <summary>
		/// Entry n-1 holds the experience for upgrade level n, so the list length is the highest
		/// level.
		/// </summary>
		private List<uint> UpgradeExpList = new List<uint>();
		/// <summary>
		/// Entry n-1 holds stage n; the list length is the highest stage.
		/// </summary>
		private List<RewardRecord> StageTableInfoList = new List<RewardRecord>();			// 속성전 스테이지 테이블 정보 리스트

		public byte MaxUpgradeLevel()
		{
			return (byte)UpgradeExpList.Count;
		}

		public Weight MaxStage()
		{
			return (Weight)(byte)StageTableInfoList.Count;
		}

		/// <summary>
		/// Expects a header line and then ten data rows, one per value type in Mask order. Column 0
		/// of each row is ignored and columns 1-5 fill attribute rows 0-4. There is no catch here,
		/// so a missing row or column throws. A null reader returns at once and leaves the previous
		/// table in place.
		/// </summary>
		public void LoadAttributeTable(StringReader rStringReader)
		{
			if (rStringReader == null)
				return;
			// Discards the header row.
			rStringReader.ReadLine();
			for (Mask eType = Mask.Attack; (byte)eType < 10; ++eType)
			{
				string[] data = rStringReader.ReadLine().Split(',');
				for (Region eOp = Region.e_Min; (byte)eOp < 5; ++eOp)
				{
					AttributeTransTable[(int)eOp, (int)eType] = (byte)GameTime.F(data[(int)eOp + 1].Trim());
				}
			}
			rStringReader.Close();
		}

		/// <summary>
		/// Skips blank lines and lines starting with '#', and takes column 1 of every other line as
		/// the next level's experience. A line that fails to parse is logged and dropped, so each
		/// later row moves down one level.
		/// </summary>
		public void LoadUpgradeExp(StringReader rStringReader)
		{
			UpgradeExpList.Clear();
			if (rStringReader == null)
				return;
			string sLine;
			// Counts every line, including skipped ones, so the warning gives the line's position
			// in the source text.
			int nLineCount = 0;
			while ((sLine = rStringReader.ReadLine()) != null)
			{
				nLineCount++;
				if (sLine.Length > 0 && sLine[0] != '#')
				{
					try
					{
						string[] data = sLine.Split(',');
						UpgradeExpList.Add((uint)GameTime.F(data[1].Trim()));
					}
					catch (Exception e)
					{
						Log.LogWarning(Rate.c, string.Format(StringTable.hm(), nLineCount, sLine, e));
					}
				}
			}
			rStringReader.Close();
		}

		/// <summary>
		/// Each kept row gives the experience amount in column 1, the title in column 2, the count
		/// in column 3 and the rank in column 4; column 0 is ignored. Blank, '#'-prefixed and
		/// unparsable lines are handled as in LoadUpgradeExp.
		/// </summary>
		public void LoadStageTable(StringReader rStringReader)
		{
			StageTableInfoList.Clear();
			if (rStringReader == null)
				return;
			string sLine;
			int nLineCount = 0;
			while ((sLine = rStringReader.ReadLine()) != null)
			{
				nLineCount++;
				if (sLine.Length > 0 && sLine[0] != '#')
				{
					try
					{
						string[] data = sLine.Split(',');
						RewardRecord StageInfo = new RewardRecord();
						StageInfo.Amount = (uint)GameTime.F(data[1].Trim());
						StageInfo.Title = data[2].Trim();
						StageInfo.Count = (ushort)GameTime.F(data[3].Trim());
						StageInfo.Rank = (byte)GameTime.F(data[4].Trim());
						StageTableInfoList.Add(StageInfo);
					}
					catch (Exception e)
					{
						Log.LogWarning(Rate.c, string.Format(StringTable.hN(), nLineCount, sLine, e));
					}
				}
			}
			rStringReader.Close();
		}

		public string GetStatLabel(Flags eOpCategory, bool bJapanese)
		{
			switch (eOpCategory)
			{
				case Flags.COMMON: return bJapanese ? StringTable.hn() : StringTable.hO();
				case Flags.COMBAT: return bJapanese ? StringTable.ho() : StringTable.hP();
				case Flags.SKILL_OR_DESIGN: return bJapanese ? StringTable.hp() : StringTable.hQ();
				case Flags.CONCEPT_OR_AFFINITY: return bJapanese ? StringTable.hq() : StringTable.hR();
				case Flags.SEASONING_OR_EFFECT: return bJapanese ? StringTable.hr() : StringTable.hS();
			}
			return String.Empty;
		}

		public string GetSlotLabel(Pad eForceType)
		{
			return (eForceType == Pad.ALLI_GH) ? StringTable.gM() : StringTable.hs();
		}

		public string GetStatIconLabel(Flags eOpCategory, bool bJapanese)
		{
			switch (eOpCategory)
			{
				case Flags.COMMON: return bJapanese ? StringTable.hT() : StringTable.hT();
				case Flags.COMBAT: return bJapanese ? StringTable.ht() : StringTable.ht();
				case Flags.SKILL_OR_DESIGN: return bJapanese ? StringTable.hU() : StringTable.hU();
				case Flags.CONCEPT_OR_AFFINITY: return bJapanese ? StringTable.hu() : StringTable.hu();
				case Flags.SEASONING_OR_EFFECT: return bJapanese ? StringTable.hV() : StringTable.hV();
			}
			return String.Empty;
		}

		public string GetStatDescription(Flags eOpCategory, bool bJapanese)
		{
			switch (eOpCategory)
			{
				case Flags.COMMON: return bJapanese ? StringTable.hv() : StringTable.hv();
				case Flags.COMBAT: return bJapanese ? StringTable.hW() : StringTable.hW();
				case Flags.SKILL_OR_DESIGN: return bJapanese ? StringTable.hw() : StringTable.hw();
				case Flags.CONCEPT_OR_AFFINITY: return bJapanese ? StringTable.hX() : StringTable.hX();
				case Flags.SEASONING_OR_EFFECT: return bJapanese ? StringTable.hx() : StringTable.hx();
			}
			return StringTable.hY();
		}

		public string GetStatTooltip(Flags eOpCategory)
		{
			switch (eOpCategory)
			{
				case Flags.COMMON: return StringTable.hy();
				case Flags.COMBAT: return StringTable.hZ();
				case Flags.SKILL_OR_DESIGN: return StringTable.hz();
				case Flags.CONCEPT_OR_AFFINITY: return StringTable.IA();
				case Flags.SEASONING_OR_EFFECT: return StringTable.Ia();
			}
			return String.Empty;
		}

		public string GetStageHeader(Weight eStage)
		{
			return StringTable.IB();
		}

		/// <summary>
		/// Only STAGE_1 to STAGE_10 have their own title; any other value gets the shared fallback
		/// string.
		/// </summary>
		public string GetStageTitle(Weight eStage)
		{
			switch (eStage)
			{
				case Weight.STAGE_1 : return StringTable.Ib();
				case Weight.STAGE_2 : return StringTable.IC();
				case Weight.STAGE_3 : return StringTable.Ic();
				case Weight.STAGE_4 : return StringTable.ID();
				case Weight.STAGE_5 : return StringTable.Id();
				case Weight.STAGE_6 : return StringTable.IE();
				case Weight.STAGE_7 : return StringTable.Ie();
				case Weight.STAGE_8 : return StringTable.IF();
				case Weight.STAGE_9 : return StringTable.If();
				case Weight.STAGE_10 : return StringTable.IG();
				default: return StringTable.Gd();
			}
		}

		/// <summary>
		/// Scales one attribute value by its table factor: a factor of 3 with nOpValue 40 gives
		/// 120. Indexes outside 0-4 or 0-9 return 0 instead of throwing.
		/// </summary>
		public uint ComputeAttributeBonus(Region eOp, uint nOpValue, Mask eType)
		{
			if (eOp >= 0 && (byte)eOp < 5 && eType >= 0 && (byte)eType < 10)
			{
				return AttributeTransTable[(int)eOp, (int)eType] * nOpValue;
			}
			return 0;
		}

		/// <summary>
		/// Multiplies each of the five inputs by its row's factor in column eFT and sums the
		/// results. With factors 2, 1, 0, 0, 3 and ATK 10, DEF 5, BAND 4, the result is 20 + 5 + 12
		/// = 37.
		/// </summary>
		public uint ComputeWeightedAttribute(uint nATK, uint nDEF, uint nSPD, uint nHP, uint nBAND, Mask eFT)
		{
			if (eFT >= 0 && (byte)eFT < 10)
			{
				return AttributeTransTable[0, (int)eFT] * nATK + AttributeTransTable[1, (int)eFT] * nDEF +
					AttributeTransTable[2, (int)eFT] * nSPD + AttributeTransTable[3, (int)eFT] * nHP + AttributeTransTable[4, (int)eFT] * nBAND;
			}
			return 0;
		}

		/// <summary>
		/// Level 1 maps to the first loaded row. Level 0, a level past the table, or any call
		/// before loading returns 0xFFFFFFFF.
		/// </summary>
		public uint GetUpgradeExp(byte nLevel)
		{
			if (nLevel >= 1 && nLevel <= MaxUpgradeLevel())
			{
				return UpgradeExpList[nLevel - 1];
			}
			return 0xFFFFFFFF;
		}

		/// <summary>
		/// Uses the same 1-based lookup on the stage list. The other stage getters return 0 or an
		/// empty string for out-of-range stages.
		/// </summary>
		public uint GetStageExp(Weight eStage)
		{
			if ((byte)eStage >= 1 && eStage <= MaxStage())
			{
				return StageTableInfoList[(byte)eStage - 1].Amount;
			}
			return 0xFFFFFFFF;
		}

		public ushort GetStageCapacity(Weight eStage)
		{
			if ((byte)eStage >= 1 && eStage <= MaxStage())
			{
				return StageTableInfoList[(byte)eStage - 1].Count;
			}
			return 0;
		}

		public byte GetStageRank(Weight eStage)
		{
			if ((byte)eStage >= 1 && eStage <= MaxStage())
			{
				return StageTableInfoList[(byte)eStage - 1].Rank;
			}
			return 0;
		}

		public string GetStageName(Weight eStage)
		{
			if ((byte)eStage >= 1 && eStage <= MaxStage())
			{
				return StageTableInfoList[(byte)eStage - 1].Title;
			}
			return String.Empty;
		}

		/// <summary>
		/// Splits nTotalOpValue by fixed percentages per category. Each share is floored, and one
		/// attribute is then given the remainder, so the five outputs always sum to the total.
		/// COMMON gives ATK 20%, DEF 30% and the rest to BAND. COMBAT gives DEF 20%, SPD 30% and
		/// the rest to HP. SKILL_OR_DESIGN gives DEF 20%, HP 20%, BAND 10% and the rest to SPD.
		/// CONCEPT_OR_AFFINITY gives DEF 30%, BAND 10% and the rest to ATK. Any other value gives
		/// ATK 20%, BAND 10% and the rest to DEF.
		/// </summary>
		public void SplitStatPoints(Flags eOp, ushort nTotalOpValue, out ushort nATK, out ushort nDEF, out ushort nSPD, out ushort nHP, out ushort nBAND)
		{
			if (eOp == Flags.COMMON)
			{
				nATK = (ushort)Mathf.FloorToInt(0.2f * nTotalOpValue);
				nDEF = (ushort)Mathf.FloorToInt(0.3f * nTotalOpValue);
				nSPD = 0;
				nHP = 0;
				nBAND = (ushort)Mathf.CeilToInt(0.5f * nTotalOpValue);
				// For a total of 7, ATK floors 1.4 to 1 and DEF floors 2.1 to 2, so BAND takes the
				// remaining 4.
				nBAND = (ushort)(nTotalOpValue - (nATK + nDEF));
			}
			else if (eOp == Flags.COMBAT)
			{
				nATK = 0;
				nDEF = (ushort)Mathf.FloorToInt(0.2f * nTotalOpValue);
				nSPD = (ushort)Mathf.FloorToInt(0.3f * nTotalOpValue);
				nHP = (ushort)Mathf.CeilToInt(0.5f * nTotalOpValue);
				nBAND = 0;
				nHP = (ushort)(nTotalOpValue - (nDEF + nSPD));
			}
			else if (eOp == Flags.SKILL_OR_DESIGN)
			{
				nATK = 0;
				nDEF = (ushort)Mathf.FloorToInt(0.2f * nTotalOpValue);
				nSPD = (ushort)Mathf.CeilToInt(0.5f * nTotalOpValue);
				nHP = (ushort)Mathf.FloorToInt(0.2f * nTotalOpValue);
				nBAND = (ushort)Mathf.FloorToInt(0.1f * nTotalOpValue);
				// For a total of 9, DEF and HP each floor 1.8 to 1 and BAND floors 0.9 to 0, which
				// leaves 7 for SPD.
				nSPD = (ushort)(nTotalOpValue - (nDEF + nHP + nBAND));
			}
			else if (eOp == Flags.CONCEPT_OR_AFFINITY)
			{
				nATK = (ushort)Mathf.CeilToInt(0.6f * nTotalOpValue);
				nDEF = (ushort)Mathf.FloorToInt(0.3f * nTotalOpValue);
				nSPD = 0;
				nHP = 0;
				nBAND = (ushort)Mathf.FloorToInt(0.1f * nTotalOpValue);
				nATK = (ushort)(nTotalOpValue - (nDEF + nBAND));
			}
			else
			{
				nATK = (ushort)Mathf.FloorToInt(0.2f * nTotalOpValue);
				nDEF = (ushort)Mathf.CeilToInt(0.7f * nTotalOpValue);
				nSPD = 0;
				nHP = 0;
				nBAND = (ushort)Mathf.FloorToInt(0.1f * nTotalOpValue);
				nDEF = (ushort)(nTotalOpValue - (nATK + nBAND));
			}
		}

		// 调用处的名字
		public void LoadLevelBonus(StringReader rStringReader)
		{
			LoadAttributeTable(rStringReader);
		}

		public void LoadTrainingBonus(StringReader rStringReader)
		{
			LoadUpgradeExp(rStringReader);
		}

		public void LoadCutscenes(StringReader rStringReader)
		{
			LoadStageTable(rStringReader);
		}

		public string A(Flags eOpCategory, bool bJapanese)
		{
			return GetStatLabel(eOpCategory, bJapanese);
		}

		public string a(Flags eOpCategory, bool bJapanese)
		{
			return GetStatIconLabel(eOpCategory, bJapanese);
		}

		public string A(Pad eForceType)
		{
			return GetSlotLabel(eForceType);
		}

		public string A(Weight eStage)
		{
			return GetStageHeader(eStage);
		}

		public string a(Weight eStage)
		{
			return GetStageTitle(eStage);
		}

		public string GetVocationName(Flags eOpCategory)
		{
			return GetStatTooltip(eOpCategory);
		}

		public Weight GetMaxStage()
		{
			return MaxStage();
		}

		public string getStageName(ushort nStage)
		{
			return GetStageName((Weight)nStage);
		}

		// 进阶到该阶所需的物品与等级
		public ushort GetStageNeedItemId(Weight eStage)
		{
			return GetStageCapacity(eStage);
		}

		public byte GetStageNeedLevel(Weight eStage)
		{
			return GetStageRank(eStage);
		}
	}
}
