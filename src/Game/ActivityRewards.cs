/*
 * Keeps the client-side state of several reward activities and loads the comma-separated tables
 * that go with them. Public Request methods send a command over the TCP session, and four of them
 * skip the send when the same request went out within the last 60 seconds. NetMng later calls
 * onNetProtocol, which passes each reply to a recv handler only while a local player exists. Each
 * handler unboxes the payload into fields and posts a local UI message so views can refresh. A
 * per-weekday schedule cache built from ActivityConfig rows drives chat notices around activity
 * start and end times, and ResetAllActivities returns the server-fed state to its starting values.
 */
using App.Codecs;
using App.Display;
using App.Net;
using StringResources;
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Game
{
	public class ActivityRewards : Singleton<ActivityRewards>, IProtocolHandler
	{
		/// <summary>
		/// Set to zero by clearErnie; IsErnieAvailable needs a nonzero value here.
		/// </summary>
		public byte ernieState;
		/// <summary>
		/// End time already passed through amendWithTimeZone, so it is compared directly with
		/// CurServerTime32.
		/// </summary>
		public uint ernieEndTime;
		public byte ernieResultType;
		public Frame ernieResultPrize;
		public uint ernieResultValue;
		public ushort ernieResultCount;
		/// <summary>
		/// Ten names, one per data row of the reward-name table, first column only.
		/// </summary>
		public string[] rewardNames;
		public byte loginRewardDay;
		public bool loginRewardClaimable;
		/// <summary>
		/// Day of the month of the last login-reward reply. The starting value of -1 never equals a
		/// real day, so the first request always goes out.
		/// </summary>
		public int loginRewardDate;
		public byte onlineDaysState;
		public byte onlineDaysClaimed;
		/// <summary>
		/// Realtime of the last online-days request, used for the 60-second throttle; -999 lies far
		/// enough in the past that the first request passes it.
		/// </summary>
		private float m_onlineDaysLastRequestTime;
		public byte upgradeRewardState;
		private float m_upgradeLastRequestTime;
		public ushort powerRankRewardValue;
		public byte powerRankRewardState;
		private float m_powerRankRequestTime;
		public byte powerRewardState;
		private float m_powerLastRequestTime;
		public byte blessingState;
		public byte blessingClaimed;
		private float m_blessingLastRequestTime;
		public byte everyDayReplenishState;
		private float m_everyDayReplenishRewardLastRequestTime;
		/// <summary>
		/// Today's activity time windows, sorted by start second. UpdateDayWeekActivities removes
		/// windows as they end.
		/// </summary>
		private List<ScheduleEntry> m_listDayAndWeekActivityCache;
		/// <summary>
		/// Number of windows found in progress by the last UpdateDayWeekActivities pass; a change
		/// triggers a UI message.
		/// </summary>
		public int pendingActivityCount;
		/// <summary>
		/// Parallel to levelEnds: row i of the level table gives levelStarts[i] and levelEnds[i].
		/// </summary>
		public List<ushort> levelStarts;
		public List<ushort> levelEnds;
		/// <summary>
		/// Stays null when the config has no such list or the list is empty.
		/// </summary>
		public object[] replenishRewards;
		public Dictionary<string, ActivityHelpCategory> helpEntries;
		public string bannerText;
		/// <summary>
		/// Exactly four entries, filled from the third line of the banner table.
		/// </summary>
		public Endpoint[] rewardSlots;
		/// <summary>
		/// Kept in file order; the VIP lookups below assume Stamp ascends from row to row.
		/// </summary>
		public List<StateRecord> vipLevels;
		public string[] ernieLabels;
		public string[] loginLabels;
		public string[] onlineLabels;
		public string[] powerLabels;
		public uint vipPoints;
		/// <summary>
		/// Bitmask read by IsVipRewardFlagSet, one bit per reward index.
		/// </summary>
		public uint vipRewardFlags;
		/// <summary>
		/// Ten tips, one per ten-level band, filled by LoadFailedTips.
		/// </summary>
		private string[] FailedTips;

		public ActivityRewards()
		{
			this.rewardNames = new string[10];
			this.loginRewardDay = 1;
			this.loginRewardDate = -1;
			// Every throttle timestamp starts at -999 so that the first request of each kind is
			// sent at once.
			this.m_onlineDaysLastRequestTime = -999f;
			this.m_upgradeLastRequestTime = -999f;
			this.m_powerRankRequestTime = -999f;
			this.m_powerLastRequestTime = -999f;
			this.m_blessingLastRequestTime = -999f;
			this.m_everyDayReplenishRewardLastRequestTime = -999f;
			this.m_listDayAndWeekActivityCache = new List<ScheduleEntry>();
			this.levelStarts = new List<ushort>();
			this.levelEnds = new List<ushort>();
			this.helpEntries = new Dictionary<string, ActivityHelpCategory>();
			this.bannerText = string.Empty;
			this.rewardSlots = new Endpoint[4];
			this.vipLevels = new List<StateRecord>();
			this.ernieLabels = new string[]
			{
				StringTable.Hj(), StringTable.HK(), StringTable.Hk(), StringTable.HL(), StringTable.Hl(), StringTable.HM(),
				StringTable.Hm(), StringTable.HN(), StringTable.Hn(), StringTable.HO(), StringTable.Ho()
			};
			this.loginLabels = new string[]
			{
				StringTable.HP(), StringTable.Hp(), StringTable.HQ(), StringTable.Hq(), StringTable.HR(), StringTable.Hr(),
				StringTable.HS(), StringTable.Hs(), StringTable.HT(), StringTable.Ht(), StringTable.HU()
			};
			// Index 0 holds an empty string, so indexes 1 to 10 carry the table text; powerLabels
			// follows the same layout.
			this.onlineLabels = new string[]
			{
				string.Empty, StringTable.Hu(), StringTable.HV(), StringTable.Hv(), StringTable.HW(), StringTable.Hw(),
				StringTable.HX(), StringTable.Hx(), StringTable.HY(), StringTable.Hy(), StringTable.HZ()
			};
			this.powerLabels = new string[]
			{
				string.Empty, StringTable.Hz(), StringTable.hA(), StringTable.ha(), StringTable.hB(), StringTable.hb(),
				StringTable.hC(), StringTable.hc(), StringTable.hD(), StringTable.hd(), StringTable.hE()
			};
			this.FailedTips = new string[10];
			// Registration makes NetMng deliver server replies to onNetProtocol.
			MonoSingleton<NetMng>.Instance.regeditNetEvent(this);
		}

		/// <summary>
		/// Expects three header lines and then ten data rows. It closes the reader when done, so
		/// the caller must not reuse it.
		/// </summary>
		public void LoadRewardNames(StringReader srReader)
		{
			if (null == srReader)
			{
				return;
			}
			srReader.ReadLine();
			srReader.ReadLine();
			srReader.ReadLine();
			for (int i = 0; i < this.rewardNames.Length; i++)
			{
				string[] array = srReader.ReadLine().Split(new char[]
				{
					','
				});
				this.rewardNames[i] = array[0];
			}
			srReader.Close();
		}

		/// <summary>
		/// Clamps at zero so the unsigned subtraction cannot wrap. For example, an end of 1000
		/// gives 10 at time 990 and 0 at time 1010.
		/// </summary>
		public uint ErnieRemainingSeconds()
		{
			uint curServerTime = MonoSingleton<NetMng>.Instance.CurServerTime32;
			if (this.ernieEndTime > curServerTime)
			{
				return this.ernieEndTime - curServerTime;
			}
			return 0u;
		}

		public bool IsErnieAvailable()
		{
			// A uint is never negative, so this is true only when the state is nonzero and the end
			// time has been reached.
			return this.ernieState != 0 && this.ErnieRemainingSeconds() <= 0u;
		}

		private void clearErnie()
		{
			this.ernieState = 0;
			this.ernieEndTime = 0u;
			this.ernieResultType = 0;
			this.ernieResultPrize = Frame.NONE;
			this.ernieResultValue = 0u;
			this.ernieResultCount = 0;
		}

		public void RequestErnieInfo()
		{
			// Not throttled; the reply comes back through onNetProtocol as recvErnieInfo.
			MonoSingleton<NetMng>.Instance.m_tcpSession.Send(CommandCode.NET_ERNIE_INFO, new object[0]);
		}

		private void recvErnieInfo(object[] p)
		{
			// Each element must be boxed with exactly the type cast here, because unboxing a boxed
			// int straight to byte throws InvalidCastException.
			this.ernieState = (byte)p[0];
			this.ernieEndTime = MonoSingleton<NetMng>.Instance.amendWithTimeZone((uint)p[1]);
			MonoSingleton<UIManager>.Instance.sendLocalMsg(ResultCode.NormalActivity_ErnieInfo, new object[0]);
		}

		private void recvErnieResult(object[] p)
		{
			this.ernieResultType = (byte)p[0];
			// The prize arrives as a boxed ushort and is unboxed first, then converted to Frame.
			this.ernieResultPrize = (Frame)((ushort)p[1]);
			this.ernieResultValue = (uint)p[2];
			this.ernieResultCount = (ushort)p[3];
			MonoSingleton<UIManager>.Instance.sendLocalMsg(ResultCode.NormalActivity_ErnieResult, new object[0]);
		}

		private void clearLoginReward()
		{
			this.loginRewardDay = 1;
			this.loginRewardClaimable = false;
			this.loginRewardDate = -1;
		}

		public void RequestLoginReward()
		{
			// Sends at most one request per calendar day once a reply has set loginRewardDate.
			// Only the day of the month is compared, so the same day number in the next month
			// counts as the same day.
			if (this.loginRewardDate != DateTime.Today.Day)
			{
				MonoSingleton<NetMng>.Instance.m_tcpSession.Send(CommandCode.NET_LOGIN_REWARD, new object[]
				{
					(byte)0
				});
			}
		}

		private void recvLoginRewardInfo(object[] p)
		{
			this.loginRewardDay = (byte)p[0];
			this.loginRewardClaimable = (bool)p[1];
			// The local date is stamped on receipt, not when the request is sent, so repeated
			// requests keep going out until a reply arrives.
			this.loginRewardDate = DateTime.Today.Day;
			MonoSingleton<UIManager>.Instance.sendLocalMsg(ResultCode.NormalActivity_LoginReward, new object[0]);
		}

		private void clearOnlineDaysReward()
		{
			this.onlineDaysState = 0;
			this.onlineDaysClaimed = 0;
			this.m_onlineDaysLastRequestTime = -999f;
		}

		public void RequestOnlineDaysReward()
		{
			// Throttle example: after a request at 100 s, a call at 150 s sends nothing because 50
			// is not over 60, while a call at 161 s sends.
			if (GameTime.realtimeSinceStartup - this.m_onlineDaysLastRequestTime > 60f)
			{
				// The timestamp is updated before the send, so an unanswered request still blocks
				// retries for 60 seconds.
				this.m_onlineDaysLastRequestTime = GameTime.realtimeSinceStartup;
				MonoSingleton<NetMng>.Instance.m_tcpSession.Send(CommandCode.NET_ONLINE_DAYS_REWARD, new object[]
				{
					(byte)0
				});
			}
		}

		private void recvOnlineDaysReward(object[] p)
		{
			this.onlineDaysState = (byte)p[0];
			this.onlineDaysClaimed = (byte)p[1];
			MonoSingleton<UIManager>.Instance.sendLocalMsg(ResultCode.NormalActivity_OnlineDaysReward, new object[0]);
		}

		private void clearUpgradeReward()
		{
			this.upgradeRewardState = 0;
			this.m_upgradeLastRequestTime = -999f;
		}

		public void RequestUpgradeReward(bool isForce = false)
		{
			// isForce skips the time check but still resets the timestamp, so the next unforced
			// call waits a full 60 seconds.
			if (isForce || GameTime.realtimeSinceStartup - this.m_upgradeLastRequestTime > 60f)
			{
				this.m_upgradeLastRequestTime = GameTime.realtimeSinceStartup;
				MonoSingleton<NetMng>.Instance.m_tcpSession.Send(CommandCode.NET_UPGRADE_REWARD, new object[]
				{
					(byte)0
				});
			}
		}

		private void recvUpgradeReward(object[] p)
		{
			this.upgradeRewardState = (byte)p[0];
			MonoSingleton<UIManager>.Instance.sendLocalMsg(ResultCode.NormalActivity_UpgradeReward, new object[0]);
		}

		private void clearPowerRankReward()
		{
			this.powerRankRewardValue = 0;
			this.powerRankRewardState = 0;
			this.m_powerRankRequestTime = -999f;
		}

		public void RequestPowerRankReward()
		{
			if (GameTime.realtimeSinceStartup - this.m_powerRankRequestTime > 60f)
			{
				this.m_powerRankRequestTime = GameTime.realtimeSinceStartup;
				MonoSingleton<NetMng>.Instance.m_tcpSession.Send(CommandCode.NET_POWERRANK_REWARD, new object[]
				{
					(byte)0
				});
			}
		}

		private void recvPowerRankReward(object[] p)
		{
			this.powerRankRewardValue = (ushort)p[0];
			this.powerRankRewardState = (byte)p[1];
			MonoSingleton<UIManager>.Instance.sendLocalMsg(ResultCode.NormalActivity_PowerRankReward, new object[0]);
		}

		private void clearPowerReward()
		{
			this.powerRewardState = 0;
			this.m_powerLastRequestTime = -999f;
		}

		public void RequestPowerReward(bool isForce = false)
		{
			if (isForce || GameTime.realtimeSinceStartup - this.m_powerLastRequestTime > 60f)
			{
				this.m_powerLastRequestTime = GameTime.realtimeSinceStartup;
				MonoSingleton<NetMng>.Instance.m_tcpSession.Send(CommandCode.NET_POWER_REWARD, new object[]
				{
					(byte)0
				});
			}
		}

		private void recvPowerReward(object[] p)
		{
			this.powerRewardState = (byte)p[0];
			MonoSingleton<UIManager>.Instance.sendLocalMsg(ResultCode.NormalActivity_PowerReward, new object[0]);
		}

		private void clearBlessing()
		{
			this.blessingState = 0;
			this.blessingClaimed = 0;
			this.m_blessingLastRequestTime = -999f;
		}

		public void RequestBlessingReward(bool isForce = false)
		{
			if (isForce || GameTime.realtimeSinceStartup - this.m_blessingLastRequestTime > 60f)
			{
				this.m_blessingLastRequestTime = GameTime.realtimeSinceStartup;
				MonoSingleton<NetMng>.Instance.m_tcpSession.Send(CommandCode.NET_E_BLESSING, new object[]
				{
					(byte)0
				});
			}
		}

		private void recvBlessing(object[] p)
		{
			this.blessingState = (byte)p[0];
			this.blessingClaimed = (byte)p[1];
			MonoSingleton<UIManager>.Instance.sendLocalMsg(ResultCode.NormalActivity_Blessing, new object[0]);
		}

		private void clearEveryDayReplenishReward()
		{
			this.everyDayReplenishState = 0;
			this.m_everyDayReplenishRewardLastRequestTime = -999f;
		}

		public void RequestEveryDayReplenishReward(bool isForce = false)
		{
			if (isForce || GameTime.realtimeSinceStartup - this.m_everyDayReplenishRewardLastRequestTime > 60f)
			{
				this.m_everyDayReplenishRewardLastRequestTime = GameTime.realtimeSinceStartup;
				MonoSingleton<NetMng>.Instance.m_tcpSession.Send(CommandCode.NET_ACT_EVERYDAYRP, new object[]
				{
					(byte)0
				});
			}
		}

		private void recvEveryDayReplenishReward(object[] p)
		{
			this.everyDayReplenishState = (byte)p[0];
			MonoSingleton<UIManager>.Instance.sendLocalMsg(ResultCode.NormalActivity_EveryDayReplenishReward, new object[0]);
		}

		private void recvActivationPackage(object[] p)
		{
			Phase packageType = (Phase)((byte)p[0]);
			// Only these four package types show a tip; any other value is ignored.
			switch (packageType)
			{
			case Phase.DICE:
				MonoSingleton<Text2DMng>.Instance.addText2DTip(StringTable.he(), 28f);
				break;
			case Phase.INJORT:
				MonoSingleton<Text2DMng>.Instance.addText2DTip(StringTable.hF(), 28f);
				break;
			case Phase.GOLD:
				MonoSingleton<Text2DMng>.Instance.addText2DTip(StringTable.hf(), 28f);
				break;
			case Phase.RAM:
				MonoSingleton<Text2DMng>.Instance.addText2DTip(StringTable.hG(), 28f);
				break;
			}
		}

		/// <summary>
		/// Counts cached windows in one group's id block that are running now. The parameter is
		/// mapped to ids the same way as the group ids in checkDayAndWeekActivityCache.
		/// </summary>
		public int CountActiveActivities(ushort dayOfWeek)
		{
			int activeCount = 0;
			// Rebuilds the cache first if the weekday has changed.
			this.checkDayAndWeekActivityCache();
			// Example: a value of 51 covers ids 101 to 150, and 52 covers ids 151 to 200.
			int firstId = 101 + (dayOfWeek - 51) * 50;
			int lastId = firstId + 50;
			uint curServerDaySeconds = MonoSingleton<NetMng>.Instance.curServerDaySeconds;
			for (int i = 0, count = this.m_listDayAndWeekActivityCache.Count; i < count; i++)
			{
				ScheduleEntry entry = this.m_listDayAndWeekActivityCache[i];
				if (entry.Id >= firstId && entry.Id < lastId)
				{
					uint startSeconds = Convert.ToUInt32(entry.Period.Start.TotalSeconds);
					uint endSeconds = Convert.ToUInt32(entry.Period.End.TotalSeconds);
					// Both bounds are strict, so a window is not counted during its exact start or
					// end second.
					if (curServerDaySeconds > startSeconds && curServerDaySeconds < endSeconds)
					{
						activeCount++;
					}
				}
			}
			return activeCount;
		}

		public void UpdateDayWeekActivities()
		{
			// Kept so a UI message is sent only when the in-progress count actually changes.
			int previousCount = this.pendingActivityCount;
			this.pendingActivityCount = 0;
			this.checkDayAndWeekActivityCache();
			uint curServerDaySeconds = MonoSingleton<NetMng>.Instance.curServerDaySeconds;
			for (int i = 0, count = this.m_listDayAndWeekActivityCache.Count; i < count; i++)
			{
				ScheduleEntry entry = this.m_listDayAndWeekActivityCache[i];
				uint startSeconds = Convert.ToUInt32(entry.Period.Start.TotalSeconds);
				uint endSeconds = Convert.ToUInt32(entry.Period.End.TotalSeconds);
				// A window that does not end after its start is logged and skipped.
				if (endSeconds <= startSeconds)
				{
					Log.LogInfo(Rate.Info, StringTable.hg() + entry.Id);
				}
				else if (curServerDaySeconds < startSeconds)
				{
					uint secondsToStart = startSeconds - curServerDaySeconds;
					// The cache is sorted by start, so every later entry also starts more than 600
					// seconds away and the loop can stop.
					if (secondsToStart > 600u)
					{
						break;
					}
					// Countdown notices fire only when a call lands on exactly 600, 300, 180 or 60
					// seconds before the start. IsRepeat stops a second notice when the method
					// runs several times within that second.
					switch (secondsToStart)
					{
					case 600u:
						if (!entry.IsRepeat)
						{
							ActivityConfig config = Singleton<TableLoader>.Instance.GetRow<ActivityConfig>((ushort)entry.Id);
							Singleton<ChatMng>.Instance.AddLocalMessage(ChatChannelText.ChatChannel.MIRACLE, string.Format(StringTable.hH(), config.name));
							entry.IsRepeat = true;
							entry.StartOffset++;
						}
						break;
					case 300u:
						if (!entry.IsRepeat)
						{
							ActivityConfig config = Singleton<TableLoader>.Instance.GetRow<ActivityConfig>((ushort)entry.Id);
							Singleton<ChatMng>.Instance.AddLocalMessage(ChatChannelText.ChatChannel.MIRACLE, string.Format(StringTable.hh(), config.name));
							entry.IsRepeat = true;
							entry.StartOffset++;
						}
						break;
					case 180u:
						if (!entry.IsRepeat)
						{
							ActivityConfig config = Singleton<TableLoader>.Instance.GetRow<ActivityConfig>((ushort)entry.Id);
							Singleton<ChatMng>.Instance.AddLocalMessage(ChatChannelText.ChatChannel.MIRACLE, string.Format(StringTable.hI(), config.name));
							entry.IsRepeat = true;
							entry.StartOffset++;
						}
						break;
					case 60u:
						if (!entry.IsRepeat)
						{
							ActivityConfig config = Singleton<TableLoader>.Instance.GetRow<ActivityConfig>((ushort)entry.Id);
							Singleton<ChatMng>.Instance.AddLocalMessage(ChatChannelText.ChatChannel.MIRACLE, string.Format(StringTable.hi(), config.name));
							entry.IsRepeat = true;
							entry.StartOffset++;
						}
						break;
					// Any non-milestone second clears IsRepeat so the next milestone can post its
					// notice.
					default:
						entry.IsRepeat = false;
						break;
					}
				}
				else if (curServerDaySeconds == startSeconds)
				{
					// Start notice, posted once during the start second. The help view is
					// refreshed if it is currently shown.
					if (!entry.IsRepeat)
					{
						ActivityConfig config = Singleton<TableLoader>.Instance.GetRow<ActivityConfig>((ushort)entry.Id);
						Singleton<ChatMng>.Instance.AddLocalMessage(ChatChannelText.ChatChannel.MIRACLE, string.Format(StringTable.hJ(), config.name));
						entry.IsRepeat = true;
						entry.StartOffset++;
						if (IBaseUI<UIActivityHelp>.isSimpleShow())
						{
							MonoSingleton<UIActivityHelp>.Instance.resetDayAndWeekActivityExternal();
						}
					}
				}
				else if (curServerDaySeconds < endSeconds)
				{
					// Every window between its start and end second counts as pending, whether or
					// not a notice goes out.
					this.pendingActivityCount++;
					// Posts a single running notice for a window shorter than one day (86400 s)
					// when no earlier notice has touched StartOffset. This covers windows that
					// were already open when the cache was built.
					if (entry.StartOffset == 0 && endSeconds - startSeconds < 86400u)
					{
						ActivityConfig config = Singleton<TableLoader>.Instance.GetRow<ActivityConfig>((ushort)entry.Id);
						Singleton<ChatMng>.Instance.AddLocalMessage(ChatChannelText.ChatChannel.MIRACLE, string.Format(StringTable.hj(), config.name));
						entry.StartOffset++;
					}
					uint secondsToEnd = endSeconds - curServerDaySeconds;
					// In the last five minutes a notice goes out at exactly 300 seconds left, and
					// IsRepeat is cleared on the seconds after that.
					if (secondsToEnd <= 300u)
					{
						if (secondsToEnd == 300u)
						{
							if (!entry.IsRepeat)
							{
								ActivityConfig config = Singleton<TableLoader>.Instance.GetRow<ActivityConfig>((ushort)entry.Id);
								Singleton<ChatMng>.Instance.AddLocalMessage(ChatChannelText.ChatChannel.MIRACLE, string.Format(StringTable.hK(), config.name));
								entry.IsRepeat = true;
								entry.StartOffset++;
							}
						}
						else
						{
							entry.IsRepeat = false;
						}
					}
				}
				else
				{
					// The window has ended: an end notice is posted and the entry is dropped from
					// the cache.
					ActivityConfig config = Singleton<TableLoader>.Instance.GetRow<ActivityConfig>((ushort)entry.Id);
					Singleton<ChatMng>.Instance.AddLocalMessage(ChatChannelText.ChatChannel.MIRACLE, string.Format(StringTable.hk(), config.name));
					// count and i are decremented so the loop visits the element that shifted into
					// this index.
					this.m_listDayAndWeekActivityCache.RemoveAt(i);
					count--;
					i--;
					if (IBaseUI<UIActivityHelp>.isSimpleShow())
					{
						MonoSingleton<UIActivityHelp>.Instance.resetDayAndWeekActivityExternal();
					}
				}
			}
			// The count is compared with its value at entry, so the UI only hears about real
			// changes.
			if (previousCount != this.pendingActivityCount)
			{
				MonoSingleton<UIManager>.Instance.sendLocalMsg(ResultCode.NormalActivity_DayAndWeekActivityCount, new object[0]);
			}
		}

		private void checkDayAndWeekActivityCache()
		{
			DayOfWeek curClientDayOfWeek = MonoSingleton<NetMng>.Instance.curClientDayOfWeek;
			uint curServerDaySeconds = MonoSingleton<NetMng>.Instance.curServerDaySeconds;
			// The weekday of the first entry marks the day the cache was built for. An empty cache
			// is rebuilt on every call.
			if (this.m_listDayAndWeekActivityCache.Count > 0 && this.m_listDayAndWeekActivityCache[0].Weekday == curClientDayOfWeek)
			{
				return;
			}
			this.clearDayAndWeekActivity();
			// Group rows start at id 51 and are read in order; the first missing group ends the
			// scan.
			for (ushort groupId = 51; groupId <= 100; groupId++)
			{
				if (!Singleton<TableLoader>.Instance.HasRow<ActivityConfig>(groupId))
				{
					break;
				}
				// Each group owns a block of 50 activity ids. Example: group 53 owns ids 201 to
				// 250.
				int firstId = 101 + (groupId - 51) * 50;
				int lastId = firstId + 50;
				for (int activityId = firstId; activityId < lastId; activityId++)
				{
					// The ids of a group must be contiguous, because the first missing id ends
					// that group.
					if (!Singleton<TableLoader>.Instance.HasRow<ActivityConfig>((ushort)activityId))
					{
						break;
					}
					ActivityConfig config = Singleton<TableLoader>.Instance.GetRow<ActivityConfig>((ushort)activityId);
					List<DayOfWeek> listDayOfWeeks = config.getListDayOfWeeks();
					// An empty weekday list means the activity runs every day; otherwise today
					// must be in the list.
					if (listDayOfWeeks.Count != 0 && !listDayOfWeeks.Contains(curClientDayOfWeek))
					{
						continue;
					}
					List<TimeRange> activityTimeList = config.getActivityTimeList();
					foreach (TimeRange activityTime in activityTimeList)
					{
						this.addDayAndWeekActivityCache((ushort)activityId, curClientDayOfWeek, curServerDaySeconds, activityTime);
					}
				}
			}
			// Sorted ascending by start second, which the early break in UpdateDayWeekActivities
			// relies on. List.Sort is not stable, so windows with equal starts may come out in any
			// order.
			this.m_listDayAndWeekActivityCache.Sort(delegate(ScheduleEntry first, ScheduleEntry second)
			{
				uint firstStart = Convert.ToUInt32(first.Period.Start.TotalSeconds);
				uint secondStart = Convert.ToUInt32(second.Period.Start.TotalSeconds);
				if (firstStart < secondStart)
				{
					return -1;
				}
				if (firstStart > secondStart)
				{
					return 1;
				}
				return 0;
			});
		}

		private void addDayAndWeekActivityCache(ushort id, DayOfWeek dayOfWeek, uint curServerSeconds, TimeRange activityTime)
		{
			// Windows that have already ended today are not cached. Example: a window ending at
			// 3600 s is skipped at 3600 s or later.
			if (curServerSeconds >= Convert.ToUInt32(activityTime.End.TotalSeconds))
			{
				return;
			}
			this.m_listDayAndWeekActivityCache.Add(new ScheduleEntry
			{
				Id = id,
				Weekday = dayOfWeek,
				Period = activityTime
			});
		}

		private void clearDayAndWeekActivity()
		{
			this.m_listDayAndWeekActivityCache.Clear();
		}

		public void LoadActivityLevels(StringReader srReader)
		{
			// Cleared before the null check, so a null reader leaves both tables empty.
			this.levelStarts.Clear();
			this.levelEnds.Clear();
			if (null == srReader)
			{
				return;
			}
			srReader.ReadLine();
			for (;;)
			{
				string text = srReader.ReadLine();
				if (text == null)
				{
					break;
				}
				// After the header line, blank lines and lines starting with '#' are skipped; the
				// other lines need at least two comma-separated columns.
				if (!string.IsNullOrEmpty(text))
				{
					if (text[0] != '#')
					{
						string[] array = text.Split(new char[]
						{
							','
						});
						this.levelStarts.Add((ushort)GameTime.ParseInt(array[0]));
						this.levelEnds.Add((ushort)GameTime.ParseInt(array[1]));
					}
				}
			}
			srReader.Close();
		}

		/// <summary>
		/// Picks the first row whose start is no larger than the level gap, so rows must run from
		/// the largest start to the smallest. If the gap matches the first row, that row's end
		/// value is returned as is. For a later row, the result lies between this row's end and the
		/// previous row's end, using Mathf.Lerp, which clamps progress to between 0 and 1. Example:
		/// with rows (10,100) and (5,50) and a gap of 7, row 1 matches and the progress comes from
		/// CalcProgress(2, 5).
		/// </summary>
		public ushort InterpolateReward(byte nowPowerLevel, byte nextPowerLevel)
		{
			if (nowPowerLevel < nextPowerLevel)
			{
				ushort levelGap = (ushort)(nextPowerLevel - nowPowerLevel);
				for (int i = 0; i < this.levelStarts.Count; i++)
				{
					ushort levelStart = this.levelStarts[i];
					ushort levelEnd = this.levelEnds[i];
					if (levelGap >= levelStart)
					{
						if (i > 0)
						{
							ushort previousStart = this.levelStarts[i - 1];
							ushort previousEnd = this.levelEnds[i - 1];
							float progress = GameTime.CalcProgress((float)(levelGap - levelStart), (float)(previousStart - levelStart));
							return (ushort)Mathf.Lerp((float)levelEnd, (float)previousEnd, progress);
						}
						return levelEnd;
					}
				}
			}
			// Returns 0 when the next level is not above the current one, or when no row's start
			// is reached.
			return 0;
		}

		public void LoadActivityConfig(Dictionary<string, object> data)
		{
			// Both outputs are reset first so that a reload does not keep old entries.
			this.replenishRewards = null;
			this.helpEntries.Clear();
			if (data.ContainsKey(StringTable.GetString171()))
			{
				List<object> list = (List<object>)data[StringTable.GetString171()];
				int count = list.Count;
				if (count > 0)
				{
					// Each entry is a dictionary whose two fields are turned into a formatted link
					// string.
					this.replenishRewards = new object[count];
					for (int i = 0; i < count; i++)
					{
						Dictionary<string, object> dictionary = (Dictionary<string, object>)list[i];
						this.replenishRewards[i] = Singleton<LinkTextFormatter>.Instance.FormatLink(Rung.Activity, GameTime.GetValue(dictionary, StringTable.GetString172()), GameTime.GetValue(dictionary, StringTable.GetString117()), string.Empty);
					}
				}
			}
			if (data.ContainsKey(StringTable.hL()))
			{
				List<object> categories = (List<object>)data[StringTable.hL()];
				foreach (object current in categories)
				{
					ActivityHelpCategory activityHelpCategory = new ActivityHelpCategory();
					Dictionary<string, object> categoryData = (Dictionary<string, object>)current;
					activityHelpCategory.id = GameTime.GetValue(categoryData, StringTable.hl());
					// The content list is read with the indexer, so a category without it throws
					// KeyNotFoundException.
					List<object> contents = (List<object>)categoryData[StringTable.hM()];
					foreach (object content in contents)
					{
						Dictionary<string, object> contentData = (Dictionary<string, object>)content;
						ActivityHelpCategory.ActivityHelpContent item = new ActivityHelpCategory.ActivityHelpContent();
						item.contName = GameTime.GetValue(contentData, StringTable.GetString117());
						item.content = GameTime.GetValue(contentData, StringTable.GetString180());
						activityHelpCategory.content.Add(item);
					}
					// Dictionary.Add throws on a duplicate category id.
					this.helpEntries.Add(activityHelpCategory.id, activityHelpCategory);
				}
			}
		}

		private void clearHelpDict()
		{
		}

		public void LoadBannerInfo(StringReader srReader)
		{
			if (null == srReader)
			{
				return;
			}
			srReader.ReadLine();
			// The second line is the banner text and the third line holds at least four
			// comma-separated endpoints.
			this.bannerText = srReader.ReadLine();
			string[] array = srReader.ReadLine().Split(new char[]
			{
				','
			});
			this.rewardSlots[0] = Endpoint.Parse(array[0]);
			this.rewardSlots[1] = Endpoint.Parse(array[1]);
			this.rewardSlots[2] = Endpoint.Parse(array[2]);
			this.rewardSlots[3] = Endpoint.Parse(array[3]);
			srReader.Close();
		}

		public void LoadVipLevels(StringReader srReader)
		{
			// Cleared first, so a null reader leaves no VIP levels. Each data row needs at least
			// ten columns.
			this.vipLevels.Clear();
			if (null == srReader)
			{
				return;
			}
			srReader.ReadLine();
			for (;;)
			{
				string text = srReader.ReadLine();
				if (text == null)
				{
					break;
				}
				if (!string.IsNullOrEmpty(text))
				{
					if (text[0] != '#')
					{
						string[] array = text.Split(new char[]
						{
							','
						});
						StateRecord record = new StateRecord();
						record.Kind = (byte)GameTime.ParseInt(array[0]);
						record.Stamp = (uint)GameTime.ParseInt(array[1]);
						record.Code = (ushort)GameTime.ParseInt(array[2]);
						record.Level = (byte)GameTime.ParseInt(array[3]);
						record.Slot = (byte)GameTime.ParseInt(array[4]);
						record.IsLocked = GameTime.ParseBool(array[5]);
						record.IsHidden = GameTime.ParseBool(array[6]);
						record.IsNew = GameTime.ParseBool(array[7]);
						// The extra endpoint always uses the GOLD group, with its packed value
						// taken from column 8.
						record.Extra = new Endpoint();
						record.Extra.Group = Priority2.GOLD;
						record.Extra.Packed = (uint)GameTime.ParseInt(array[8]);
						record.Tag = array[9];
						this.vipLevels.Add(record);
					}
				}
			}
			srReader.Close();
		}

		private void clearVip()
		{
			this.vipPoints = 0u;
			this.vipRewardFlags = 0u;
		}

		/// <summary>
		/// Returns the last row whose Stamp is covered by vipPoints, stopping at the first row
		/// above it. Example: with stamps 0, 100 and 500 and 120 points, the result is the 100 row.
		/// Returns null when the list is empty or its first Stamp exceeds the points.
		/// </summary>
		public StateRecord GetCurrentVipLevel()
		{
			StateRecord result = null;
			for (int i = 0; i < this.vipLevels.Count; i++)
			{
				if (this.vipLevels[i].Stamp <= this.vipPoints)
				{
					result = this.vipLevels[i];
				}
				else
				{
					break;
				}
			}
			return result;
		}

		/// <summary>
		/// Returns the first row above the current points, or null once the highest row is reached.
		/// </summary>
		public StateRecord GetNextVipLevel()
		{
			for (int i = 0; i < this.vipLevels.Count; i++)
			{
				if (this.vipLevels[i].Stamp > this.vipPoints)
				{
					return this.vipLevels[i];
				}
			}
			return null;
		}

		public int GetVipTier()
		{
			StateRecord currentVip = this.GetCurrentVipLevel();
			if (currentVip != null)
			{
				return (int)currentVip.Kind;
			}
			return 0;
		}

		public bool IsVipRewardFlagSet(int index)
		{
			// C# masks an int shift count to five bits, so index 32 tests the same bit as index 0.
			return ((long)this.vipRewardFlags & (1 << index)) > 0L;
		}

		private void recvTotalReplenish(object[] p)
		{
			this.vipPoints = (uint)p[0];
			MonoSingleton<UIManager>.Instance.sendLocalMsg(ResultCode.NormalActivity_TotalReplenish, new object[0]);
			// vipPoints must be stored before GetVipTier runs, because the tier is recomputed from
			// it for the selected role.
			RoleInfoSync roleEntry = Singleton<SceneRoleManager>.Instance.GetRoleEntry(Singleton<SceneRoleManager>.Instance.selectedRoleKey, true);
			roleEntry.Data.vipLevel = (byte)this.GetVipTier();
			// The role data is pushed to its owner only when the entry has one.
			if (null != roleEntry.Owner)
			{
				roleEntry.Owner.updateRoleInfo(roleEntry.Data);
			}
			MonoSingleton<UIManager>.Instance.sendLocalMsg(ResultCode.NormalActivity_recvActivationRecords, new object[0]);
		}

		private void recvVIPRewardRecvFlags(object[] p)
		{
			this.vipRewardFlags = (uint)p[0];
			MonoSingleton<UIManager>.Instance.sendLocalMsg(ResultCode.NormalActivity_vipRewardRecvFlags, new object[0]);
		}

		public void LoadFailedTips(StringReader srReader)
		{
			if (null == srReader)
			{
				return;
			}
			srReader.ReadLine();
			// Reads one header line and then ten rows, keeping the second column of each.
			for (int i = 0; i < 10; i++)
			{
				this.FailedTips[i] = srReader.ReadLine().Split(new char[]
				{
					','
				})[1];
			}
			srReader.Close();
		}

		public string GetFailedTip()
		{
			Player localPlayer = MonoSingleton<SceneMng>.Instance.m_localPlayer;
			if (null != localPlayer)
			{
				// Level bands of ten map to tips. Example: level 35 first satisfies 35 <= 40 when
				// i is 4, so FailedTips[3] is returned; above level 100 the result is empty.
				for (int i = 1; i <= 10; i++)
				{
					if ((int)localPlayer.m_roleInfo.info.level <= i * 10)
					{
						return this.FailedTips[i - 1];
					}
				}
			}
			return string.Empty;
		}

		public void ShowFailedTip()
		{
			string tipMsg = this.GetFailedTip();
			if (!string.IsNullOrEmpty(tipMsg))
			{
				// The shared message box is reset, set up for one OK button with left-aligned
				// content, and shown. Nothing is shown when no tip applies.
				UIMsgbox.Instance.reset();
				UIMsgbox.Instance.style = UIMsgbox.MsgboxStyle.ONE_OK_BTN;
				UIMsgbox.Instance.strContent = tipMsg;
				UIMsgbox.Instance.monopolize = false;
				UIMsgbox.Instance.contentLeft = true;
				UIMsgbox.Instance.contentLineWidth = 0;
				UIMsgbox.Instance.contentFontSize = 22f;
				UIMsgbox.Instance.destoryWhenLoading = true;
				IBaseUI<UIMsgbox>.simpleShow(new object[0]);
			}
		}

		/// <summary>
		/// Returns the server-fed state and the schedule cache to their starting values. Data
		/// loaded by the Load methods, such as names, levels, the banner, VIP rows and tips, is
		/// left as is.
		/// </summary>
		public void ResetAllActivities()
		{
			this.clearErnie();
			this.clearLoginReward();
			this.clearOnlineDaysReward();
			this.clearUpgradeReward();
			this.clearPowerRankReward();
			this.clearPowerReward();
			this.clearBlessing();
			this.clearEveryDayReplenishReward();
			this.clearDayAndWeekActivity();
			this.clearHelpDict();
			this.clearVip();
		}

		public void onNetProtocol(int source, CommandCode cmdcode, object[] p)
		{
			// Every reply is dropped while no local player exists, so state is only stored during
			// play.
			if (null == MonoSingleton<SceneMng>.Instance.m_localPlayer)
			{
				return;
			}
			switch (cmdcode)
			{
			case CommandCode.NET_ERNIE_INFO:
				this.recvErnieInfo(p);
				break;
			case CommandCode.NET_ERNIE_RESULT:
				this.recvErnieResult(p);
				break;
			case CommandCode.NET_TOTAL_REPLENISH:
				this.recvTotalReplenish(p);
				break;
			case CommandCode.NET_VIP_REWARD_RECV_FLAGS:
				this.recvVIPRewardRecvFlags(p);
				break;
			case CommandCode.NET_LOGIN_REWARD:
				this.recvLoginRewardInfo(p);
				break;
			case CommandCode.NET_ONLINE_DAYS_REWARD:
				this.recvOnlineDaysReward(p);
				break;
			case CommandCode.NET_UPGRADE_REWARD:
				this.recvUpgradeReward(p);
				break;
			case CommandCode.NET_POWERRANK_REWARD:
				this.recvPowerRankReward(p);
				break;
			case CommandCode.NET_POWER_REWARD:
				this.recvPowerReward(p);
				break;
			case CommandCode.NET_E_BLESSING:
				this.recvBlessing(p);
				break;
			case CommandCode.NET_ACT_EVERYDAYRP:
				this.recvEveryDayReplenishReward(p);
				break;
			case CommandCode.NET_ACTIVATION_PACKAGE:
				this.recvActivationPackage(p);
				break;
			}
		}

		public void onLocalProtocol(ResultCode cmdcode, object[] p)
		{
		}
	}
}
