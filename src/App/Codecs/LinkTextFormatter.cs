/*
 * Builds inline link markup for chat and UI text and acts when such a link is clicked. FormatLink
 * writes a prefix, a braced header holding the Rung's integer value, the link data and the visible
 * text's length, then the text and, after a non-empty prefix, a closing string. The label builders
 * pick Rung e, F, g or c, and the matching cases in HandleLinkClick parse the same kinds of data
 * back. The remaining methods turn numbers and durations into display strings through StringTable
 * formats.
 */
using UnityEngine;
using Game;
using App.Levels;
using App.Net;
using App.Display;
using App.PetPlacement;

namespace App.Codecs {
    using StringResources;

    public class LinkTextFormatter:Singleton<LinkTextFormatter> {
        /// <summary>
        /// Splits the clicked text on '@'. GameTime.F turns the first field into a Rung, and later
        /// fields are that link's arguments. With fewer than two fields only a log line is written.
        /// The C, c, g and h cases also read a third field.
        /// </summary>
        public void HandleLinkClick(WidgetState state, UILabel label) {
            string[] parts = state.Text.Split('@');
            if (parts.Length < 2) {
                Log.LogInfo(Rate.a, StringTable.KP() + state.Text);
                return;
            }

            Rung rung = (Rung)GameTime.F(parts[0]);
            switch (rung) {
                case Rung.a:
                    GameTime.A(parts[1]);
                    break;
                case Rung.B:
                    ConditionFactory.A(string.Format(StringTable.Kp(), parts[1])).a();
                    break;
                case Rung.b:
                    IBaseUI<UINpcTalk>.simpleShow(MonoSingleton<UINpcTalk>.Instance.getTrigerNpc(), (ushort)GameTime.F(parts[1]), false);
                    break;
                case Rung.C:
                    IBaseUI<UIMission>.simpleShow((UIMission.MissionKind)GameTime.F(parts[1]), (ushort)GameTime.F(parts[2]));
                    break;
                case Rung.c:
                    MonoSingleton<SceneMng>.Instance.m_localPlayer.findScene((ushort)GameTime.F(parts[1]), GameTime.c(parts[2]));
                    break;
                case Rung.D:
                    MonoSingleton<SceneMng>.Instance.m_localPlayer.findNpc((ushort)GameTime.F(parts[1]));
                    break;
                case Rung.d:
                    Log.LogInfo(Rate.a, StringTable.KQ() + parts[1]);
                    break;
                case Rung.E:
                    Log.LogInfo(Rate.a, StringTable.Kq() + parts[1]);
                    break;
                case Rung.e: {
                    ItemInstance item;
                    // Decodes the item with the same Sequence.B and 127 arguments that
                    // FormatItemLabel encodes with; the popup opens only when this returns a
                    // positive value.
                    if (ItemInstance.A(parts[1], 0, Sequence.B, 127, out item) > 0) {
                        ItemTemplate template = Singleton<TableLoader>.Instance.GetRow<ItemTemplate>(item.aaa);
                        if (template != null) {
                            // UIShow.Options is static, shared state, so it is reset before this
                            // popup's content is written.
                            UIShow.Options.reset();
                            UIShow.Options.strContent = Singleton<BagManager>.Instance.BuildDescription(item, template, false, true, true);
                            // A second content block is added only for templates whose aov is
                            // Stage.F or Stage.e.
                            if (template.aov == Stage.F) {
                                UIShow.Options.strContent2 = Singleton<BagManager>.Instance.GetEquippedDescription(template.apg, true);
                            }
                            else if (template.aov == Stage.e) {
                                UIShow.Options.strContent2 = Singleton<BagManager>.Instance.GetSlotDescription(item, template, true);
                            }
                            IBaseUI<UIShow>.simpleShow();
                        }
                    }
                }
                break;
                case Rung.F: {
                    // Rung.F data is a bare item id, as FormatRoleLabel writes it. Id 0 shows
                    // nothing, and the descriptions are built with null in place of an item
                    // instance.
                    ushort itemId = (ushort)GameTime.F(parts[1]);
                    if (itemId > 0) {
                        ItemTemplate template = Singleton<TableLoader>.Instance.GetRow<ItemTemplate>(itemId);
                        if (template != null) {
                            UIShow.Options.reset();
                            UIShow.Options.strContent = Singleton<BagManager>.Instance.BuildDescription(null, template, false, true, true);
                            if (template.aov == Stage.F) {
                                UIShow.Options.strContent2 = Singleton<BagManager>.Instance.GetEquippedDescription(template.apg, true);
                            }
                            else if (template.aov == Stage.e) {
                                UIShow.Options.strContent2 = Singleton<BagManager>.Instance.GetSlotDescription(null, template, true);
                            }
                            IBaseUI<UIShow>.simpleShow();
                        }
                    }
                }
                break;
                case Rung.f:
                    // Unity's SendMessage calls the method named by StringTable.KR with parts[1];
                    // DontRequireReceiver stops a missing method from raising an error.
                    MonoSingleton<UIChat>.Instance.SendMessage(StringTable.KR(), parts[1], SendMessageOptions.DontRequireReceiver);
                    break;
                case Rung.G:
                    Singleton<ChatMng>.Instance.SendChat(parts[1], ChatChannelText.ChatChannel.d5, string.Empty);
                    break;
                case Rung.g:
                    MonoSingleton<UIShare>.Instance.popRoleNameMenus(parts[1], (PackedDbId)GameTime.F(parts[2]));
                    break;
                case Rung.H:
                    MonoSingleton<PlatformMng>.Instance.gotoAppLink();
                    break;
                case Rung.h:
                    Singleton<EquipRecord>.Instance.BuyAbyssEntry(parts[1], (PackedDbId)GameTime.F(parts[2]));
                    break;
                default:
                    Log.LogInfo(Rate.a, StringTable.Kr() + state.Text);
                    break;
            }
        }

