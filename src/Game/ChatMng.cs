/*
 * Turns chat traffic into stored, displayable messages. ChatChannelText maps each channel value to
 * a display name, tag and colour string from the string table. ChatMng registers with NetMng when
 * constructed and handles ChatReceive and Notice in onNetProtocol. Received and locally added
 * messages all pass through addChatRecord, which seeds missing role info, rewrites emote and item
 * codes with parseChatContent, diverts special cases, caps history per channel and then notifies
 * the UI with ChatUpdated. SendChat enforces a five-second cooldown, and AddPopupEntry keeps a
 * three-entry popup history matched to a UI list.
 */
using Game;
using App.Net;
using App.Codecs;
using App.PetPlacement;
using UnityEngine;
using System.Collections.Generic;
using StringResources;

namespace Game
{
    public static class ChatChannelText
    {
        /// <summary>
        /// Each named channel is a single bit, so channels can be combined as masks; General sets
        /// every bit except System. MIRACLE and A share System's value and d5 shares Common's, so
        /// the switches below treat them exactly like those channels.
        /// </summary>
        public enum ChatChannel : byte
        {
            GM = 1 << 0,
            System = 1 << 1,
            Common = 1 << 2,
            Team = 1 << 3,
            Guild = 1 << 4,
            World = 1 << 5,
            Private = 1 << 6,
            Speaker = 1 << 7,
            General = 1 << 0 | 1 << 2 | 1 << 3 | 1 << 4 | 1 << 5 | 1 << 6 | 1 << 7,
            MIRACLE = System,
            A = System,
            d5 = Common,
        }

        /// <summary>
        /// Speaker returns the same name string as World, and GM the same as System; combined masks
        /// other than General fall to the default, which is Common's name string.
        /// </summary>
        public static string GetChannelName(ChatChannel channel)
        {
            switch (channel)
            {
                case ChatChannel.System:
                    return StringTable.GetString212();
                case ChatChannel.Common:
                    return StringTable.GetString587();
                case ChatChannel.Team:
                    return StringTable.GetString953();
                case ChatChannel.Guild:
                    return StringTable.GetString954();
                case ChatChannel.World:
                    return StringTable.GetString955();
                case ChatChannel.Private:
                    return StringTable.GetString956();
                case ChatChannel.Speaker:
                    return StringTable.GetString955();
                case ChatChannel.General:
                    return StringTable.GetString957();
                case ChatChannel.GM:
                    return StringTable.GetString212();
                default:
                    return StringTable.GetString587();
            }
        }
        /// <summary>
        /// Each listed channel has its own tag string; any other value, including combined masks,
        /// gets the default tag.
        /// </summary>
        public static string GetChannelTag(ChatChannel channel)
        {
            switch (channel)
            {
                case ChatChannel.System:
                    return StringTable.GetString958();
                case ChatChannel.Common:
                    return StringTable.GetString959();
                case ChatChannel.Team:
                    return StringTable.GetString960();
                case ChatChannel.Guild:
                    return StringTable.GetString961();
                case ChatChannel.World:
                    return StringTable.GetString962();
                case ChatChannel.Private:
                    return StringTable.GetString564();
                case ChatChannel.Speaker:
                    return StringTable.GetString963();
                case ChatChannel.General:
                    return StringTable.GetString964();
                case ChatChannel.GM:
                    return StringTable.GetString965();
                default:
                    return StringTable.GetString966();
            }
        }
        /// <summary>
        /// General has no case here, so it takes the default colour along with any combined mask.
        /// </summary>
        public static string GetChannelColor(ChatChannel channel)
        {
            switch (channel)
            {
                case ChatChannel.System:
                    return StringTable.GetString967();
                case ChatChannel.Common:
                    return StringTable.GetString968();
                case ChatChannel.Team:
                    return StringTable.GetString969();
                case ChatChannel.Guild:
                    return StringTable.GetString970();
                case ChatChannel.World:
                    return StringTable.GetString971();
                case ChatChannel.Private:
                    return StringTable.GetString972();
                case ChatChannel.Speaker:
                    return StringTable.GetString973();
                case ChatChannel.GM:
                    return StringTable.GetString974();
                default:
                    return StringTable.GetString975();
            }
        }
    }
}

