/*
 * Keeps the local player's missions as a list of RewardProgress entries, fed by network task
 * messages, and derives twelve buckets of mission ids from it. The buckets drive labels, colours,
 * selection and automatic navigation. Incoming operation, full-query and single-refresh messages
 * go through addMission and removeMission, which null the cached bucket array, and then post a
 * refresh message to UIManager. FillCategorizedMissions rebuilds the buckets from the list plus
 * the whole MissionConfig table and caches them until the next change. ClassifyMission,
 * GetMissionState and the selection helpers all read that result. Bag slot changes only post a
 * text refresh when a tracked Tile.B mission's d matches the changed item.
 */
using UnityEngine;
using App.Net;
using App.Display;
using App.PetPlacement;
using Game;
using StringResources;

using System.Collections.Generic;
using System.Text;

namespace App.Codecs
{	
	// mission manager use for all mission function
	public class MissionManager : Singleton<MissionManager>, IProtocolHandler
	{
		// local member
		public readonly ColoredText[] CategoryGroups;		// mission type correspond information
		/// <summary>
		/// GetCategoryLabel indexes this array with the byte value of a mission's Ring state, so
		/// every Ring value GetMissionState can return must be below its length of five.
		/// </summary>
		public readonly string[] CategoryTexts;	// mission top name 
		/// <summary>
		/// Missions in the order they were added. addMission appends, and several readers walk the
		/// list from the end, so the most recently added entries are visited first.
		/// </summary>
		private List<RewardProgress> m_listLastMission;	// cache player get all mission
		/// <summary>
		/// Cached FillCategorizedMissions result: twelve lists indexed by Bucket2 value. Null means
		/// stale, and every path that changes the mission list sets it back to null.
		/// </summary>
		private List<ushort>[] m_cachePlayerMissionFilters;	// cache player mission filter list

		// constructor
		public MissionManager()
		{
			// Indexed by Bucket2 value; FormatCategoryIds and GetCategoryColor only read indices 2
			// to 11, so entries 0 and 1 are never read by them.
			this.CategoryGroups = new ColoredText[]{	new ColoredText(){Codes = new ushort[]{ 0 } ,Tint = new Color(0,0,0)},
								new ColoredText(){Codes = new ushort[]{ 0 } ,Tint = new Color(0,0,0)},
								new ColoredText(){Codes = new ushort[]{ 50039 } ,Tint = new Color(0.2f,0.2f,0.2f)},
								new ColoredText(){Codes = new ushort[]{ 50044 } ,Tint = new Color(1f,1f,1f)},
								new ColoredText(){Codes = new ushort[]{ 50044 } ,Tint = new Color(1, 1, 1)},
								new ColoredText(){Codes = new ushort[]{ 50044 } ,Tint = new Color(1, 1, 1)},
								new ColoredText(){Codes = new ushort[]{ 50043 } ,Tint = new Color(1, 0, 1)},
								new ColoredText(){Codes = new ushort[]{ 50040 } ,Tint = new Color(0, 1, 0)},
								new ColoredText(){Codes = new ushort[]{ 50041, 50042 } ,Tint = new Color(1, 1f, 0)},
								new ColoredText(){Codes = new ushort[]{ 50048 } ,Tint = new Color(1, 0, 1)},
								new ColoredText(){Codes = new ushort[]{ 50045 } ,Tint = new Color(0, 1, 0)},
								new ColoredText(){Codes = new ushort[]{ 50046, 50047 } ,Tint = new Color(1, 1f, 0)}
								};
			this.CategoryTexts = new string[]{ StringTable.kf(), StringTable.kG(), StringTable.kg(), StringTable.kH(), StringTable.kh() };
			this.m_listLastMission = new List<RewardProgress>();

			// add event listeners
			MonoSingleton<NetMng>.Instance.regeditNetEvent(this);
			// Registers for both network callbacks (onNetProtocol) and local UI messages
			// (onLocalProtocol).
			MonoSingleton<UIManager>.Instance.regeditLocalEvent(this);
		}

		public static int TrackLimit = 5;



		//////////////// public
		public void ResetMissions() {
			// Both must be cleared together, otherwise a stale bucket array would still describe
			// missions that are no longer tracked.
			m_listLastMission.Clear();
			m_cachePlayerMissionFilters = null;
		}

		// intro
		public string GetTargetLabel(ushort missionId)
		{
			// A missing row, or an aqp other than Bit.A, Bit.a or Bit.B, yields an empty string.
			MissionConfig data = Singleton<TableLoader>.Instance.GetRow<MissionConfig>(missionId);
			if (data != null)
			{
				switch (data.aqp)
				{
					case Bit.A : return StringTable.kI();
					case Bit.a : return StringTable.ki();
					case Bit.B : return StringTable.kJ();
				}
			}
			return string.Empty;
		}

