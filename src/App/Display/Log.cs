/*
 * Keeps a short in-memory list of recent log lines for on-screen display, and appends every
 * written message to a file under the persistent data folder. LogDebug, LogInfo and LogWarning
 * filter by EnabledLevels and format the rate and message, then pass the result to WriteEntry.
 * WriteEntry stores the lines and hands the whole message to writerLog. One lock on Entries covers
 * list changes, file writes and CloseWriter. The shared StreamWriter is reopened whenever the
 * timestamp string changes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using StringResources;

namespace App.Display
{
    public static class Log
    {
        /// <summary>
        /// Cap on Entries; WriteEntry drops the oldest line whenever the count goes past 13.
        /// </summary>
        private const int DebugLogMaxCount = 13;
        /// <summary>
        /// Controls only the in-memory Entries list; the file is written either way.
        /// </summary>
        public static bool IsEnabled = false;
        /// <summary>
        /// Debug2 is not set by default, so LogDebug writes nothing until it is added.
        /// </summary>
        public static Sample EnabledLevels = Sample.Info | Sample.Warning;
        public static List<LogEntry> Entries = new List<LogEntry>();
        private static string s_baseLogFolder = Application.persistentDataPath + StringTable.GetString140();
        /// <summary>
        /// Timestamp the open writer belongs to; it is empty until the first write, so the first
        /// call always opens a file.
        /// </summary>
        private static string s_curLogFileName = string.Empty;
        private static StreamWriter s_curWriter = null;

        /// <summary>默認日誌時間格式</summary>
        public static string GetTimestamp()
        {
            return DateTime.Now.ToString(StringTable.GetString141());
        }

        /// <summary>日誌路徑</summary>
        /// <returns>日誌路徑</returns>
        public static string GetLogFilePath()
        {
            return string.Format(StringTable.GetString142(), s_baseLogFolder, GetTimestamp());
        }

        /// <summary>檢查並創建日誌目錄</summary>
        public static void EnsureLogFolder()
        {
            if (!Directory.Exists(s_baseLogFolder))
            {
                Directory.CreateDirectory(s_baseLogFolder);
            }
        }
        
        /// <summary>
        /// Relies on the caller holding the Entries lock, as WriteEntry does. Any failure, such as
        /// a missing folder when EnsureLogFolder was not called, is swallowed and the message is
        /// lost.
        /// </summary>
        private static void writerLog(ref string message)
        {
            try
            {
                string _curTime = Log.GetTimestamp();
                // A new timestamp closes the old writer, so the next step opens a file named from
                // the new time.
                if (!s_curLogFileName.Equals(_curTime))
                {
                    s_curLogFileName = _curTime;
                    if (s_curWriter != null)
                    {
                        s_curWriter.Close();
                        s_curWriter = null;
                    }
                }

                if (s_curWriter == null)
                {
                    s_curWriter = File.AppendText(GetLogFilePath());
                }
                
                s_curWriter.WriteLine(message);
                // Flushing after each line keeps the file current even if CloseWriter is never
                // called.
                s_curWriter.Flush();
            }
            catch (System.Exception) { }
        }
        
        public static void CloseWriter()
        {
            // Uses the same lock as WriteEntry so a write in progress is not cut off; a later
            // write reopens the same file in append mode.
            lock (Entries)
            {
                if (s_curWriter != null)
                {
                    s_curWriter.Close();
                    s_curWriter = null;
                }
            }
        }
        
        /// <summary>日誌方法</summary>
        /// <param name="level">日誌類型</param>
        /// <param name="message">日誌內容</param>
        public static void WriteEntry(Sample level, string message)
        {
            lock (Entries)
            {
                if (Log.IsEnabled)
                {
                    // Each line becomes its own entry: with 13 entries already held, a three-line
                    // message adds three and drops the three oldest.
                    string[] ss = message.Split('\n');
                    foreach (string s in ss)
                    {
                        LogEntry log = new LogEntry();
                        log.A = level;
                        log.ts = s;
                        Entries.Add(log);
                        if (Entries.Count > Log.DebugLogMaxCount)
                        {
                            Entries.RemoveAt(0);
                        }
                    }
                }

                // The file gets the whole message unsplit, even when IsEnabled is false.
                writerLog(ref message);
            }
        }
        
        public static void LogDebug(Rate rate, object message)
        {
            if ((Log.EnabledLevels & Sample.Debug2) == Sample.Debug2)
            {
                Log.WriteEntry(Sample.Debug2, string.Format(StringTable.GetString143(), rate, message));
            }
        }

        public static void LogInfo(Rate rate, object message)
        {
            if ((Log.EnabledLevels & Sample.Info) == Sample.Info)
            {
                Log.WriteEntry(Sample.Info, string.Format(StringTable.GetString143(), rate, message));
            }
        }

        public static void LogWarning(Rate rate, object message)
        {
            if ((Log.EnabledLevels & Sample.Warning) == Sample.Warning)
            {
                Log.WriteEntry(Sample.Warning, string.Format(StringTable.GetString143(), rate, message));
            }
        }
    }
}