namespace Game
{
    public class ChatMng : Singleton<ChatMng>, IProtocolHandler
    {
        /// <summary>
        /// The methods below write these limits as literal numbers (30, 3, 1–20, 21–38, 5) rather
        /// than reading the constants, so a new value set here also has to be made there.
        /// </summary>
        public const int MaxSameChannelRecords = 30;
        public const int MaxEmbedTags = 3;
        public const int RecentSpeakerLimit = 3;
        public const ushort EmoteMinId = 1;
        public const ushort EmoteMaxId = 20;
        public const ushort SpecialMinId = 21;
        public const ushort SpecialMaxId = 38;
        public const int SpecialArgCount = 3;
        public const float SendCooldownSeconds = 5f;
        /// <summary>
        /// Real time of the last accepted send; SendChat compares GameTime.realTime against it.
        /// </summary>
        private float m_lastSendChatTime;
        public List<ChatMessage> messages = new List<ChatMessage>();
        public List<ChatPopupEntry> popupEntries = new List<ChatPopupEntry>();
        /// <summary>
        /// Name of the last private-message sender, recorded only while the chat window is not
        /// shown.
        /// </summary>
        public string whisperName = string.Empty;

        /// <summary>
        /// Registering here is what makes NetMng deliver commands to onNetProtocol, once for each
        /// ChatMng instance.
        /// </summary>
        public ChatMng()
        {
            MonoSingleton<NetMng>.Instance.regeditNetEvent(this);
        }

        /// <summary>
        /// Setting the send time to zero means the next SendChat is still refused if
        /// GameTime.realTime is under five seconds.
        /// </summary>
        public void Clear()
        {
            messages.Clear();
            popupEntries.Clear();
            whisperName = string.Empty;
            m_lastSendChatTime = 0f;
        }

        /// <summary>
        /// Local messages carry the current server time and set no sender or receiver ids.
        /// </summary>
        public void AddLocalMessage(ChatChannelText.ChatChannel channel, string content)
        {
            ChatMessage msg = new ChatMessage();
            msg.time = MonoSingleton<NetMng>.Instance.CurServerTime32;
            msg.channel = channel;
            msg.content = content;
            addChatRecord(msg);
        }

        /// <summary>
        /// Names and levels are read from SceneRoleManager when the message is made, so the message
        /// holds them on its own fields.
        /// </summary>
        public void AddPlayerMessage(ChatChannelText.ChatChannel channel, PackedDbId sender, PackedDbId receiver, string content)
        {
            ChatMessage msg = new ChatMessage();
            msg.time = MonoSingleton<NetMng>.Instance.CurServerTime32;
            msg.channel = channel;
            msg.senderId = sender;
            msg.senderName = Singleton<SceneRoleManager>.Instance.GetRoleName(sender);
            msg.senderLevel = Singleton<SceneRoleManager>.Instance.GetRoleLevel(sender);
            msg.receiverId = receiver;
            msg.receiverName = Singleton<SceneRoleManager>.Instance.GetRoleName(receiver);
            msg.receiverLevel = Singleton<SceneRoleManager>.Instance.GetRoleLevel(receiver);
            msg.content = content;
            addChatRecord(msg);
        }