		// top name
		public string GetCategoryLabel(ushort missionId)
		{
			// For untracked ids the state is inferred from the buckets, so this call may build the
			// bucket cache.
			return this.CategoryTexts[(int)((byte)((int)Singleton<MissionManager>.Instance.GetMissionState(missionId))) ];
		}

		// target
		public string GetEmptyDescription(ushort missionId)
		{
			return string.Empty;
		}

		// detail
		public string BuildMissionDescription(ushort missionId, bool alternateText, bool withProgress)
		{
			// A missing row gives an empty string. Otherwise StringTable pieces wrap aqu or aqv
			// (chosen by alternateText), then aqw, then optional progress, then the reward list.
			MissionConfig data = Singleton<TableLoader>.Instance.GetRow<MissionConfig>(missionId);

			if (data == null)
			{
				return string.Empty;
			}
			StringBuilder stringBuilder = new StringBuilder();
			stringBuilder.Append(StringTable.kj());
			stringBuilder.Append((!alternateText) ? data.aqu : data.aqv);
			stringBuilder.Append(StringTable.kK());
			stringBuilder.Append(StringTable.kk());
			stringBuilder.Append(data.aqw);
			if (withProgress)
			{
				// get mission progress
				RewardProgress lastMissionInfo = null;
				// First tracked entry with this id; progress text is only added when the player
				// actually holds the mission.
				for (int i = 0, max = this.m_listLastMission.Count; i < max; ++i)
				{
					if (this.m_listLastMission[i].ConfigId == missionId)
					{
						lastMissionInfo = this.m_listLastMission[i];
						break;
					}
				}
				if (lastMissionInfo != null)
				{
					stringBuilder.Append(StringTable.kk());
					stringBuilder.Append(lastMissionInfo.GetProgressLabel());
				}
			}
			stringBuilder.Append(StringTable.kL());
			// Each reward gets its own separator. Rewards whose rewardFlag is Priority2.c go
			// through FormatRoleLabel, with rewardNum added via a format string; all others go
			// through FormatByUnit, with the flag cast as the unit and rewardNum as the amount.
			foreach(MissionConfig.qp reward in data.aqt)
			{
				stringBuilder.Append(StringTable.kk());
				if (reward.rewardFlag == Priority2.c)
				{
					stringBuilder.Append(Singleton<LinkTextFormatter>.Instance.FormatRoleLabel(reward.rewardID, true, true));
					stringBuilder.AppendFormat(StringTable.kl(), reward.rewardNum);
				}
				else
				{
					stringBuilder.Append(Singleton<LinkTextFormatter>.Instance.FormatByUnit((Priority2)reward.rewardFlag, (uint)reward.rewardNum, false));
				}
			}
			return stringBuilder.ToString();
		}

		public ItemBuckets BuildMissionTree(ushort templateId)
		{
			// If the template row is missing, Buckets is never assigned and the caller gets an
			// empty ItemBuckets.
			ItemBuckets mission = new ItemBuckets();
			MissionTemplate data = Singleton<TableLoader>.Instance.GetRow<MissionTemplate>(templateId);
			if (data != null)
			{
				mission.Buckets = new List<ushort>[12];
				for (int n = 0; n < 12; ++n)
				{
					mission.Buckets[n] = new List<ushort>();
				}
				List<ushort>[] types;
				// The player's buckets decide where each template mission lands, so a mission the
				// player has progressed shows under its player-side bucket.
				this.FillCategorizedMissions(out types);
				foreach(ushort missionID in data.aoc)
				{
					MissionConfig missionData = Singleton<TableLoader>.Instance.GetRow<MissionConfig>(missionID);
					Bucket2 key = this.ClassifyMission(missionData, types);
					// Results 9 to 11 are dropped here. The loop below fills the buckets from
					// Bucket2.F through 11 only with player-bucket ids whose row's B equals
					// templateId.
					if ((int)key >= 9 && (int)key <= 11)
					{
						continue;
					}
					mission.Buckets[(int)key].Add(missionID);
				}
				for (Bucket2 key = Bucket2.F; (int)key <= 11; ++key)
				{
					List<ushort> missions = types[(int)key];
					if (missions.Count > 0)
					{
						for (int i = 0; i < missions.Count; ++i)
						{
							MissionConfig missionData = Singleton<TableLoader>.Instance.GetRow<MissionConfig>(missions[i]);
							if (missionData.B == templateId)
							{
								mission.Buckets[(int)key].Add(missions[i]);
							}
						}
					}
				}
			}
			return mission;
		}