        public string FormatColoredLink(Rung rung, string data, string text, Color color) {
            // The color, converted by ColorUtil.A and put through the KS format, becomes
            // FormatLink's prefix.
            return this.FormatLink(rung, data, text, string.Format(StringTable.KS(), ColorUtil.A(color)));
        }

        public string FormatLink(Rung rung, string data, string text, string prefix) {
            System.Text.StringBuilder builder = new System.Text.StringBuilder();
            builder.Append(prefix);
            builder.Append('{');
            builder.AppendFormat(StringTable.Ks(), ((int)rung).ToString(), data, text.Length);
            builder.Append('}');
            builder.Append(text);
            // The closing string follows only a non-empty prefix, so FormatMailContent's links,
            // which pass string.Empty, end right after the text.
            if (!string.IsNullOrEmpty(prefix))
                builder.Append(StringTable.Ju());
            return builder.ToString();
        }

        /// <summary>
        /// Writes the tokens between two '$' signs, the first as plain digits and each later one
        /// through KT. tokens[0] is read unconditionally, so the array needs at least one element.
        /// </summary>
        public string FormatTokens(ushort[] tokens) {
            System.Text.StringBuilder builder = new System.Text.StringBuilder();
            builder.Append('$');
            builder.Append(tokens[0].ToString());
            for (int index = 1, count = tokens.Length; index < count; ++index)
                builder.AppendFormat(StringTable.KT(), tokens[index]);
            builder.Append('$');
            return builder.ToString();
        }

        public string FormatTimedValue(Endpoint value, bool shortForm = false) {
            return this.FormatByUnit(value.Group, value.Packed, shortForm);
        }

        /// <summary>
        /// Any unit not listed yields an empty string.
        /// </summary>
        public string FormatByUnit(Priority2 unit, uint value, bool shortForm = false) {
            switch (unit) {
                case Priority2.a:
                    return this.FormatDate(value, shortForm);
                case Priority2.B:
                    return this.FormatCount(value);
                case Priority2.b:
                    return this.FormatRank(value);
                case Priority2.C:
                    return this.FormatScore(value);
                case Priority2.D:
                    return this.FormatPlain(value);
            }
            return string.Empty;
        }