        /// <summary>
        /// Every message, local or received, ends here: the role cache is seeded, content is
        /// parsed, special and filtered cases return early, and only the rest are stored and
        /// announced.
        /// </summary>
        private void addChatRecord(ChatMessage msg)
        {
            // When the role manager has no info for an id, the entry from GetRoleEntry is filled
            // with the name and level carried by the message, so later lookups by that id can show
            // them.
            if (msg.senderId != 0L && !Singleton<SceneRoleManager>.Instance.HasRoleInfo(msg.senderId))
            {
                RoleInfoSync sender = Singleton<SceneRoleManager>.Instance.GetRoleEntry(msg.senderId);
                sender.Data.name = msg.senderName;
                sender.Data.level = msg.senderLevel;
            }
            if (msg.receiverId != 0L && !Singleton<SceneRoleManager>.Instance.HasRoleInfo(msg.receiverId))
            {
                RoleInfoSync receiver = Singleton<SceneRoleManager>.Instance.GetRoleEntry(msg.receiverId);
                receiver.Data.name = msg.receiverName;
                receiver.Data.level = msg.receiverLevel;
            }
            string content;
            // Special means the whole text was one special code; it is shown as a 3D bubble over
            // the sender's scene object, is not stored, and sends no ChatUpdated.
            Rung result = parseChatContent(msg.content, out content);
            if (Rung.Special == result)
            {
                if (msg.senderId != 0L)
                {
                    RoleInfoSync role = Singleton<SceneRoleManager>.Instance.GetRoleEntry(msg.senderId);
                    if (null != role.Owner)
                    {
                        MonoSingleton<Text3DMng>.Instance.addMoverChat3D(content, role.Owner);
                    }
                }
                return;
            }
            msg.content = content;
            switch (msg.channel)
            {
                case ChatChannelText.ChatChannel.Private:
                    // Private messages from blacklisted senders are dropped before being stored.
                    if (MonoSingleton<SocialMng>.Instance.isBacklistByDbid(msg.senderId))
                    {
                        return;
                    }
                    if (false == IBaseUI<UIChat>.isSimpleShow())
                    {
                        whisperName = msg.senderName;
                    }
                    break;
                case ChatChannelText.ChatChannel.Speaker:
                    // Speaker messages also refresh the share panel while it is open, and are
                    // still stored below.
                    if (IBaseUI<UIShare>.isSimpleShow())
                    {
                        MonoSingleton<UIShare>.Instance.refreshWorldChatContent(msg);
                    }
                    break;
            }
            messages.Add(msg);
            // Walks from newest to oldest, counting messages on the same channel, and removes the
            // first one counted past 30. Each call adds one message, so one removal keeps every
            // channel at 30 or fewer. Example: with 30 Team messages stored, a new one makes the
            // count reach 31 at the oldest Team entry, which is removed, and other channels are
            // untouched.
            int sameChannelCount = 0;
            for (int i = messages.Count - 1; i >= 0; i--)
            {
                if (messages[i].channel == msg.channel)
                {
                    sameChannelCount++;
                    if (sameChannelCount > 30)
                    {
                        messages.RemoveAt(i);
                        break;
                    }
                }
            }
            // UI listeners receive the stored message object itself.
            MonoSingleton<UIManager>.Instance.sendLocalMsg(ResultCode.ChatUpdated, msg);
        }

        /// <summary>
        /// Builds the display text one character at a time and returns Normal, or Special for a
        /// message that is a single special code. A '/' followed by two digits is a code; a '/'
        /// without two digits after it is kept as plain text.
        /// </summary>
        private Rung parseChatContent(string text, out string result)
        {
            result = string.Empty;
            int tagCount = 0;
            for (int i = 0, len = text.Length; i < len; i++)
            {
                char ch = text[i];
                if (ch == '/')
                {
                    if (i + 2 < len)
                    {
                        char high = text[i + 1];
                        char low = text[i + 2];
                        if (high >= '0' && high <= '9' && low >= '0' && low <= '9')
                        {
                            // The two digits give a number from 0 to 99: "/07" gives 7 and "/15"
                            // gives 15.
                            ushort id = (ushort)((high - '0') * 10 + (low - '0'));
                            if (id >= 1 && id <= 20)
                            {
                                // Only the first three emotes in a message get markup; later ones
                                // are still skipped at the i += 2 step, so they vanish from the
                                // text. A missing table row drops the code without counting it.
                                if (tagCount < 3)
                                {
                                    IconAnimRow row = Singleton<TableLoader>.Instance.GetRow<IconAnimRow>(id);
                                    if (row != null)
                                    {
                                        result += StringTable.GetString587();
                                        result += row.text;
                                        result += StringTable.GetString977();
                                        tagCount++;
                                    }
                                }
                            }
                            else if (id >= 21 && id <= 38 && 0 == i && len == 3)
                            {
                                // Ids 21–38 are special only when the code is the whole message,
                                // e.g. "/25". The result is then the row's text, or stays empty if
                                // the row is missing, and Special is returned either way.
                                IconAnimRow special = Singleton<TableLoader>.Instance.GetRow<IconAnimRow>(id);
                                if (special != null)
                                {
                                    result = special.text;
                                }
                                return Rung.Special;
                            }
                            // Skips both digits, so any two-digit code that produced no markup (id
                            // 0, 39–99, extra emotes, or a special id inside longer text) is
                            // removed from the text.
                            i += 2;
                            continue;
                        }
                    }
                }
                else if (ch == 1)
                {
                    // A character with value 1 marks an embedded item. Parsing starts at the next
                    // character, and on success the formatted item label stands in for the encoded
                    // span.
                    ItemInstance item;
                    int consumed = ItemInstance.Parse(text, i + 1, Sequence.Current, 127, out item);
                    if (consumed > 0)
                    {
                        result += Singleton<LinkTextFormatter>.Instance.FormatItemLabel(item, Singleton<TableLoader>.Instance.GetRow<ItemTemplate>(item.templateId), false, true);
                        // i lands on the last consumed character and the loop step moves past it;
                        // the marker itself is never copied, even when nothing is consumed.
                        i += consumed;
                    }
                    continue;
                }
                // Ordinary characters, and a '/' without two digits after it, are copied
                // unchanged.
                result += ch;
            }
            return Rung.Normal;
        }