		public string GetMissionCategoryText(ushort templateId, bool idOnly = false)
		{
			// GetHighestTier chooses which bucket's title is shown. With idOnly, only the first
			// code of that group is returned, as digits.
			ItemBuckets tree = Singleton<MissionManager>.Instance.BuildMissionTree(templateId);
			return Singleton<MissionManager>.Instance.FormatCategoryIds(tree.GetHighestTier(), idOnly);
		}
		



		///////// select mission
		// 获得筛选后的任务列表
		public void FillCategorizedMissions(out List<ushort>[] buckets, bool useCache = true)
		{
			// With useCache, an existing cache is returned untouched; otherwise the new array is
			// stored before it is filled, so the cache is the very array built below. Without
			// useCache, the cache is discarded and a private array is built.
			if (useCache)
			{
				if (this.m_cachePlayerMissionFilters != null)
				{
					buckets = this.m_cachePlayerMissionFilters;
					return;
				}
				this.m_cachePlayerMissionFilters = new List<ushort>[12];
				buckets = this.m_cachePlayerMissionFilters;
			}
			else
			{
				this.m_cachePlayerMissionFilters = null;
				buckets = new List<ushort>[12];
			}

			for (int i = 0; i < 12; ++i)
			{
				buckets[i] = new List<ushort>();
			}
			// Collects every id seen through the tracked missions, so the table scan below does
			// not re-add any of them.
			List<ushort> list = new List<ushort>();
			for (int i = 0, max = this.m_listLastMission.Count; i < max; i++)
			{
				RewardProgress lastMissionInfo = this.m_listLastMission[i];
				MissionConfig tableData = Singleton<TableLoader>.Instance.GetRow<MissionConfig>(lastMissionInfo.ConfigId);
				// By state, for aqp Bit.A, Bit.a and Bit.B respectively: Ring.b goes to 11, 10 or
				// 9, and Ring.B goes to 5, 4 or 3. Ring.C always goes to 0. Other states, or any
				// other aqp, add nothing here.
				switch (lastMissionInfo.GetState())
				{
				case Ring.b:
					if (tableData.aqp == Bit.A)
					{
						buckets[11].Add(lastMissionInfo.ConfigId);
					}
					else if (tableData.aqp == Bit.a)
					{
						buckets[10].Add(lastMissionInfo.ConfigId);
					}
					else if (tableData.aqp == Bit.B)
					{
						buckets[9].Add(lastMissionInfo.ConfigId);
					}
					break;
				case Ring.B:
					if (tableData.aqp == Bit.A)
					{
						buckets[5].Add(lastMissionInfo.ConfigId);
					}
					else if (tableData.aqp == Bit.a)
					{
						buckets[4].Add(lastMissionInfo.ConfigId);
					}
					else if (tableData.aqp == Bit.B)
					{
						buckets[3].Add(lastMissionInfo.ConfigId);
					}
					break;
				case Ring.C :
					buckets[0].Add(lastMissionInfo.ConfigId);
					break;
				}
				// Follows the C links from this row, adding each linked id to bucket 0 and to
				// list. For example, if row 30 has C = 20, row 20 has C = 10 and row 10 has C = 0,
				// then 20 and 10 are added. The 1000-step cap keeps a cycle in the table from
				// hanging the loop.
				ushort unfinish = tableData.C;
				for (int j = 0;j < 1000; j ++){
					if (unfinish == 0)
					{
						break;
					}
					list.Add(unfinish);
					buckets[0].Add(unfinish);
					unfinish = Singleton<TableLoader>.Instance.GetRow<MissionConfig>(unfinish).C;
				}
                // A nonzero b is always recorded in list. It goes to 8, 7 or 6 by its own aqp only
                // when this mission is Ring.C and b's row passes A(); otherwise it goes to 2.
                if (tableData.b != 0)
				{
					list.Add(tableData.b);
					if (lastMissionInfo.GetState() == Ring.C)
					{
						MissionConfig block = Singleton<TableLoader>.Instance.GetRow<MissionConfig>(tableData.b);
                        if (block.A())
						{
							if (block.aqp == Bit.A)
							{
								buckets[8].Add(tableData.b);
							}
							else if (block.aqp == Bit.a)
							{
								buckets[7].Add(tableData.b);
							}
							else if (block.aqp == Bit.B)
							{
								buckets[6].Add(tableData.b);
							}
						}
						else
						{
							buckets[2].Add(tableData.b);
						}
					}
					else
					{
						buckets[2].Add(tableData.b);
					}
				}
				// Nothing checks for duplicates, so the same id can appear twice in one bucket or
				// in several buckets.
				list.Add(lastMissionInfo.ConfigId);
			}

			// Rows never seen above that have C of 0, a nonzero a and A() true go to 8, 7 or 6 by
			// aqp, the same buckets the b ids use.
			Dictionary<ushort, MissionConfig> missions = Singleton<TableLoader>.Instance.GetTable<MissionConfig>();
			foreach(KeyValuePair<ushort, MissionConfig> mission in missions)
			{
				MissionConfig data = mission.Value;
				if (data.C == 0 && data.a != 0 && data.A() && !list.Contains(data.aqn))
				{
					if (data.aqp == Bit.A)
					{
						buckets[8].Add(data.aqn);
					}
					else if (data.aqp == Bit.a)
					{
						buckets[7].Add(data.aqn);
					}
					else if (data.aqp == Bit.B)
					{
						buckets[6].Add(data.aqn);
					}
				}
			}
		}

