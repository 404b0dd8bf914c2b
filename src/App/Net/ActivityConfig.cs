/*
 * Decides whether an activity is open now from two table strings. DayText lists weekdays and
 * TimeText lists daily windows. Both are parsed again on every read. IsOpenNow compares them with
 * the client's weekday and the server's seconds-of-day value.
 */
using System;
using System.Collections.Generic;
using App.Codecs;
using App.Display;
using StringResources;

namespace App.Net
{
	public class ActivityConfig
	{
		public ushort Id;
		public string Name;
		public bool IsActive;
		public string Days;
		// 奖励页读的 "标题:物品;…" 与日常活动的时间段是同一列（loadActivityHelpTable 第 3 列写 TimeText）
		public string Times { get { return TimeText; } set { TimeText = value; } }
		public byte StartHour;
		public byte EndHour;
		public Endpoint Effect;
		// 开放的星期：表格第 2 列，loadActivityHelpTable 经 GameTime.ParseField 按一个数写进 OpenDays；0（空列）为每天
		public string DayText { get { return OpenDays == Game.Group.First ? string.Empty : ((byte)OpenDays).ToString(); } }
		public string TimeText;
		public ConditionFactory Source;

		public List<DayOfWeek> GetDays
		{
			get
			{
				List<DayOfWeek> days = new List<DayOfWeek>();
				if (!string.IsNullOrEmpty(DayText))
				{
					// Maps 1 to Monday through 7 to Sunday, so "6:7" gives Saturday and Sunday;
					// any other number is logged with the Id and skipped.
					string[] parts = DayText.Split(':');
					foreach (string part in parts)
					{
						switch (GameTime.ParseInt(part))
						{
							case 1:
								days.Add(DayOfWeek.Monday);
								break;
							case 2:
								days.Add(DayOfWeek.Tuesday);
								break;
							case 3:
								days.Add(DayOfWeek.Wednesday);
								break;
							case 4:
								days.Add(DayOfWeek.Thursday);
								break;
							case 5:
								days.Add(DayOfWeek.Friday);
								break;
							case 6:
								days.Add(DayOfWeek.Saturday);
								break;
							case 7:
								days.Add(DayOfWeek.Sunday);
								break;
							default:
								Log.LogInfo(Rate.Config, StringTable.InvalidDayText() + Id);
								break;
						}
					}
				}
				return days;
			}
		}

		public List<TimeRange> GetTimeRanges
		{
			get
			{
				List<TimeRange> ranges = new List<TimeRange>();
				if (!string.IsNullOrEmpty(TimeText))
				{
					string[] parts = TimeText.Split(';');
					foreach (string part in parts)
					{
						// Each ';' group must be "start-end" in TimeSpan.Parse form, such as
						// "08:00-10:30".
						string[] bounds = part.Split('-');
						TimeRange range = new TimeRange();
						range.Start = TimeSpan.Parse(bounds[0]);
						range.End = TimeSpan.Parse(bounds[1]);
						ranges.Add(range);
					}
				}
				return ranges;
			}
		}

		public bool IsOpenNow
		{
			get
			{
				List<DayOfWeek> days = GetDays;
				// An empty day list means every day qualifies.
				if (days.Count > 0 && !days.Contains(MonoSingleton<NetMng>.Instance.curClientDayOfWeek))
				{
					return false;
				}
				uint seconds = MonoSingleton<NetMng>.Instance.curServerDaySeconds;
				List<TimeRange> ranges = GetTimeRanges;
				if (ranges.Count == 0)
				{
					return true;
				}
				foreach (TimeRange range in ranges)
				{
					// Both bounds are inclusive within one day: "08:00-10:30" covers 28800 to
					// 37800 seconds. A window whose end comes before its start matches nothing.
					if (seconds >= Convert.ToUInt32(range.Start.TotalSeconds) && seconds <= Convert.ToUInt32(range.End.TotalSeconds))
					{
						return true;
					}
				}
				return false;
			}
		}

		public Game.Group OpenDays;
		public string Icon;
		public string Location;

		// 表格列与界面读取的字段是同一份数据
		public string Description
		{
			get { return Days; }
			set { Days = value; }
		}

		public byte MinLevel
		{
			get { return StartHour; }
			set { StartHour = value; }
		}

		public byte MaxCount
		{
			get { return EndHour; }
			set { EndHour = value; }
		}

		public Endpoint Reward
		{
			get { return Effect; }
			set { Effect = value; }
		}

		public ConditionFactory Condition
		{
			get { return Source; }
			set { Source = value; }
		}

		public string name
		{
			get { return Name; }
		}

		public List<DayOfWeek> getListDayOfWeeks()
		{
			return GetDays;
		}

		public List<TimeRange> getActivityTimeList()
		{
			return GetTimeRanges;
		}
	}
}