        /// <summary>
        /// Refuses sends within five real seconds of the last accepted one and shows the wait
        /// rounded up: after 1.2 s, 5 − 1.2 = 3.8 shows as 4. Refused attempts leave the timestamp
        /// alone, so they do not extend the wait. Returns true once the command is handed to the
        /// TCP session.
        /// </summary>
        public bool SendChat(string content, ChatChannelText.ChatChannel channel, string targetName)
        {
            if (GameTime.realTime - m_lastSendChatTime < 5f)
            {
                int seconds = Mathf.CeilToInt(5f - (GameTime.realTime - m_lastSendChatTime));
                MonoSingleton<Text2DMng>.Instance.addText2DTip(string.Format(StringTable.GetString978(), seconds));
                return false;
            }
            m_lastSendChatTime = GameTime.realTime;
            // Arguments go in the order channel byte, target name, content.
            MonoSingleton<NetMng>.Instance.m_tcpSession.Send(CommandCode.ChatSend, (byte)channel, targetName, content);
            return true;
        }

        /// <summary>
        /// Appends to both popupEntries and popupList.items, then drops the oldest from each once
        /// there are more than three. Both lists must start with the same length and order, or
        /// index 0 removes unrelated entries. The items are copied into a new list, so later
        /// changes to the caller's list leave the entry unchanged.
        /// </summary>
        public void AddPopupEntry(string text, List<ItemInstance> items, UIPopupList popupList)
        {
            ChatPopupEntry entry = new ChatPopupEntry();
            entry.text = text;
            entry.items = new List<ItemInstance>();
            entry.items.AddRange(items);
            popupEntries.Add(entry);
            popupList.items.Add(text);
            if (popupEntries.Count > 3)
            {
                popupEntries.RemoveAt(0);
                popupList.items.RemoveAt(0);
            }
        }

        public void onNetProtocol(int seq, CommandCode cmd, object[] args)
        {
            switch (cmd)
            {
                case CommandCode.ChatReceive:
                    // Chat is ignored until a local player exists, and the private-message check
                    // below reads that player's id.
                    if (null == MonoSingleton<SceneMng>.Instance.m_localPlayer)
                    {
                        return;
                    }
                    ChatMessage msg = (ChatMessage)args[0];
                    addChatRecord(msg);
                    if (msg.channel == ChatChannelText.ChatChannel.Private)
                    {
                        // The tip sound plays only for private messages whose sender id is
                        // nonzero, is not the local player's and is not blacklisted.
                        if (0L != msg.senderId && msg.senderId != MonoSingleton<SceneMng>.Instance.m_localPlayer.m_roleInfo.dbId && !MonoSingleton<SocialMng>.Instance.isBacklistByDbid(msg.senderId))
                        {
                            MonoSingleton<AudioMng>.Instance.playUISE(MonoSingleton<AudioMng>.Instance.m_acDefaultTip);
                        }
                    }
                    break;
                case CommandCode.Notice:
                    // args[0] is the notice text and args[1] a byte that picks the display: 1
                    // shows a top tip, 2 a bottom tip, and any other value a message box with one
                    // OK button.
                    switch ((byte)args[1])
                    {
                        case 1:
                            MonoSingleton<Text2DMng>.Instance.addText2DTip((string)args[0]);
                            break;
                        case 2:
                            MonoSingleton<Text2DMng>.Instance.addText2DTipBottom((string)args[0]);
                            break;
                        default:
                            // The box is reset and configured before simpleShow, so it opens with
                            // this notice's style and text.
                            UIMsgbox.Instance.reset();
                            UIMsgbox.Instance.style = UIMsgbox.MsgboxStyle.ONE_OK_BTN;
                            UIMsgbox.Instance.strContent = (string)args[0];
                            IBaseUI<UIMsgbox>.simpleShow();
                            break;
                    }
                    break;
            }
        }

        /// <summary>
        /// Local results are not handled by the chat manager.
        /// </summary>
        public void onLocalProtocol(ResultCode code, object[] args)
        {
        }
    }
}