		// 获得任务的类型
		public Bucket2 ClassifyMission(MissionConfig config, List<ushort>[] buckets)
		{
			// Returns the lowest bucket index that contains the id, so an id present in several
			// buckets classifies by the first. Only ids found nowhere fall through to the rules on
			// the row itself.
			for (int i = 0; i < 12; ++i)
			{
				if (buckets[i].Contains(config.aqn))
				{
					return (Bucket2)i;
				}
			}
			// With C of 0, a passing A() gives Bucket2.e, E or d by aqp, and a failing A() gives
			// Bucket2.b. A nonzero C, or C of 0 with any other aqp, gives Bucket2.B.
			if (config.C == 0)
			{
				if (config.A())
				{
					if (config.aqp == Bit.A)
					{
						return Bucket2.e;
					}
					else if (config.aqp == Bit.a)
					{
						return Bucket2.E;
					}
					else if (config.aqp == Bit.B)
					{
						return Bucket2.d;
					}
				}
				else
				{
					return Bucket2.b;
				}
			}
			return Bucket2.B;
		}
		public Bucket2 ClassifyMissionById(ushort missionId, List<ushort>[] buckets)
		{
			return this.ClassifyMission(Singleton<TableLoader>.Instance.GetRow<MissionConfig>(missionId), buckets);
		}

		// 获得任务类型
		public Bucket2 GetMissionCategory(ushort missionId)
		{
			List<ushort>[] types;
			// Uses the cached buckets when present, so repeated calls between list changes don't
			// rescan the table.
			this.FillCategorizedMissions(out types);
			return this.ClassifyMissionById(missionId, types);
		}

		// 获得 某个显示任务类型 标题
		public string FormatCategoryIds(Bucket2 category, bool idOnly = false)
		{
			// Only indices 2 to 11 have titles; anything else gives an empty string. With idOnly,
			// a first code of 0 also gives empty.
			if ((int)category > 1 && (int)category < 12)
			{
				if (idOnly)
				{
					ushort first = this.CategoryGroups[(int)category].Codes[0];
					return (first > 0) ? first.ToString() : string.Empty;
				}
				return Singleton<LinkTextFormatter>.Instance.FormatTokens(this.CategoryGroups[(int)category].Codes);
			}
			return string.Empty;
		}

		// 获得 某个显示任务类型 颜色
		public Color GetCategoryColor(Bucket2 category)
		{
			// Same 2 to 11 range as FormatCategoryIds; outside it the colour falls back to white.
			if ((int)category > 1 && (int)category < 12)
			{
				return this.CategoryGroups[(int)category].Tint;
			}
			return Color.white;
		}
		
		// 同一种类型有多少个任务
		public int CountMissionsByKind(Bit kind)
		{
			int n = 0;
			for (int i = 0, max = this.m_listLastMission.Count; i < max; ++i)
			{
				RewardProgress lastMissionInfo = this.m_listLastMission[i];
				MissionConfig data = Singleton<TableLoader>.Instance.GetRow<MissionConfig>(lastMissionInfo.ConfigId);
				if (data == null)
				{
					continue;
				}
				
				// Keeps the mission only when (aqp & kind) == aqp, meaning every aqp bit lies
				// inside kind. An aqp of zero therefore always passes.
				if (((byte)(data.aqp & kind)) != (byte)data.aqp)
				{
					continue;
				}
				// Since the id is tracked, this returns the state of the first tracked entry with
				// the id.
				Ring type = this.GetMissionState(lastMissionInfo.ConfigId);
				if (type == Ring.B || type == Ring.b)
				{
					n++;
				}
			}
			return n;
		}

