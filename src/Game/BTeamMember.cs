/*
 * Plain data holders for timed events, weekly schedule entries and state records. The only logic
 * is TimedEvent's test of a half-open window [StartTime, EndTime) against a 32-bit server
 * timestamp.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using App.Codecs;
using App.Net;

namespace Game
{
    //===============================
    public class TimedEvent
    {
        public string Label;
        public string Description;
        //
        public uint StartTime;
        public uint EndTime;
        public uint Version;
        public List<ushort> OpenIds = new List<ushort>();
        public List<ushort> ClosedIds = new List<ushort>();
        public Endpoint Condition = new Endpoint();
        public List<ushort> RequiredIds = new List<ushort>();
        public List<ushort> RewardIds = new List<ushort>();

        /// <summary>
        /// Returns what is left of the window in server-time units, or 0 when the window is empty
        /// or inverted or the server time lies outside it; e.g. StartTime 100, EndTime 160 and
        /// server time 130 give 30, while server time 160 gives 0 because EndTime itself is
        /// excluded.
        /// </summary>
        public uint GetRemainingTime()
        {
            if (EndTime > StartTime)
            {
                uint curTime32 = NetMng.instance.CurServerTime32;
                if (curTime32 >= StartTime && curTime32 < EndTime) return EndTime - curTime32;
            }
            return 0;
        }
        /// <summary>
        /// Same window test as GetRemainingTime but against a caller-supplied timestamp, so no
        /// server clock is read.
        /// </summary>
        public bool IsActiveAt(uint aTimeStamp)
        {
            if (EndTime > StartTime && aTimeStamp >= StartTime && aTimeStamp < EndTime) return true;
            return false;
        }
    }

    //===============================
    public class ScheduleEntry
    {
        public ushort Id;
        public System.DayOfWeek Weekday;
        public TimeRange Period;
        public bool IsRepeat;
        public int StartOffset;
    }

    //===============================
    public class StateRecord
    {
        public byte Kind;
        public uint Stamp;
        public ushort Code;
        public byte Level;
        public byte Slot;
        public bool IsLocked;
        public bool IsHidden;
        public bool IsNew;
        public Endpoint Extra;
        public string Tag;
        public StateRecord() { }

        // VIP等级表各列的使用名
        public int a { get { return Level; } }
        public int level { get { return Slot; } }
        public bool cfgSwitchEvent { get { return IsLocked; } }
        public bool m_canSelect { get { return IsLocked; } }
        public bool yg { get { return IsLocked; } }
        public bool cfgSwitchUpgradeScrollProtect { get { return IsHidden; } }
        public bool showReplenish { get { return IsNew; } }
        public Endpoint resurrectionConsume { get { return Extra; } }
    }
}