        public string FormatDate(uint value, bool shortForm = false) {
            // Splits value into decimal groups: high is everything above the last four digits,
            // middle the next two, low the last two. Example: 20315 gives high 2, middle 3, low
            // 15.
            uint high = value / 10000, middle = (value % 10000) / 100, low = value % 100;
            string result = string.Empty;
            // The high group is always written, even when zero. With shortForm, output stops after
            // high or middle if that group is non-zero: 20315 writes high only, 315 writes high 0
            // and middle 3, and 15 writes all three.
            result += string.Format(StringTable.JU(), (ushort)50052, high);
            if (high > 0 && shortForm)
                return result;
            result += string.Format(StringTable.JU(), (ushort)50051, middle);
            if (middle > 0 && shortForm)
                return result;
            result += string.Format(StringTable.JU(), (ushort)50050, low);
            return result;
        }

        public string FormatCount(uint value) {
            return string.Format(StringTable.JU(), (ushort)50054, value);
        }

        public string FormatRank(uint value) {
            return string.Format(StringTable.JU(), (ushort)50053, value);
        }

        public string FormatScore(uint value) {
            return string.Format(StringTable.JU(), (ushort)50049, value);
        }

        public string FormatPlain(uint value) {
            return string.Format(StringTable.Kt(), value);
        }

        /// <summary>
        /// Appends each non-zero unit with its long or short suffix. With firstUnitOnly it returns
        /// after the largest non-zero unit. Example: 90061 is 1 day, 1 hour, 1 minute, 1 second, so
        /// the default call returns the day part only. 0 gives an empty string.
        /// </summary>
        public string FormatDuration(uint seconds, bool firstUnitOnly = true, bool longUnits = true) {
            uint days = seconds / 86400, hours = (seconds % 86400) / 3600, minutes = (seconds % 3600) / 60,
                secs = seconds % 60;
            string result = string.Empty;
            if (days > 0) {
                result += days.ToString() + (longUnits ? StringTable.KU() : StringTable.Ku());
                if (firstUnitOnly)
                    return result;
            }

            if (hours > 0) {
                result += hours.ToString() + (longUnits ? StringTable.KV() : StringTable.Kv());
                if (firstUnitOnly)
                    return result;
            }

            if (minutes > 0) {
                result += minutes.ToString() + (longUnits ? StringTable.KW() : StringTable.Kw());
                if (firstUnitOnly)
                    return result;
            }

            if (secs > 0)
                result += secs.ToString() + (longUnits ? StringTable.KX() : StringTable.Kx());
            return result;
        }

        public string FormatClock(uint seconds, int format = 0) {
            switch (format) {
                case 0:
                    // Hours are not wrapped at a day: 90061 gives 25, 1, 1. Format 1 splits out
                    // days as well, and any other format returns KZ.
                    return string.Format(StringTable.KY(), (seconds / 3600), (seconds % 3600) / 60, (seconds % 60));
                case 1:
                    return string.Format(StringTable.Ky(), seconds / 86400, (seconds % 86400) / 3600, ((seconds % 3600) / 60), (seconds % 60));
            }
            return StringTable.KZ();
        }

        public string GetNameFromId(string id) {
            ushort rowId;
            // Drops the first character and parses the rest as a row id, so "a12" looks up row 12.
            // A length of one or less, a non-numeric tail, a value over 65535 or a missing row
            // gives an empty string.
            if (id.Length > 1 && ushort.TryParse(id.Substring(1), out rowId)) {
                IconAnimRow row = Singleton<TableLoader>.Instance.GetRow<IconAnimRow>(rowId);
                if (row != null)
                    return row.a;
            }

            return string.Empty;
        }

        /// <summary>
        /// Tests difference against step times 3, 1, -1 and -3 in turn. With the default step of 3
        /// the cut points are 9, 3, -3 and -9, so 5 returns fh and -4 returns GetString213.
        /// </summary>
        public string GetDifficultyText(int difference, int step = 3) {
            if (difference >= step * 3)
                return StringTable.Kz();
            else if (difference >= step * 1)
                return StringTable.fh();
            else if (difference >= step * (-1))
                return StringTable.eN();
            else if (difference >= step * (-3))
                return StringTable.GetString213();
            return StringTable.GetString212();
        }