		// 获得筛选后的任务列表中的某个任务id
		public ushort FindMissionIdAt(int index, List<ushort>[] buckets, Bucket2 from, Bucket2 to)
		{
			// Treats the buckets from index from down to index to as one joined list and returns
			// the entry at index. For example, from = 5 and to = 3 with sizes 2, 0 and 3 maps
			// index 3 to buckets[3][1]. A negative or too large index returns 0, so 0 means none,
			// and from must not be below to.
			if (index < 0)
			{
				return 0;
			}
			int count = 0;
			for (int i = (int)from; i >= (int)to; i --)
			{
				List<ushort> list = buckets[i];
				int c2 = list.Count;
				if (index < count + c2)
				{
					return list[index - count];
				}
				count += c2;
			}
			return 0;
		}
		
		// 获取玩家当前可领取的任务
		public bool TryGetMissionAt(int index, bool includeNew, out ushort missionId, out Ring state)
		{
			// Counts Ring.B and Ring.b entries from the newest backwards. If index lies past them,
			// the remainder indexes the Bucket2.e to Bucket2.d range and is reported as Ring.a.
			// For example, with two such entries, index 3 becomes FindMissionIdAt(1, ...). Failure
			// gives 0 and Ring.A.
			int count = 0;
			for (int i = this.m_listLastMission.Count-1; i >= 0 ; i --)
			{
				RewardProgress lastMissionInfo = this.m_listLastMission[i];
				Ring missiontype = lastMissionInfo.GetState();
				switch (missiontype)
				{
				case Ring.B:
				case Ring.b:
					if (count == index)
					{
						missionId = lastMissionInfo.ConfigId;
						state = missiontype;
						return true;
					}
					count ++;
					break;
				}
			}
			if (includeNew)
			{
				List<ushort>[] types;
				this.FillCategorizedMissions(out types);
				ushort mission2 = this.FindMissionIdAt(index - count, types, Bucket2.e, Bucket2.d);
				if (mission2 != 0)
				{
					missionId = mission2;
					state = Ring.a;
					return true;
				}
			}
			missionId = 0;
			state = Ring.A;
			return false;
		}

		// 获得当前可领取的任务
		public bool TryGetActiveMission(bool includeNew, out ushort missionId, out Ring state)
		{
			// Only Bit.A missions count here; the newest in Ring.B or Ring.b wins. Failing that,
			// only the first id of the single bucket Bucket2.e is offered.
			for (int i = this.m_listLastMission.Count-1; i >= 0 ; i --)
			{
				RewardProgress lastMissionInfo = this.m_listLastMission[i];
				MissionConfig table = Singleton<TableLoader>.Instance.GetRow<MissionConfig>(lastMissionInfo.ConfigId);
				if (table.aqp != Bit.A)
				{
					continue;
				}
				Ring missiontype = lastMissionInfo.GetState();
				switch (missiontype)
				{
				case Ring.B:
				case Ring.b:
					missionId = lastMissionInfo.ConfigId;
					state = missiontype;
					return true;
				}
			}
			if (includeNew)
			{
				List<ushort>[] types;
				this.FillCategorizedMissions(out types);
				ushort mission2 = this.FindMissionIdAt(0, types, Bucket2.e, Bucket2.e);
				if (mission2 != 0)
				{
					missionId = mission2;
					state = Ring.a;
					return true;
				}
			}
			missionId = 0;
			state = Ring.A;
			return false;
		}

		// 自动接取可接取任务
		public bool TryNavigateToNextMission(bool includeNew = true)
		{
			// 寻找有没有可以立即领取的任务
			for (int i = this.m_listLastMission.Count-1; i >= 0 ; i --)
			{
				RewardProgress lastMissionInfo = this.m_listLastMission[i];
				// ExecuteMissionAction returns true for any tracked id whose state is Ring.B,
				// Ring.b or Ring.a, so the newest such entry is acted on and the search stops
				// there.
				if (this.ExecuteMissionAction(lastMissionInfo.ConfigId, (MissionConfig) null))
				{
					return true;
				}
			}
			// 寻找新的任务
			if (includeNew)
			{
				List<ushort>[] types;
				this.FillCategorizedMissions(out types);
				ushort mission2 = this.FindMissionIdAt(0, types, Bucket2.e, Bucket2.d);
				if (mission2 != 0)
				{
					MissionConfig table = Singleton<TableLoader>.Instance.GetRow<MissionConfig>(mission2);
					// A new mission has no progress yet, so the player is sent to the NPC named in
					// the row's a field.
					MonoSingleton<SceneMng>.Instance.m_localPlayer.findNpc(table.a, null, string.Empty, null, true);
					return true;
				}
			}
			return false;
		}

