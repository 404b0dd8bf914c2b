/*
 * Tracks when a timed entry ends. The BuffData row for Id decides whether the end is a duration on
 * the realtime clock or a value kept as given.
 */
using System;
using UnityEngine;
using App.Net;
using Game;

namespace App.Display {
    /// <summary>
    /// 定時器類
    /// </summary>
    public class TimedEntry {
        public ushort Id;
        public UISprite Sprite;
        public UILabel Label;

        private UInt32 m_end;
        
        public TimedEntry(ushort id, UInt32 end) {
            Id = id;
            this.SetEnd(end);
        }
        
        public void SetEnd(UInt32 end) {
            BuffData data = Singleton<TableLoader>.Instance.GetRow<BuffData>(Id);
            // With ars set, end is a duration: at realtime 100.7 and end 30, m_end becomes 130.
            if (data.ars) {
                // MaxValue means no end and is stored without the offset.
                if (end == UInt32.MaxValue) {
                    m_end = UInt32.MaxValue;
                }
                else {
                    m_end = (UInt32)Time.realtimeSinceStartup + end;
                }
            }

            else {
                m_end = end;
            }
        }
        
        public UInt32 GetRemaining() {
            BuffData data = Singleton<TableLoader>.Instance.GetRow<BuffData>(Id);
            if (data.ars) {
                if (m_end == UInt32.MaxValue) {
                    return UInt32.MaxValue;
                }

                UInt32 now = (UInt32) Time.realtimeSinceStartup;
                // Once the end has passed, the result stays 0 rather than wrapping: at now 131
                // against m_end 130, it returns 0.
                if (now < m_end) {
                    return m_end - now;
                }

                return 0;
            }
            else {
                return m_end;
            }
        }
    }
}
