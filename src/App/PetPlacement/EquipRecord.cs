/*
 * Keeps one shared record of ranking boards, arena and dungeon counters and deep-dungeon progress,
 * which the network layer fills through onNetProtocol once the constructor has registered it. Each
 * of the eight boards is a growing list of pages. GetEntryAtPage reads these pages and sends a
 * throttled request when a page is stale, and recvTopRequestList writes the reply into them and
 * marks them loaded. Counter notices from recvTopNotify and recvAbyssNotify update fields and post
 * ResultCode messages so the UI redraws the affected board. LoadAbyssFloors must run before abyss
 * notices arrive, because those notices index AbyssFloorNames by floor number.
 */
#region U3D
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.EventSystems;
using App.Codecs;
using App.Display;
using App.Net;
using Game;
using StringResources;
#endregion
namespace App.PetPlacement
{
#region Const
public class EquipRecord : Singleton<EquipRecord>, IProtocolHandler
{
	public const byte RankPageLimit = 15;
	public const int RankEntryLimit = 100;
	#region Variable
	public string LastNotice = string.Empty;
	public int DefaultSlotCount = 3;
	public int DefaultPageIndex = 1;
	public Priority2 DefaultRewardType = Priority2.a;
	public uint SeasonKey;
	public List<ArenaTeamSlot> TeamSlots = new List<ArenaTeamSlot>();
	public ushort BattleWins;
	public ushort BattleLosses;
	public ushort RaidClears;
	public ushort RaidFails;
	public int ArenaRank;
	public List<ushort> ReserveIds = new List<ushort>();
	public bool HasPendingReward;
	public int ChallengeCount;
	public int ChallengeLeft;
	public int GuildRank;
	public int GuildLevel;
	public string DungeonName = string.Empty;
	public List<Endpoint> RewardEntries = new List<Endpoint>();
	public Endpoint BonusReward = new Endpoint();
	public List<ushort> BonusItemIds = new List<ushort>();
	public ushort AbyssAttempts;
	public ushort FreeSlotCount;
	public uint AbyssEndTime;
	public int DungeonKeys;
	public int DungeonRevives;
	public uint ServerSyncTime;
	public List<PowerRecord> PowerRecords = new List<PowerRecord>();
	/// <summary>
	/// Starts far in the past so the first RefreshTopRanking call always sends.
	/// </summary>
	public float LastSyncTime = -999f;
	public List<ushort> CategoryIds = new List<ushort>();
	public List<String> AbyssFloorNames = new List<String>();
	public List<Endpoint> AbyssRewards = new List<Endpoint>();
	public int SeasonPoints;
	public int SeasonRewards;
	public byte AbyssRewardIndex = 0;
	public bool AbyssCleared = false;
	public List<RankPage>[] RankPages;	//竞技场请求列表
	public float LastRecordRequestTime = -999999;
	#endregion
	/// <summary>
	/// Per-board wait, in GameTime.awh units, before GetEntryAtPage asks the server for a page
	/// again; boards 3 and 5 refresh after 60, the others after 3600.
	/// </summary>
	public float[] RefreshIntervals = { 3600, 3600, 3600, 60, 3600, 60, 3600, 3600 };
	public int[] PageSizes = { 6, 6, 6, 6, 6, 6, 6, 6 };	//竞技场列表每页的条数
	/// <summary>
	/// Caps how many pages GetOpenSlotCount reports for each board; all three per-board arrays are
	/// indexed by the board type and must stay length 8, like RankPages.
	/// </summary>
	public int[] MaxPageCounts = { 10, 10, 10, 10, 10, 10, 10, 10 };
	#region 构造和消息接口
	public EquipRecord()
	{
		// Registers before any message can arrive; onNetProtocol is only called after this.
		MonoSingleton<NetMng>.Instance.regeditNetEvent(this);
		RankPages = new List<RankPage>[8];
		for (int i = 0; i < 8; i++)
		{
			RankPages[i] = new List<RankPage>();
		}
	}
	#endregion
	#region 外部接口
	/// <summary>
	/// Sends both requests at most once per 60 units of GameTime.awh; calls inside that window do
	/// nothing.
	/// </summary>
	public void RefreshTopRanking()
	{
		if (GameTime.awh - LastSyncTime > 60)
		{
			LastSyncTime = GameTime.awh;
			MonoSingleton<NetMng>.Instance.m_tcpSession.Send(CommandCode.t, new object[] { (byte)8, (byte)0 });
			MonoSingleton<NetMng>.Instance.m_tcpSession.Send(CommandCode.ay, new object[0]);
		}
	}
	/// <summary>
	/// Checks run in order and only the first failing one shows its tip, so the purchase request is
	/// sent only when every check passes, including no remaining abyss time.
	/// </summary>
	public void BuyAbyssEntry(string name, PackedDbId entryId)
	{
		if (MonoSingleton<SceneMng>.Instance.m_localPlayer.m_roleInfo.E())
		{
			MonoSingleton<Text2DMng>.Instance.addText2DTip(StringTable.GetString304(), 28f);
		}
		else if (MonoSingleton<SceneMng>.Instance.m_curSceneType == Nudge.a)
		{
			MonoSingleton<Text2DMng>.Instance.addText2DTip(StringTable.GetString305(), 28f);
		}
		else if (EquipRecord.Instance.AbyssAttempts == 0)
		{
			MonoSingleton<Text2DMng>.Instance.addText2DTip(StringTable.GetString306(), 28f);
		}
		else if (EquipRecord.Instance.AbyssRemainingTime() > 0)
		{
			MonoSingleton<Text2DMng>.Instance.addText2DTip(StringTable.GetString307(), 28f);
		}
		else
		{
			MonoSingleton<NetMng>.Instance.m_tcpSession.Send(CommandCode.t, new object[] { (byte)9, (uint)entryId });
		}
	}
	#endregion
	#region C
	/// <summary>
	/// Server time is unsigned, so the comparison comes first to avoid wrapping; an end time in the
	/// past gives 0, not a huge value.
	/// </summary>
	public uint AbyssRemainingTime()
	{
		uint now = MonoSingleton<NetMng>.Instance.CurServerTime32;
		if (AbyssEndTime > now)
		{
			return AbyssEndTime - now;
		}
		else
		{
			return 0;
		}
	}
	/// <summary>
	/// Example: 5 reward entries with FreeSlotCount 3 gives 2; fewer entries than free slots gives
	/// 0.
	/// </summary>
	public int OverflowCount()
	{
		int count = RewardEntries.Count;
		if (count > FreeSlotCount)
		{
			return count - FreeSlotCount;
		}
		else
		{
			return 0;
		}
	}
	public int AbyssFloorCount()
	{
		return AbyssFloorNames.Count;
	}
	/// <summary>
	/// Same throttle pattern as RefreshTopRanking, with a window of 3600.
	/// </summary>
	public void RequestRecordRefresh()
	{
		if (GameTime.awh - LastRecordRequestTime > 3600)
		{
			LastRecordRequestTime = GameTime.awh;
			MonoSingleton<NetMng>.Instance.m_tcpSession.Send(CommandCode.Z, new object[] { (byte)0, (byte)0 });
		}
	}
	#endregion
	#region 数据
	/// <summary>
	/// Restores both throttle timestamps to their start values so the next refresh calls send at
	/// once; loaded table data and board settings are kept.
	/// </summary>
	public void ResetState()
	{
		foreach (var pages in RankPages)
		{
			pages.Clear();
		}
		BattleWins = 0;
		BattleLosses = 0;
		RaidClears = 0;
		RaidFails = 0;
		ArenaRank = 0;
		HasPendingReward = false;
		ChallengeCount = 0;
		ChallengeLeft = 0;
		GuildRank = 0;
		GuildLevel = 0;

		AbyssAttempts = 0;
		FreeSlotCount = 0;
		AbyssEndTime = 0;
		DungeonKeys = 0;
		DungeonRevives = 0;
		ServerSyncTime = 0;
		PowerRecords.Clear();
		LastSyncTime = -999;

		SeasonPoints = 0;
		SeasonRewards = 0;

		AbyssRewardIndex = 0;
		AbyssCleared = false;
		LastRecordRequestTime = -999999;
	}
	/// <summary>
	/// Reads only the second line of the text, after a header line, as comma-separated columns 0,
	/// 2, 4 and 5; fewer than six columns throws.
	/// </summary>
	public void LoadDungeonConfig(StringReader reader)
	{
		RewardEntries.Clear();
		BonusItemIds.Clear();
		if (reader != null)
		{
			reader.ReadLine();
			string[] columns = reader.ReadLine().Split(',');
			DungeonName = columns[0];
			string rewardText = columns[2].Trim();
			// Column 2 holds pairs such as "1:100;2:5", each giving a reward group and packed
			// value.
			if (!string.IsNullOrEmpty(rewardText))
			{
				string[] rewardItems = rewardText.Split(';');
				foreach (string rewardItem in rewardItems)
				{
					string[] pair = rewardItem.Split(':');
					Endpoint reward = new Endpoint();
					reward.Group = (Priority2)(byte)GameTime.F(pair[0].Trim());
					reward.Packed = (uint)GameTime.F(pair[1].Trim());
					RewardEntries.Add(reward);
				}
			}

			string bonusText = columns[4].Trim();
			// An empty column 4 leaves BonusReward with the values it already had.
			if (!string.IsNullOrEmpty(bonusText))
			{
				string[] bonusPair = bonusText.Split(':');
				BonusReward.Group = (Priority2)(byte)GameTime.F(bonusPair[0].Trim());
				BonusReward.Packed = (uint)GameTime.F(bonusPair[1].Trim());
			}
			string itemText = columns[5].Trim();
			// Only the right side of each pair in column 5 is kept.
			if (!string.IsNullOrEmpty(itemText))
			{
				string[] items = itemText.Split(';');
				foreach (string item in items)
				{
					string[] itemPair = item.Split(':');
					BonusItemIds.Add((ushort)GameTime.F(itemPair[1].Trim()));
				}
			}
			reader.Close();
		}
	}
	/// <summary>
	/// The second line holds colon-separated category ids; each later line that is not blank and
	/// does not start with '#' adds one floor, so list position i is floor i+1.
	/// </summary>
	public void LoadAbyssFloors(StringReader reader)
	{
		CategoryIds.Clear();
		AbyssFloorNames.Clear();
		AbyssRewards.Clear();
		if (reader != null)
		{
			reader.ReadLine();
			string[] columns = reader.ReadLine().Split(',');
			string categoryText = columns[0].Trim();
			if (!string.IsNullOrEmpty(categoryText))
			{
				string[] categories = categoryText.Split(':');
				foreach (string category in categories)
				{
					CategoryIds.Add((ushort)GameTime.F(category));
				}
			}
			string line;
			while ((line = reader.ReadLine()) != null)
			{
				if (!string.IsNullOrEmpty(line) && line[0] != '#')
				{
					columns = line.Split(',');
					AbyssFloorNames.Add(columns[0].Trim());
					AbyssRewards.Add(Endpoint.ParseRaw(columns[1]));
				}
			}
			reader.Close();
		}
	}
	#endregion
	#region Function
	/// <summary>
	/// True only when the page exists in the list and its Filled flag has been set, which
	/// recvTopRequestList does for every page it fills.
	/// </summary>
	public bool IsPageUnlocked(Range2 type, int page)
	{
		if (type < 0 || type >= (Range2)RankPages.Length)
		{
			return false;
		}
		else
		{
			List<RankPage> pages = RankPages[(int)type];
			if (page >= pages.Count)
			{
				return false;
			}
			else
			{
				return pages[page].Filled;
			}
		}
	}
	/// <summary>
	/// Accepts page numbers from 0 up to and including GetOpenSlotCount, so one page past the last
	/// full page can be reached.
	/// </summary>
	public bool CanAccessSlot(Range2 type, int page)
	{
		if (page < 0)
		{
			return false;
		}
		else if (page > this.GetOpenSlotCount(type))
		{
			return false;
		}
		else
		{
			return true;
		}
	}
	/// <summary>
	/// Example with 6 per page and a cap of 10: three pages whose last holds 6 non-null entries
	/// gives 3; a short or null-holding last page gives 2; ten or more pages gives 9.
	/// </summary>
	public int GetOpenSlotCount(Range2 type)
	{
		if (type < 0 || type >= (Range2)RankPages.Length)
		{
			return 0;
		}
		else
		{
			List<RankPage> pages = RankPages[(int)type];
			int pageCount = pages.Count;
			int maxPages = MaxPageCounts[(int)type];
			if (pageCount >= maxPages)
			{
				return maxPages - 1;
			}
			else if (pageCount > 0)
			{
				RankPage lastPage = pages[pageCount - 1];
				if (lastPage.Entries.Count < PageSizes[(int)type])
				{
					return pageCount - 1;
				}
				else
				{
					foreach (TopEntry entry in lastPage.Entries)
					{
						if (entry == null)
						{
							return pageCount - 1;
						}
					}
					return pageCount;
				}
			}
			else
			{
				return 0;
			}
		}
	}
	/// <summary>
	/// Index is 1-based. Example: index 8 with 6 per page gives offset 7, page 1, slot 1.
	/// </summary>
	public TopEntry GetEntryByIndex(Range2 type, int index, bool checkLoaded = true)
	{
		if (type < 0 || type >= (Range2)RankPages.Length)
		{
			return null;
		}
		else if (index <= 0)
		{
			return null;
		}
		else
		{
			int offset = index - 1;
			int pageSize = PageSizes[(int)type];
			int page = offset / pageSize;
			int slot = offset % pageSize;
			return this.GetEntryAtPage(type, page, slot, checkLoaded);
		}
	}
	public TopEntry GetEntryAtPage(Range2 type, int page, int slot, bool checkLoaded = true)
	{
		if (type < 0 || type >= (Range2)RankPages.Length)
		{
			return null;
		}
		else if (page < 0)
		{
			return null;
		}
		else if (slot < 0)
		{
			return null;
		}
		else
		{
			List<RankPage> pages;
			pages = RankPages[(int)type];
			int pageCount = pages.Count;
			// With checkLoaded, a page past the end is not created or requested until the last
			// existing page has its Filled flag set.
			if (page >= pageCount)
			{
				if (checkLoaded)
				{
					if (pageCount > 0)
					{
						if (!pages[pageCount - 1].Filled)
						{
							return null;
						}
					}
				}
				// Pads the list so the page index exists; for example, asking for page 4 with two
				// pages adds three.
				int missing = page - pageCount + 1;
				for (int i = 0; i < missing; i++)
				{
					pages.Add(new RankPage());
				}
			}
			RankPage current = pages[page];
			// The stored time is updated before sending, so repeated reads within RefreshIntervals
			// return cached entries without new requests.
			if (GameTime.awh - current.RequestTime > RefreshIntervals[(int)type])
			{
				current.RequestTime = GameTime.awh;
				// Page 0 also sends a board-specific CommandCode.t request before the range
				// request.
				if (page == 0)
				{
					switch (type)
					{
					case Range2.A:
						MonoSingleton<NetMng>.Instance.m_tcpSession.Send(CommandCode.t, new object[] { (byte)4, (byte)0 });
						break;
					case Range2.a:
						MonoSingleton<NetMng>.Instance.m_tcpSession.Send(CommandCode.t, new object[] { (byte)5, (byte)0 });
						break;
					case Range2.B:
						MonoSingleton<NetMng>.Instance.m_tcpSession.Send(CommandCode.t, new object[] { (byte)6, (byte)0 });
						break;
					case Range2.b:
						MonoSingleton<NetMng>.Instance.m_tcpSession.Send(CommandCode.t, new object[] { (byte)0, (byte)0 });
						break;
					case Range2.C:
						MonoSingleton<NetMng>.Instance.m_tcpSession.Send(CommandCode.t, new object[] { (byte)7, (byte)0 });
						break;
					case Range2.c:
						MonoSingleton<NetMng>.Instance.m_tcpSession.Send(CommandCode.t, new object[] { (byte)8, (byte)0 });
						break;
					case Range2.D:
						MonoSingleton<NetMng>.Instance.m_tcpSession.Send(CommandCode.t, new object[] { (byte)12, (byte)0 });
						break;
					case Range2.d:
						MonoSingleton<NetMng>.Instance.m_tcpSession.Send(CommandCode.t, new object[] { (byte)13, (byte)0 });
						break;
					}
				}

				int pageSize = PageSizes[(int)type];
				// Ranks are 1-based and cast to byte. Example: page 2 with 6 per page asks for 13
				// to 18; with 6 per page, only pages 0 to 41 stay within 255.
				byte first = (byte)(page * pageSize + 1);
				byte last = (byte)(first + pageSize - 1);
				MonoSingleton<NetMng>.Instance.m_tcpSession.Send(CommandCode.H, new object[] { (byte)type, first, last });
			}
			// Returns null while the page is empty or still waiting for a reply.
			if (slot < current.Entries.Count)
			{
				return current.Entries[slot];
			}
			else
			{
				return null;
			}
		}
	}
	/// <summary>
	/// Ranks 1 to 3 get fixed strings; every other rank, including 0 and negatives, is formatted
	/// into the general string.
	/// </summary>
	public string GetRankTitle(int rank)
	{
		switch (rank)
		{
		case 1:
			return StringTable.lV();
		case 2:
			return StringTable.lv();
		case 3:
			return StringTable.lW();
		default:
			return string.Format(StringTable.lw(), rank);
		}
	}
	#endregion
	/// <summary>
	/// Each notice carries a kind and a uint value that most cases cut to ushort; counter cases
	/// post ResultCode.k with the board whose display depends on that counter.
	/// </summary>
	private void recvTopNotify(object[] args)
	{
		Level kind = (Level)(byte)args[0];
		uint value = (uint)args[1];
		switch (kind)
		{
		case Level.A:
			RaidClears = (ushort)value;
			MonoSingleton<UIManager>.Instance.sendLocalMsg(ResultCode.UPDATE_TOP, new object[] { Range2.b });
			break;
		case Level.a:
			RaidFails = (ushort)value;
			MonoSingleton<UIManager>.Instance.sendLocalMsg(ResultCode.UPDATE_TOP, new object[] { Range2.b });
			break;
		case Level.B:
			BattleWins = (ushort)value;
			MonoSingleton<UIManager>.Instance.sendLocalMsg(ResultCode.UPDATE_TOP, new object[] { Range2.b });
			break;
		case Level.b:
			BattleLosses = (ushort)value;
			MonoSingleton<UIManager>.Instance.sendLocalMsg(ResultCode.UPDATE_TOP, new object[] { Range2.b });
			break;
		case Level.C:
			HasPendingReward = value != 0;
			MonoSingleton<UIManager>.Instance.sendLocalMsg(ResultCode.UPDATE_TOP, new object[] { Range2.b });
			break;
		case Level.c:
			ushort rank = (ushort)value;
			// A rank of 0 shows a separate tip; otherwise the rank is written in number words
			// before the suffix.
			if (rank == 0)
			{
				MonoSingleton<Text2DMng>.Instance.addText2DTip(StringTable.lX(), 36f);
			}
			else
			{
				MonoSingleton<Text2DMng>.Instance.addText2DTip(NumberFormatter.FormatNumber(rank, NumberFormatter.NumberWordsPrimary) + StringTable.lx(), 36f);
			}
			break;
		case Level.D:
			MonoSingleton<Text2DMng>.Instance.addText2DTip(StringTable.lY(), 36f);
			break;
		case Level.d:
			MonoSingleton<Text2DMng>.Instance.addText2DTip(StringTable.ly(), 28f);
			break;
		case Level.E:
			MonoSingleton<Text2DMng>.Instance.addText2DTip(StringTable.lZ(), 28f);
			break;
		case Level.e:
			ArenaRank = (ushort)value;
			MonoSingleton<UIManager>.Instance.sendLocalMsg(ResultCode.UPDATE_TOP, new object[] { Range2.b });
			break;
		case Level.F:
			ChallengeCount = (ushort)value;
			MonoSingleton<UIManager>.Instance.sendLocalMsg(ResultCode.UPDATE_TOP, new object[] { Range2.A });
			break;
		case Level.f:
			ChallengeLeft = (ushort)value;
			MonoSingleton<UIManager>.Instance.sendLocalMsg(ResultCode.UPDATE_TOP, new object[] { Range2.a });
			break;
		case Level.G:
			GuildRank = (ushort)value;
			MonoSingleton<UIManager>.Instance.sendLocalMsg(ResultCode.UPDATE_TOP, new object[] { Range2.B });
			break;
		case Level.g:
			GuildLevel = (ushort)value;
			MonoSingleton<UIManager>.Instance.sendLocalMsg(ResultCode.UPDATE_TOP, new object[] { Range2.C });
			break;
		case Level.H:
			AbyssAttempts = (ushort)value;
			MonoSingleton<UIManager>.Instance.sendLocalMsg(ResultCode.UPDATE_TOP, new object[] { Range2.c });
			break;
		case Level.h:
			// Stored after amendWithTimeZone, so AbyssRemainingTime compares it against adjusted
			// server time.
			AbyssEndTime = MonoSingleton<NetMng>.Instance.amendWithTimeZone(value);
			MonoSingleton<UIManager>.Instance.sendLocalMsg(ResultCode.UPDATE_TOP, new object[] { Range2.c });
			break;
		case Level.I:
			FreeSlotCount = (ushort)value;
			MonoSingleton<UIManager>.Instance.sendLocalMsg(ResultCode.UPDATE_TOP, new object[] { Range2.c });
			break;
		case Level.i:
			DungeonKeys = (ushort)value;
			MonoSingleton<UIManager>.Instance.sendLocalMsg(ResultCode.UPDATE_TOP, new object[] { Range2.c });
			break;
		case Level.J:
			ServerSyncTime = value;
			MonoSingleton<UIManager>.Instance.sendLocalMsg(ResultCode.UPDATE_TOP, new object[] { Range2.c });
			break;
		case Level.j:
			MonoSingleton<Text2DMng>.Instance.addText2DTip(StringTable.lz(), 28f);
			break;
		case Level.K:
			MonoSingleton<Text2DMng>.Instance.addText2DTip(StringTable.MA(), 28f);
			break;
		case Level.k:
			MonoSingleton<Text2DMng>.Instance.addText2DTip(StringTable.Ma(), 28f);
			break;
		case Level.L:
			DungeonRevives = (ushort)value;
			// A count above 1 is formatted into the tip; 0 or 1 shows the fixed string.
			if (DungeonRevives > 1)
			{
				MonoSingleton<Text2DMng>.Instance.addText2DTip(string.Format(StringTable.MB(), DungeonRevives), 36f);
			}
			else
			{
				MonoSingleton<Text2DMng>.Instance.addText2DTip(StringTable.Mb(), 36f);
			}
			break;
		case Level.l:
			DungeonRevives = 0;
			MonoSingleton<Text2DMng>.Instance.addText2DTip(StringTable.MC(), 36f);
			break;
		case Level.M:
			SeasonPoints = (ushort)value;
			MonoSingleton<UIManager>.Instance.sendLocalMsg(ResultCode.UPDATE_TOP, new object[] { Range2.D });
			break;
		case Level.m:
			SeasonRewards = (ushort)value;
			MonoSingleton<UIManager>.Instance.sendLocalMsg(ResultCode.UPDATE_TOP, new object[] { Range2.d });
			break;
		}
	}
	/// <summary>
	/// The start rank is 1-based; a start of 0 is ignored, and so is a board type outside the eight
	/// boards.
	/// </summary>
	private void recvTopRequestList(object[] args)
	{
		Range2 type = (Range2)(byte)args[0];
		byte start = (byte)args[1];
		TopEntry[] entries = (TopEntry[])args[2];
		if (type >= 0 && type < (Range2)RankPages.Length)
		{
			if (start <= 0)
			{
				return;
			}
			else
			{
				List<RankPage> pages = RankPages[(int)type];
				int pageSize = PageSizes[(int)type];

				// Example: start 5, 10 entries, 6 per page gives offset 4, firstPage 0, firstSlot
				// 4, lastIndex 13, lastPage 2.
				int offset = start - 1;
				int count = entries.Length;
				int firstPage = offset / pageSize;
				int firstSlot = offset % pageSize;
				// With no entries, lastIndex is clamped at 0 or offset-1, so the first page is
				// still cleared, filled with nulls and marked loaded.
				int lastIndex = Mathf.Max(0, offset + count - 1);
				int lastPage = lastIndex / pageSize;

				int pageCount = pages.Count;
				if (lastPage >= pageCount)
				{
					int missing = lastPage - pageCount + 1;
					for (int i = 0; i < missing; i++)
					{
						pages.Add(new RankPage());
					}
				}

				RankPage first = pages[firstPage];
				first.Filled = true;
				// The first page is rebuilt whole, so slots before firstSlot become null even if
				// they held entries. In the example, slots 0 to 3 are null and slots 4 and 5 take
				// entries 0 and 1.
				first.Entries.Clear();
				for (int slot = 0; slot < firstSlot; slot++)
				{
					first.Entries.Add(null);
				}
				for (int slot = firstSlot; slot < pageSize; slot++)
				{
					int entryIndex = slot - firstSlot;
					if (entryIndex < count)
					{
						first.Entries.Add(entries[entryIndex]);
					}
					else
					{
						first.Entries.Add(null);
					}
				}
				for (int pageIndex = firstPage + 1; pageIndex <= lastPage; pageIndex++)
				{
					RankPage page = pages[pageIndex];
					page.Filled = true;
					page.Entries.Clear();
					for (int slot = 0; slot < pageSize; slot++)
					{
						// Skips the entries used on the first page. In the example, page 1 takes
						// entries 2 to 7, and page 2 takes 8 and 9 followed by four nulls.
						int entryIndex = (pageSize - firstSlot) + (pageIndex - (firstPage + 1)) * pageSize + slot;
						if (entryIndex < count)
						{
							page.Entries.Add(entries[entryIndex]);
						}
						else
						{
							page.Entries.Add(null);
						}
					}
				}
				// Tells the UI which board changed, so only that board redraws.
				MonoSingleton<UIManager>.Instance.sendLocalMsg(ResultCode.UPDATE_TOP, new object[] { type });
			}
		}
	}
	/// <summary>
	/// The floor number is 1-based and used as floor-1 into AbyssFloorNames, so it must be within
	/// the loaded floor list for the chat cases.
	/// </summary>
	private void recvAbyssNotify(object[] args)
	{
		Pitch kind = (Pitch)(byte)args[0];
		byte floor = (byte)args[1];
		switch (kind)
		{
		case Pitch.A:
			AbyssCleared = floor > 0;
			break;
		case Pitch.a:
			AbyssRewardIndex = floor;
			break;
		case Pitch.B:
			Singleton<ChatMng>.Instance.AddLocalMessage(ChatChannelText.ChatChannel.A, string.Format(StringTable.Mc(), EquipRecord.Instance.AbyssFloorNames[floor - 1]));
			break;
		case Pitch.b:
			{
				AbyssRewardIndex = floor;
				// The result effect plays only when isSimpleShow is true; the chat line and sound
				// are sent either way.
				if (IBaseUI<UIFight>.isSimpleShow())
				{
					MonoSingleton<UIFight>.Instance.playAbyssResult(StringTable.MD(), floor, NumberFormatter.NumberWordsSecondary);
				}
				Singleton<ChatMng>.Instance.AddLocalMessage(ChatChannelText.ChatChannel.A, string.Format(StringTable.Md(), EquipRecord.Instance.AbyssFloorNames[floor - 1]));
				MonoSingleton<AudioMng>.Instance.playSE(StringTable.ME(), Vector3.zero);
			}
			break;
		case Pitch.C:
			{
				if (IBaseUI<UIFight>.isSimpleShow())
				{
					MonoSingleton<UIFight>.Instance.playAbyssResult(StringTable.Me(), floor, NumberFormatter.NumberWordsTertiary);
				}
				Singleton<ChatMng>.Instance.AddLocalMessage(ChatChannelText.ChatChannel.A, string.Format(StringTable.MF(), EquipRecord.Instance.AbyssFloorNames[floor - 1]));
				MonoSingleton<AudioMng>.Instance.playSE(StringTable.Mf(), Vector3.zero);
			}
			break;
		}
		// Posted after every kind, including ones that match no case.
		MonoSingleton<UIManager>.Instance.sendLocalMsg(ResultCode.T, new object[] { });
	}
	/// <summary>
	/// Replaces the whole list with the received array instead of merging.
	/// </summary>
	private void recvPowerChallengeRecords(object[] args)
	{
		PowerRecords.Clear();
		PowerRecords.AddRange((PowerRecord[])args[0]);
		MonoSingleton<UIManager>.Instance.sendLocalMsg(ResultCode.UPDATE_TOP, new object[] { Range2.c });
	}
	public void onNetProtocol(int code, CommandCode command, object[] args)
	{
		// Every message is dropped while there is no local player, so notices received then do not
		// update any field.
		if (MonoSingleton<SceneMng>.Instance.m_localPlayer == null)
		{
			return;
		}
		switch (command)
		{
		case CommandCode.Top:
			recvTopNotify(args);
			break;
		case CommandCode.QryTop:
			recvTopRequestList(args);
			break;
		case CommandCode.AbysNtf:
			recvAbyssNotify(args);
			break;
		case CommandCode.QryBtl:
			recvPowerChallengeRecords(args);
			break;
		}
	}
	/// <summary>
	/// Required by IProtocolHandler; local messages are ignored.
	/// </summary>
	public void onLocalProtocol(ResultCode code, object[] args)
	{
	}
	#region 调用处的名字
	public int[] m_pageSize
	{
		get { return PageSizes; }
	}
	// 各排行榜上本人的名次（0 = 未上榜），由 recvTopNotify 按榜更新
	public int m_levelPlayerCount
	{
		get { return ChallengeCount; }
	}
	public int m_coinPlayerCount
	{
		get { return ChallengeLeft; }
	}
	public int m_ingotPlayerCount
	{
		get { return GuildRank; }
	}
	public int m_angelPlayerCount
	{
		get { return ArenaRank; }
	}
	public int m_stagePlayerCount
	{
		get { return GuildLevel; }
	}
	public int m_power2PlayerCount
	{
		get { return DungeonKeys; }
	}
	public int m_powerPlayerCount
	{
		get { return SeasonPoints; }
	}
	public void c()
	{
		ResetState();
	}
	public void LoadEquipTypes(StringReader reader)
	{
		LoadDungeonConfig(reader);
	}
	public void LoadInnateSlotLimits(StringReader reader)
	{
		LoadAbyssFloors(reader);
	}
	public string getRankText(int rank)
	{
		return GetRankTitle(rank);
	}
	public TopEntry getTopMember(Range2 type, int page, int slot, bool checkLoaded)
	{
		return GetEntryAtPage(type, page, slot, checkLoaded);
	}
	public bool isCached(Range2 type, int page)
	{
		return IsPageUnlocked(type, page);
	}
	public bool isValidTopPage(Range2 type, int page)
	{
		return CanAccessSlot(type, page);
	}
	#endregion
}
#endregion
}