		// 立即显示任务目标
		public bool ExecuteMissionAction(ushort missionId, MissionConfig config = null)
		{
			if (config == null)
			{
				config = Singleton<TableLoader>.Instance.GetRow<MissionConfig>(missionId);
			}
			if (config != null)
			{
				// The state comes from GetMissionState, so an untracked id can still reach Ring.a
				// through its bucket. These three states return true even when aqr matches no
				// case; a missing row or any other state returns false.
				switch(this.GetMissionState(missionId))
				{
					case Ring.B :
						switch (config.aqr)
						{
							case Tile.a:
							case Tile.B:
							case Tile.b:
							case Tile.c:
								if (!string.IsNullOrEmpty(config.aqs))
								{
									// Four colon-separated parts become the map id and x, y, z
									// through GameTime.F and GameTime.f, and go to findScene. Any
									// other part count uses only the first part, as an NPC id.
									string[] targetInfo = config.aqs.Split(new char[]{ ':' });
									if (targetInfo.Length == 4)
									{
										// 地图交互
										ushort mapID = (ushort)GameTime.F(targetInfo[0].Trim());
										float x = GameTime.f(targetInfo[1].Trim());
										float y = GameTime.f(targetInfo[2].Trim());
										float z = GameTime.f(targetInfo[3].Trim());
										// When aqx is true, null is passed instead of GuideMng's
										// gameObject.
										MonoSingleton<SceneMng>.Instance.m_localPlayer.findScene(mapID, new Vector3(x, y, z),  config.aqx ? null : MonoSingleton<GuideMng>.Instance.gameObject, StringTable.kM(), missionId, true);
									}
									else
									{
										// 交互
										ushort npcID = (ushort)GameTime.F(targetInfo[0].Trim());
										MonoSingleton<SceneMng>.Instance.m_localPlayer.findNpc(npcID, null, string.Empty, null, true);
									}
								}
								break;

							case Tile.C :
								IBaseUI<UIBag>.simpleShow();
								break;

							case Tile.D :
								IBaseUI<UICardForge>.simpleShow();
								break;

							case Tile.d :
								IBaseUI<UICardInlay>.simpleShow();
								break;

							case Tile.E :
								IBaseUI<UIMission>.simpleShow(UIMission.MissionKind.Doing, missionId);
								break;

							case Tile.e :
								IBaseUI<UIRoleInfo>.simpleShow(MonoSingleton<SceneMng>.Instance.m_localPlayer.m_roleInfo, UIRoleInfo.TabKind.PetView, false, UIAttribute.AttributeTab.eStage);
								break;

							case Tile.F :
								IBaseUI<UIRoleInfo>.simpleShow(MonoSingleton<SceneMng>.Instance.m_localPlayer.m_roleInfo, UIRoleInfo.TabKind.PetView, false, UIAttribute.AttributeTab.eSkill);
								break;

							case Tile.f :
								IBaseUI<UIRoleInfo>.simpleShow(MonoSingleton<SceneMng>.Instance.m_localPlayer.m_roleInfo, UIRoleInfo.TabKind.PetView, false, UIAttribute.AttributeTab.eNatural);
								break;

							case Tile.G:
							case Tile.g:
								IBaseUI<UIChallengePower>.simpleShow();
								break;
						}
						return true;

					case Ring.b :
						// NPC
						if (config.B != 0)
						{
							MonoSingleton<SceneMng>.Instance.m_localPlayer.findNpc(config.B, null, string.Empty, null, true);
						}
						else
						{
							// 自动领取
							MonoSingleton<NetMng>.Instance.m_tcpSession.Send((CommandCode)34, new object[]{missionId, (byte) 2});
						}
						return true;

					case Ring.a :
						// With a of 0 there is nowhere to walk, so the id is only logged.
						if (config.a != 0)
						{
							MonoSingleton<SceneMng>.Instance.m_localPlayer.findNpc(config.a, null, string.Empty, null, true);
						}
						else
						{
							Log.LogInfo(Rate.e, StringTable.km() + missionId);
						}
						return true;
				}
			}
			return false;
		}

