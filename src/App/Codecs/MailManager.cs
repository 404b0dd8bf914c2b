/*
 * Caches the mail list and keeps it current from network protocol messages. The constructor
 * registers with NetMng. onNetProtocol sends four mail commands to handlers that replace the list,
 * update one mail, set the unread count, or insert or replace a single mail, and each handler then
 * sends ResultCode.r to UIManager. GetMailAt requests the list lazily. m_hasRequestList decides
 * whether the unread count is recounted from the list or kept as received.
 */
using System.Collections.Generic;
using UnityEngine;
using Game;

namespace App.Codecs {
    using StringResources;
    using App.Net;

    public class MailInfo {
        public uint MailId;
        public string Sender;
        public uint SendTime;
        public Lane Status;
        public string Title;
        public uint GoldReward;
        public uint DiamondReward;
        public List<ItemInstance> Attachments = new List<ItemInstance>();
    }

    public class MailManager:Singleton<MailManager>, IProtocolHandler {
        private bool m_hasRequestList;
        /// <summary>
        /// Starts far below zero so GetMailAt's 300 throttle lets the first request through
        /// whenever GameTime.awh exceeds -699.
        /// </summary>
        private float m_lastRequestTime = -999f;
        private byte m_notReadOrExtractMailCount;
        private List<MailInfo> m_listMailInfo = new List<MailInfo>();

        public MailManager() {
            MonoSingleton<NetMng>.Instance.regeditNetEvent(this);
        }

        public bool HasRequestList() {
            return m_hasRequestList;
        }

        public int UnreadMailCount() {
            // Before the list arrives this returns the count set by the simple-info or refresh
            // handlers. Afterwards it recounts mails with status 0 or Lane.a and overwrites that
            // field.
            if (m_hasRequestList) {
                m_notReadOrExtractMailCount = 0;
                foreach (MailInfo mail in m_listMailInfo) {
                    if ((byte)mail.Status == 0 || mail.Status == Lane.a)
                        ++m_notReadOrExtractMailCount;
                }
            }

            return m_notReadOrExtractMailCount;
        }

        /// <summary>
        /// Returns to the constructed state, so the next GetMailAt call requests the list again.
        /// </summary>
        public void ResetMailState() {
            m_listMailInfo.Clear();
            m_hasRequestList = false;
            m_lastRequestTime = -999f;
            m_notReadOrExtractMailCount = 0;
        }

        public string GetStatusText(Lane status) {
            switch (status) {
                case Lane.A:
                    return StringTable.kc();
                case Lane.a:
                    return StringTable.kD();
                case Lane.B:
                    return StringTable.kd();
                case Lane.b:
                    return StringTable.kE();
            }
            return string.Empty;
        }

        public MailInfo GetMailAt(int index) {
            // Requests the list only while none has arrived and more than 300 has passed on
            // GameTime.awh. The cached entry, or null past the end, is returned at once without
            // waiting for the reply.
            if (!m_hasRequestList && GameTime.awh - m_lastRequestTime > 300f) {
                m_lastRequestTime = GameTime.awh;
                MonoSingleton<NetMng>
                    .Instance
                    .m_tcpSession
                    .Send(CommandCode.bB);
            }

            if (index < m_listMailInfo.Count)
                return m_listMailInfo[index];
            return null;
        }

        public MailInfo FindMail(MailInfo mail) {
            if (mail != null) {
                foreach (MailInfo entry in m_listMailInfo) {
                    if (entry.MailId == mail.MailId)
                        return entry;
                }
            }

            return null;
        }

        public int GetMailCount() {
            return m_listMailInfo.Count;
        }

        public int GetPageCount(int pageSize) {
            // Rounds up: 11 mails at a pageSize of 5 give 2 full pages plus 1, so 3. pageSize must
            // be non-zero.
            int count = m_listMailInfo.Count, pages = (count / pageSize);
            if (count % pageSize != 0)
                pages++;
            return pages;
        }

        public void onNetProtocol(int id, CommandCode code, object[] args) {
            if (MonoSingleton<SceneMng>.Instance.m_localPlayer == null)
                return;

            switch (code) {
                case CommandCode.QryMail:
                    recvMailRequestList(args);
                    break;
                case CommandCode.HdlMail:
                    recvMailHandleList(args);
                    break;
                case CommandCode.QryMailInf:
                    recvMailSimpleInfoList(args);
                    break;
                case CommandCode.RefshMail:
                    recvMailRefreshSingleList(args);
                    break;
            }
        }

        public void onLocalProtocol(ResultCode code, object[] args) {
        }

        private void recvMailRequestList(object[] args) {
            // Marking the list as received stops GetMailAt's requests and makes UnreadMailCount
            // recount.
            m_hasRequestList = true;
            m_listMailInfo.Clear();
            m_listMailInfo.AddRange((MailInfo[])args[0]);
            MonoSingleton<UIManager>.Instance.sendLocalMsg(ResultCode.r);
        }

        private void recvMailHandleList(object[] args) {
            uint mailId = (uint)args[0];
            Lane status = (Lane)(byte)args[1];
            // Lane.C removes the mail, Lane.B empties its rewards and attachments, and any other
            // status is stored. An unknown id changes nothing, but the UI is still notified.
            for (int index = 0, count = m_listMailInfo.Count; index < count; ++index) {
                MailInfo mail = m_listMailInfo[index];
                if (mail.MailId == mailId) {
                    if (status == Lane.C)
                        m_listMailInfo.RemoveAt(index);
                    else if (status == Lane.B) {
                        mail.GoldReward = 0;
                        mail.DiamondReward = 0;
                        mail.Attachments.Clear();
                        mail.Status = Lane.B;
                    }
                    else
                        mail.Status = status;
                    // Stopping at the first match matters, because RemoveAt shifts later entries
                    // while count stays cached.
                    break;
                }
            }

            MonoSingleton<UIManager>.Instance.sendLocalMsg(ResultCode.r);
        }

        private void recvMailSimpleInfoList(object[] args) {
            m_notReadOrExtractMailCount = (byte)args[0];
            MonoSingleton<UIManager>.Instance.sendLocalMsg(ResultCode.r);
        }

        private void recvMailRefreshSingleList(object[] args) {
            MailInfo mail = (MailInfo)args[0];
            bool found = false;
            for (int index = 0, count = m_listMailInfo.Count; index < count; ++index) {
                if (m_listMailInfo[index].MailId == mail.MailId) {
                    m_listMailInfo[index] = mail;
                    found = true;
                    break;
                }
            }

            // A mail with an id not seen before goes to the front and bumps the unread counter.
            if (!found) {
                m_listMailInfo.Insert(0, mail);
                ++m_notReadOrExtractMailCount;
            }

            MonoSingleton<UIManager>.Instance.sendLocalMsg(ResultCode.r);
        }
    }
}