        public string FormatMailContent(ChatMessage message, bool withChannel = true) {
            System.Text.StringBuilder builder = new System.Text.StringBuilder();
            if (withChannel) {
                builder.Append(StringTable.fh());
                builder.Append(ChatChannelText.GetChannelColor(message.abr));
            }

            builder.Append(ChatChannelText.GetChannelName(message.abr));
            // Links are written only when abt is set. They use Rung.g with two message fields put
            // through GetString291, and the g case reads these back as a string and a PackedDbId.
            if (!string.IsNullOrEmpty(message.abt)) {
                string senderLink = this
                    .FormatLink(Rung.g, string.Format(StringTable.GetString291(), message.abt, message.abs), message.A(), string.Empty);
                if (string.IsNullOrEmpty(message.abw))
                    builder.AppendFormat(StringTable.kA(), senderLink);
                else {
                    string receiverLink = this
                        .FormatLink(Rung.g, string.Format(StringTable.GetString291(), message.abw, message.abv), message.a(), string.Empty);
                    builder.AppendFormat(StringTable.ka(), senderLink, receiverLink);
                }
            }

            builder.Append(message.B);
            return builder.ToString();
        }

        /// <summary>
        /// Wraps the template's label in a Rung.F link whose data is the id itself. plain wins over
        /// colored; the two non-plain modes take their prefix from RoleLabels indexed by aow. An
        /// unknown id returns an empty string.
        /// </summary>
        public string FormatRoleLabel(ushort itemId, bool plain, bool colored = true) {
            ItemTemplate template = Singleton<TableLoader>.Instance.GetRow<ItemTemplate>(itemId);
            if (template == null)
                return string.Empty;
            string result = string.Empty, text, prefix;
            if (plain) {
                text = string.Format(StringTable.kB(), template.Name, Singleton<BagManager>.Instance.QualityLabels[(byte)template.aow]);
                prefix = StringTable.fh();
            }
            else if (colored) {
                text = string.Format(StringTable.KS(), Singleton<BagManager>.Instance.BuildItemName(null, template, false));
                prefix = Singleton<BagManager>.Instance.RoleLabels[(byte)template.aow];
            }
            else {
                text = Singleton<BagManager>.Instance.BuildItemName(null, template, false);
                prefix = Singleton<BagManager>.Instance.RoleLabels[(byte)template.aow];
            }

            result += this.FormatLink(Rung.F, itemId.ToString(), text, prefix);
            return result;
        }

        public string FormatItemLabel(ItemInstance item, ItemTemplate template, bool plain, bool colored = true) {
            if (template == null)
                return string.Empty;
            string result = string.Empty;
            // Without an instance, a fresh one whose aaa is the template's A is serialized, and
            // HandleLinkClick's e case looks up the template by that aaa.
            if (item == null) {
                item = new ItemInstance();
                item.aaa = template.A;
            }

            string data = ItemInstance.A(item, Sequence.B, 127), text, prefix;
            if (plain) {
                text = string.Format(StringTable.kB(), template.Name, Singleton<BagManager>.Instance.QualityLabels[(byte)template.aow]);
                prefix = StringTable.fh();
            }
            else if (colored) {
                text = string.Format(StringTable.KS(), Singleton<BagManager>.Instance.BuildItemName(item, template, false));
                prefix = Singleton<BagManager>.Instance.RoleLabels[(byte)template.aow];
            }
            else {
                text = Singleton<BagManager>.Instance.BuildItemName(item, template, false);
                prefix = Singleton<BagManager>.Instance.RoleLabels[(byte)template.aow];
            }

            result += this.FormatLink(Rung.e, data, text, prefix);
            return result;
        }

        public string FormatPositionLink(ushort sceneId, Vector3 position, string sceneName) {
            // The data keeps the full x, y and z floats. The visible text shows only x and z,
            // truncated toward zero by the int casts.
            string data = string.Format(StringTable.kb(), sceneId, position.x, position.y, position.z);
            string text = string.Format(StringTable.kC(), sceneName, (int)position.x, (int)position.z);
            return Singleton<LinkTextFormatter>.Instance.FormatLink(Rung.c, data, text, StringTable.GetString213());
        }
    }
}