		// 获得任务类型
		public Ring GetMissionState(ushort missionId)
		{
			// Tracked ids use the first matching entry's own state. Untracked ids are inferred
			// from their bucket: 0 gives Ring.C, Bucket2.e, E or d give Ring.a, and anything else
			// gives Ring.A.
			for (int i = 0, max = this.m_listLastMission.Count; i < max; ++i)
			{
				RewardProgress lastMissionInfo = this.m_listLastMission[i];
				if (lastMissionInfo.ConfigId == missionId)
				{
					return lastMissionInfo.GetState();
				}
			}
			Bucket2 type = this.GetMissionCategory(missionId);
			if ((int)type == 0)
			{
				return Ring.C;
			}
			if (type == Bucket2.e || type == Bucket2.E || type == Bucket2.d)
			{
				// 主线 中级 高级 可以接取
				return Ring.a;
			}
			return Ring.A;
		}



		///////// private
		protected void addMission(RewardProgress progress)
		{
			// Removes at most one entry: the first whose id equals the new one or equals the new
			// row's C. For example, with 20 tracked and a new 30 whose C is 20, entry 20 goes and
			// 30 is appended. The removal stands even if the new entry is then rejected.
			this.m_cachePlayerMissionFilters = null;
			MissionConfig missionData = Singleton<TableLoader>.Instance.GetRow<MissionConfig>(progress.ConfigId);
			for (int i = 0, max = this.m_listLastMission.Count; i < max; i ++)
			{
				RewardProgress mission = this.m_listLastMission[i];
				if (progress.ConfigId == mission.ConfigId || missionData.C == mission.ConfigId)
				{
					this.m_listLastMission.RemoveAt(i);
					break;
				}
			}
			List<ushort>[] types;
			// Rebuilt without the cache, so the check sees the list after the removal above.
			this.FillCategorizedMissions(out types, false);
			// The id is rejected when it is already in bucket 0, for example when a remaining
			// tracked mission's C chain reaches it. Bit.B missions arriving as Ring.C are also
			// rejected.
			if (types[0].Contains(progress.ConfigId))
			{
				return;
			}
			if (missionData.aqp == Bit.B && progress.GetState() == Ring.C)
			{
				return;
			}
			this.m_listLastMission.Add(progress);
		}

		protected void removeMission(ushort missionId)
		{
			this.m_cachePlayerMissionFilters = null;
			// Only the first match is touched. Without a C link the entry is dropped; otherwise
			// the same object is rewritten in place to the C id in state Ring.C.
			for (int i = 0, max = this.m_listLastMission.Count; i < max; ++i)
			{
				RewardProgress mission = this.m_listLastMission[i];
				if (mission.ConfigId == missionId)
				{
					MissionConfig missionData = Singleton<TableLoader>.Instance.GetRow<MissionConfig>(mission.ConfigId);
					if (missionData.C == 0)
					{
						this.m_listLastMission.RemoveAt(i);
					}
					else
					{
						mission.ConfigId = missionData.C;
						mission.SetState(Ring.C);
					}
					break;
				}
			}
		}



		///////// net event
		// on net event
		public void onNetProtocol(int id, CommandCode code, object[] args)
		{
			// wait login
			if (MonoSingleton<SceneMng>.Instance.m_localPlayer == null)
			{
				// Messages arriving before the local player exists are dropped, not queued.
				return;
			}

			switch (code)
			{
			case CommandCode.HdlTask :
				this.recvMissionOperation(args);
				break;

			case CommandCode.QryTask :
				this.recvMissionQuery(args);
				break;

			case CommandCode.RefsgTask :
				this.recvMissionRefreshSingle(args);
				break;
			}
		}

		// local event
		public void onLocalProtocol(ResultCode code, object[] args)
		{
			switch(code)
			{
			case ResultCode.BagSlotRefresh :
				this.recvBagItemRefresh(args);
				break;
			}
		}

		// 玩家任务更新
		private void recvMissionOperation(object[] args)
		{
			this.m_cachePlayerMissionFilters = null;

			// The casts unbox directly, so args[0] must be a boxed ushort and args[1] a boxed int.
			ushort missionID = (ushort)args[0];
			Span type = (Span)(int)args[1];
			// Span.A adds the mission as Ring.B, Span.B adds it as Ring.C, and Span.a and Span.E
			// remove it; each shows a tip with the row's aqo. Any other Span value changes nothing
			// but still posts the refresh.
			switch (type)
			{
			case Span.A :
				RewardProgress mission2 = new RewardProgress();
				mission2.ConfigId = missionID;
				mission2.SetState(Ring.B);
				this.addMission(mission2);
				MissionConfig missionData = Singleton<TableLoader>.Instance.GetRow<MissionConfig>(mission2.ConfigId);
				if (missionData != null)
				{
					MonoSingleton<Text2DMng>.Instance.addText2DTip(string.Format(StringTable.kN(), missionData.aqo), 36);
				}
				break;

			case Span.a :
				this.removeMission(missionID);
				MissionConfig missionData2 = Singleton<TableLoader>.Instance.GetRow<MissionConfig>(missionID);
				if (missionData2 != null)
				{
					MonoSingleton<Text2DMng>.Instance.addText2DTip(string.Format(StringTable.kn(), missionData2.aqo), 36);
				}
				break;

			case Span.B :
				RewardProgress mission3 = new RewardProgress();
				mission3.ConfigId = missionID;
				mission3.SetState(Ring.C);
				this.addMission(mission3);
				MissionConfig missionData3 = Singleton<TableLoader>.Instance.GetRow<MissionConfig>(mission3.ConfigId);
				if (missionData3 != null)
				{
					MonoSingleton<Text2DMng>.Instance.addText2DTip(string.Format(StringTable.kO(), missionData3.aqo), 36);
				}
				break;

			case Span.E :
				this.removeMission(missionID);
				MissionConfig missionData4 = Singleton<TableLoader>.Instance.GetRow<MissionConfig>(missionID);
				if (missionData4 != null)
				{
					MonoSingleton<Text2DMng>.Instance.addText2DTip(string.Format(StringTable.ko(), missionData4.aqo), 36);
				}
				break;
			}

			// update missiontext && set missiontarget
			MonoSingleton<UIManager>.Instance.sendLocalMsg(ResultCode.Refresh, new object[]{ missionID, type });
		}

		// 收到玩家任务
		private void recvMissionQuery(object[] args)
		{
			this.m_cachePlayerMissionFilters = null;
			// A full replacement: args[0] and then args[1] go through addMission in order, so each
			// add sees the earlier ones and may remove or reject entries.
			this.m_listLastMission.Clear();

			RewardProgress[] mustComplete = (RewardProgress[])args[0];
			foreach(RewardProgress m in mustComplete)
			{
				this.addMission(m);
			}

			RewardProgress[] select = (RewardProgress[])args[1];
			foreach(RewardProgress m2 in select)
			{
				this.addMission(m2);
			}
			
			// update missiontext
			MonoSingleton<UIManager>.Instance.sendLocalMsg(ResultCode.RefreshAll, new object[0]);
		}

		// 玩家任务刷新单个
		private void recvMissionRefreshSingle(object[] args)
		{
			this.m_cachePlayerMissionFilters = null;

			RewardProgress mission = (RewardProgress)args[0];
			// The server's object itself is stored unless addMission rejects it.
			this.addMission(mission);

			// update missiontext
			MonoSingleton<UIManager>.Instance.sendLocalMsg(ResultCode.RefreshAlt, new object[0]);
			MonoSingleton<Text2DMng>.Instance.addText2DTip(mission.GetRequirementText(), 28f);
			// is can receive then guide
			MissionConfig missionData = Singleton<TableLoader>.Instance.GetRow<MissionConfig>(mission.ConfigId);
			// The player only starts walking when the refreshed mission is now Ring.b and its row
			// names an NPC in B.
			if (mission.GetState() == Ring.b && missionData.B != 0)
			{
				MonoSingleton<SceneMng>.Instance.m_localPlayer.findNpc(missionData.B, null, string.Empty, null, true);
			}
		}

		// 道具变动 根据 Item
		private void recvBagItemRefresh(object[] args)
		{
			ItemInstance removeBagItem = (ItemInstance)args[0];
			ItemInstance addBagItem = (ItemInstance)args[1];

			// Skips Ring.C entries. A Tile.B mission whose d equals either item's aaa posts a
			// single refresh and stops, however many missions match.
			for (int i = 0, max = this.m_listLastMission.Count; i < max; ++i)
			{
				RewardProgress mission = this.m_listLastMission[i];
				if (mission.GetState() == Ring.C)
				{
					continue;
				}
				MissionConfig data = Singleton<TableLoader>.Instance.GetRow<MissionConfig>(mission.ConfigId);
				if (data.aqr == Tile.B)
				{
					if (data.d == removeBagItem.aaa || data.d == addBagItem.aaa)
					{
						// update missiontext
						MonoSingleton<UIManager>.Instance.sendLocalMsg(ResultCode.RefreshAlt, new object[0]);
						break;
					}
				}
			}
		}
	}
}
