/*
 * Turns each received Packet into a command-specific object[] payload. HandlePacket wraps the
 * packet buffer in a SpaceDecoder, switches on obj.Header.Second as a CommandCode, and either
 * builds a small array inline or hands the decoder to one private handler that reads fields in
 * exact wire order. Handlers share nothing but that decoder, and a few also read the BagManager or
 * NetMng singletons. The result comes back only through the out parameter, which is null for an
 * unknown code or when any read throws, so consumers must check for null before indexing. The
 * element positions and boxed types in each body are the contract consumers rely on.
 */
using System;
using App.Display;
using App.Codecs;
using App.PetPlacement;
using Game;
using StringResources;

namespace App.Net
{
    /// <summary>
    /// Has no fields; state lives in the decoder passed down and in the singletons a few handlers
    /// read.
    /// </summary>
    static class PacketDispatcher
    {
        /// <summary>
        /// Every path assigns body, as an out parameter requires: a handler's array, an inline
        /// array, null in the default case, or null in the catch. The caller cannot tell an unknown
        /// code from a decode failure by the value alone; only the log call differs, LogInfo for an
        /// unknown code and LogWarning for an exception.
        /// </summary>
        public static void HandlePacket(Packet obj, out object[] body)
        {
            try
            {
                // The decoder covers the whole buffer and is consumed by at most one handler, so
                // each handler must read every field in wire order; one skipped or extra read
                // shifts every field read after it.
                SpaceDecoder splitPacket = new SpaceDecoder(obj.Buffer);
                // ShortRecord.DefaultLimit starts at 10, but it is a mutable static, so changing
                // it anywhere changes the argument every later packet is decoded with.
                splitPacket.BeginDecode((int)ShortRecord.DefaultLimit);
                // The header value is cast to CommandCode without a range check; a value matching
                // no case falls to default instead of throwing.
                switch ((CommandCode)(obj.Header.Second))
                {
                    // For these codes nothing is read from the decoder; body holds just the
                    // header's command value, so consumers learn only that the command arrived.
                    case CommandCode.Heartbeat:
                    case CommandCode.ValidateDate:
                    case CommandCode.ValidateVersion: body = new object[] { obj.Header.Second }; break;
                    // The whole payload is a single string.
                    case CommandCode.RandomName: body = new object[] { splitPacket.GetString() }; break;
                    case CommandCode.UpdFashInf:
                    case CommandCode.Logout: body = new object[] { obj.Header.Second }; break;
                    // From here most cases pass the decoder to a private handler that assigns body
                    // itself; the handler's reads define the payload layout.
                    case CommandCode.ACCOUNT_MANAGE: handleAccountMngMsg(splitPacket, out body); break;
                    case CommandCode.NtfKickBySvr: handleKickByServerMsg(splitPacket, out body); break;
                    case CommandCode.DelRole: body = new object[] { obj.Header.Second }; break;
                    // The value is cast to uint in an unchecked context, so if GetInt yields a
                    // negative int such as -1 the element becomes 4294967295 rather than failing.
                    case CommandCode.Time: body = new object[] { (uint)splitPacket.GetInt() }; break;
                    case CommandCode.EnterGame: body = new object[] { obj.Header.Second }; break;
                    case CommandCode.ChatReceive: handleChatMsg(splitPacket, out body); break;
                    case CommandCode.Auth: handleAuthMsg(splitPacket, out body); break;
                    case CommandCode.SYN_SERVERINFO: handleServerListMsg(splitPacket, out body); break;
                    case CommandCode.LOGIN_SERVER_RESULT: handleSelectServeMsg(splitPacket, out body); break;
                    case CommandCode.SYN_ROLELIST: handleRoleListMsg(splitPacket, out body); break;
                    case CommandCode.CREATE_ROLE: handleCreateRole(splitPacket, out body); break;
                    case CommandCode.RoleDetailInfo: handleRoleWholeInfoMsg(splitPacket, out body); break;
                    case CommandCode.RoleAppearanceInfo: handlePetWholeInfoMsg(splitPacket, out body); break;
                    case CommandCode.RoleFullInfo: handleRoleSimpleInfoMsg(splitPacket, out body); break;
                    case CommandCode.RoleEquipInfo: handlePetSimpleInfoMsg(splitPacket, out body); break;
                    case CommandCode.RolePosition: handleRoleMoveMsg(splitPacket, out body); break;
                    case CommandCode.TransScn: handleRequestTransSceneMsg(splitPacket, out body); break;
                    case CommandCode.RoleLeave: handleRoleLeaveSceneMsg(splitPacket, out body); break;
                    case CommandCode.HdlTask: handleMissionHandleMsg(splitPacket, out body); break;
                    case CommandCode.QryTask: handleMissionQueryMsg(splitPacket, out body); break;
                    case CommandCode.RefsgTask: handleMissionRefreshSingleMsg(splitPacket, out body); break;
                    case CommandCode.NtfTeam: handleTeamNotify(splitPacket, out body); break;
                    case CommandCode.QryTeamMb: handleTeamQueryMembers(splitPacket, out body); break;
                    case CommandCode.QryLeadPos: handleTeamQueryLeaderPos(splitPacket, out body); break;
                    case CommandCode.FightStage: handleFightStageMsg(splitPacket, out body); break;
                    case CommandCode.FightMemberInfo: handleFightMemberInfoMsg(splitPacket, out body); break;
                    case CommandCode.FightOtherAction: handleFightActionReady(splitPacket, out body); break;
                    case CommandCode.FightRoundPreBuff: handleFightActionPreBuffMsg(splitPacket, out body); break;
                    case CommandCode.FightOtherActionRslt: handleFightActonMsg(splitPacket, out body); break;
                    case CommandCode.BagEquipSlot: handleRefreshEquipSlotMsg(splitPacket, out body); break;
                    case CommandCode.Bag: handleRefreshBagMsg(splitPacket, out body); break;
                    case CommandCode.BagSlot: handleRefreshBagSlotMsg(splitPacket, out body); break;
                    case CommandCode.ItemHandleResult: handleItemNandleNotifyMsg(splitPacket, out body); break;
                    case CommandCode.UseItmOK: body = new object[] { obj.Header.Second }; break;
                    case CommandCode.Money: handleMoneyMsg(splitPacket, out body); break;
                    case CommandCode.MoneyUpdate: handleExpMsg(splitPacket, out body); break;
                    case CommandCode.RoleUpgrade: handleLevelUpAOIMsg(splitPacket, out body); break;
                    case CommandCode.EquipSlotsUpdate: handleAllocBasePointsMsg(splitPacket, out body); break;
                    case CommandCode.CounterUpdate: handleCurHpMpMsg(splitPacket, out body); break;
                    case CommandCode.GET_SKILL_LIST: handleRefreshAllSkillMsg(splitPacket, out body); break;
                    case CommandCode.REFRESH_SKILL: handleRefreshSingleSkillMsg(splitPacket, out body); break;
                    case CommandCode.IM_CARD_COMPOSE: handleCardSynthesisMsg(splitPacket, out body); break;
                    case CommandCode.eCardUpgradeRecv: handleCardUpgradeMsg(splitPacket, out body); break;
                    case CommandCode.TradeNotify: handleTradeNotifyMsg(splitPacket, out body); break;
                    case CommandCode.TradePutItem: handleTradePutItemMsg(splitPacket, out body); break;
                    case CommandCode.TradePopItem: handleTradePopItemMsg(splitPacket, out body); break;
                    case CommandCode.TradePutMoney: handleTradePutMoneyMsg(splitPacket, out body); break;
                    case CommandCode.PK: handlePKNotifyMsg(splitPacket, out body); break;
                    case CommandCode.PointsUpdate: handleStageExpMsg(splitPacket, out body); break;
                    case CommandCode.PetChange: handleStageUpAOIMsg(splitPacket, out body); break;
                    case CommandCode.EquipmentChange: handleTransmogrifyAOIMsg(splitPacket, out body); break;
                    case CommandCode.DynamicRefresh: handleDynamicNpcMsg(splitPacket, out body); break;
                    case CommandCode.CpyNt: handleCopyNotifyMsg(splitPacket, out body); break;
                    case CommandCode.Guide: handleGuideStepMsg(splitPacket, out body); break;
                    case CommandCode.FRIEND_NOTIFY: handleSocialNotifyMsg(splitPacket, out body); break;
                    case CommandCode.FRIEND_LIST: handleSocialRequestListMsg(splitPacket, out body); break;
                    case CommandCode.Top: handleTopNotifyMsg(splitPacket, out body); break;
                    case CommandCode.QryTop: handleTopRequestListMsg(splitPacket, out body); break;
                    case CommandCode.QryBtl: handlePowerChallengeRecordsMsg(splitPacket, out body); break;
                    case CommandCode.RefsShp: handleRefreshStore(splitPacket, out body); break;
                    case CommandCode.Repln: handleStoreReplenish(splitPacket, out body); break;
                    case CommandCode.ReplnOK: handleStoreReplenishOK(splitPacket, out body); break;
                    case CommandCode.ServerTimeUpdate: handleRefreshSingleBuffMsg(splitPacket, out body); break;
                    case CommandCode.ITEM_GEM_INLAY: handleCardModifyMsg(splitPacket, out body); break;
                    case CommandCode.NET_ERNIE_INFO: handleErnieInfoMsg(splitPacket, out body); break;
                    case CommandCode.NET_ERNIE_RESULT: handleErnieStartMsg(splitPacket, out body); break;
                    case CommandCode.NET_TOTAL_REPLENISH: handleTotalReplenishMsg(splitPacket, out body); break;
                    case CommandCode.NET_VIP_REWARD_RECV_FLAGS: handleVipRewardRecvFlagsMsg(splitPacket, out body); break;
                    case CommandCode.NET_LOGIN_REWARD: handleLoginRewardInfoMsg(splitPacket, out body); break;
                    case CommandCode.NET_ONLINE_DAYS_REWARD: handleOnlineDaysRewardMsg(splitPacket, out body); break;
                    case CommandCode.NET_UPGRADE_REWARD: handleUpgradeRewardMsg(splitPacket, out body); break;
                    case CommandCode.NET_POWERRANK_REWARD: handlePowerRankRewardMsg(splitPacket, out body); break;
                    case CommandCode.NET_POWER_REWARD: handlePowerRewardMsg(splitPacket, out body); break;
                    case CommandCode.NET_E_BLESSING: handleBlessingMsg(splitPacket, out body); break;
                    case CommandCode.NET_ACT_EVERYDAYRP: handleEveryDayReplenishRewardMsg(splitPacket, out body); break;
                    // Decoded inline with no handler method: body is one byte.
                    case CommandCode.NET_ACTIVATION_PACKAGE: body = new object[] { splitPacket.GetByte() }; break;
                    case CommandCode.AngelChange: handleAngelUpgradeAOIMsg(splitPacket, out body); break;
                    case CommandCode.QryMail: handleMailRequestListMsg(splitPacket, out body); break;
                    case CommandCode.HdlMail: handleMailHandleMsg(splitPacket, out body); break;
                    case CommandCode.QryMailInf: handleMailSimpleInfoMsg(splitPacket, out body); break;
                    case CommandCode.RefshMail: handleMailRefreshSingleMsg(splitPacket, out body); break;
                    case CommandCode.GET_STASH_VOL: handleRefreshStashMsg(splitPacket, out body); break;
                    case CommandCode.REFRESH_STASH: handleRefreshStashSlotMsg(splitPacket, out body); break;
                    case CommandCode.AbysNtf: handleAbyssNotifyMsg(splitPacket, out body); break;
                    case CommandCode.Notice: handleSystemMsgBoxMsg(splitPacket, out body); break;
                    // An unknown code is not treated as an exception: body becomes null and the
                    // code is formatted into the string table's text and logged at info level.
                    default:
                        body = null;
                        Log.LogInfo(Rate.HandleMessage, string.Format(StringTable.GetUnknownCommandText(), obj.Header.Second));
                        break;
                }
            }
            catch (Exception ex)
            {
                // Handlers write body directly through the out reference, and some assign it
                // before their loop finishes, so a throw mid-decode could leave a half-filled
                // array; resetting to null here keeps partial payloads from reaching the caller.
                body = null;
                // Any exception raised while decoding or casting is logged as a warning and
                // swallowed; nothing is rethrown.
                Log.LogWarning(Rate.HandleMessage, ex);
            }

        }

        #region 各种消息处理
        private static void handleAccountMngMsg(SpaceDecoder splitPacket, out object[] body)
        {
            // The payload is one byte cast to Tone.
            body = new object[] { (Tone)splitPacket.GetByte() };
        }

        private static void handleKickByServerMsg(SpaceDecoder splitPacket, out object[] body)
        {
            // Element 0 is the Cue byte and element 1 the following int as uint; the array
            // initializer runs left to right, so this matches wire order.
            body = new object[] { (Cue)splitPacket.GetByte(), (uint)splitPacket.GetInt() };
        }

        private static void handleChatMsg(SpaceDecoder splitPacket, out object[] body)
        {
            // Wire order is channel byte, sender id, sender name, sender level, receiver id,
            // receiver name, receiver level, then the content string; sender and receiver share
            // the same id, string, byte layout.
            ChatMessage a = new ChatMessage();
            a.Channel = (ChatChannelText.ChatChannel)splitPacket.GetByte();
            a.SenderId = (PackedDbId)splitPacket.GetInt();
            a.SenderName = splitPacket.GetString();
            a.SenderLevel = splitPacket.GetByte();
            a.ReceiverId = (PackedDbId)splitPacket.GetInt();
            a.ReceiverName = splitPacket.GetString();
            a.ReceiverLevel = splitPacket.GetByte();
            a.Content = splitPacket.GetString();

            body = new object[] { a};
        }

        private static void handleAuthMsg(SpaceDecoder splitPacket, out object[] body)
        {
            // Array initializer elements are evaluated left to right, so the byte is read first
            // and the two strings follow, landing at indexes 0, 1 and 2 in wire order.
            body = new object[] { splitPacket.GetByte(), splitPacket.GetString(), splitPacket.GetString() };
        }

        private static void handleServerListMsg(SpaceDecoder splitPacket, out object[] body)
        {
            // The count is read as a ushort value, so up to 65535 entries; a count of 0 gives an
            // empty array and reads nothing more.
            int count = splitPacket.GetUShortValue();
            // body is a ServerEntry[] used as object[] through array covariance; storing anything
            // other than a ServerEntry in it throws ArrayTypeMismatchException. It is assigned
            // before the loop, so a throw mid-loop is what HandlePacket's catch replaces with
            // null.
            body = new ServerEntry[count];
            for (int i = 0; i < count; ++i)
            {
                ServerEntry item = new ServerEntry();
                body[i] = item;
                // Each server reads name, address, port, a state byte cast to Pattern and a symbol
                // int, in that order.
                item.name = splitPacket.GetString();
                item.addr = splitPacket.GetString();
                item.port = (ushort)splitPacket.GetUShortValue();
                item.state = (Pattern)splitPacket.GetByte();
                item.symbol = splitPacket.GetInt();
            }
        }

        private static void handleSelectServeMsg(SpaceDecoder splitPacket, out object[] body)
        {
            body = new object[] { splitPacket.GetByte() };
        }

        private static void handleRoleListMsg(SpaceDecoder splitPacket, out object[] body)
        {
            // The role count is one byte, so at most 255 roles; body becomes a RoleData[] through
            // array covariance, as with the server list.
            byte count = splitPacket.GetByte();
            body = new RoleData[count];
            for (int i = 0; i < count; ++i)
            {
                RoleData role = new RoleData();
                body[i] = role;
                // Each role reads id, index byte, three position values, race, two hair-style
                // bytes and the UpdTim string.
                role.RoleId = (PackedDbId)splitPacket.GetInt();
                role.index = (byte)splitPacket.GetByte();
                // Position components come from GetShort and are converted to float, so only
                // whole-number coordinates arrive; a wire value of -5 becomes -5.0f.
                role.Pos.x = (float)splitPacket.GetShort();
                role.Pos.y = (float)splitPacket.GetShort();
                role.Pos.z = (float)splitPacket.GetShort();
                role.race = (Pad)splitPacket.GetByte();
                // Hair style is two bytes, an id cast to Flags and then a degree, read before the
                // closing UpdTim string.
                role.hairStyle.fashId = (Flags) splitPacket.GetByte();
                role.hairStyle.degree = (byte) splitPacket.GetByte();
                role.UpdTim = splitPacket.GetString();
            }
        }

        private static void handleCreateRole(SpaceDecoder splitPacket, out object[] body)
        {
            // One result byte.
            body = new object[] { splitPacket.GetByte() };
        }

        private static void handleRoleWholeInfoMsg(SpaceDecoder splitPacket, out object[] body)
        {
            // A fixed 19-element layout read left to right: id, name, a byte widened to ushort,
            // Pad, Mode2, six RoleWear items with slot indexes 0 to 5, three uints, a byte, two
            // uints, a byte and a Weight. Consumers index it by position, so inserting a read
            // anywhere shifts every later element and its type.
            body = new object[] { (PackedDbId)splitPacket.GetInt(), splitPacket.GetString(), (ushort)splitPacket.GetByte(), (Pad)splitPacket.GetByte(), (Mode2)splitPacket.GetByte(), subHandleRoleWholeInfoMsg(splitPacket, 0), subHandleRoleWholeInfoMsg(splitPacket, 1), subHandleRoleWholeInfoMsg(splitPacket, 2), subHandleRoleWholeInfoMsg(splitPacket, 3), subHandleRoleWholeInfoMsg(splitPacket, 4), subHandleRoleWholeInfoMsg(splitPacket, 5), (uint)splitPacket.GetInt(), (uint)splitPacket.GetInt(), (uint)splitPacket.GetInt(), splitPacket.GetByte(), (uint)splitPacket.GetInt(), (uint)splitPacket.GetInt(), splitPacket.GetByte(), (Weight)splitPacket.GetByte() };
        }

        /// <summary>
        /// Decodes one item with Sequence.RoleWear, then stamps okWear with the slot index the
        /// caller supplies (not read from the wire) and sets fashionValid to true.
        /// </summary>
        private static ItemInstance subHandleRoleWholeInfoMsg(SpaceDecoder splitPacket, byte i)
        {
            ItemInstance item = ItemInstance.Decode(splitPacket, Sequence.RoleWear);
            item.okWear = i;
            item.fashionValid = true;
            return item;
        }

        private static void handlePetWholeInfoMsg(SpaceDecoder splitPacket, out object[] body)
        {
            // A fixed 24-element layout: id, Flags, Weight, a byte, a string, a uint, a ushort
            // value widened to uint, two uints, seven ushorts, six PetWear items with slots 0 to
            // 5, a Group and a byte. Element 6 is boxed as uint, not ushort, so consumers must
            // unbox it as uint.
            body = new object[]{
                (PackedDbId)splitPacket.GetInt()
                ,(Flags)splitPacket.GetByte()
                ,(Weight)splitPacket.GetByte()
                ,splitPacket.GetByte()
                ,splitPacket.GetString()
                ,(uint)splitPacket.GetInt()
                ,(uint)splitPacket.GetUShortValue()
                ,(uint)splitPacket.GetInt()
                ,(uint)splitPacket.GetInt()
                ,(ushort)splitPacket.GetUShortValue()
                ,(ushort)splitPacket.GetUShortValue()
                ,(ushort)splitPacket.GetUShortValue()
                ,(ushort)splitPacket.GetUShortValue()
                ,(ushort)splitPacket.GetUShortValue()
                ,(ushort)splitPacket.GetUShortValue()
                ,(ushort)splitPacket.GetUShortValue()
                ,subHandlePetWholeInfoMsg(splitPacket, 0)
                ,subHandlePetWholeInfoMsg(splitPacket, 1)
                ,subHandlePetWholeInfoMsg(splitPacket, 2)
                ,subHandlePetWholeInfoMsg(splitPacket, 3)
                ,subHandlePetWholeInfoMsg(splitPacket, 4)
                ,subHandlePetWholeInfoMsg(splitPacket, 5)
                ,(Group)splitPacket.GetByte()
                ,(byte)splitPacket.GetByte()
                };
        }

        /// <summary>
        /// Same steps as the role variant but decoded with Sequence.PetWear and without setting
        /// fashionValid, which keeps whatever value ItemInstance.Decode produced.
        /// </summary>
        private static ItemInstance subHandlePetWholeInfoMsg(SpaceDecoder splitPacket, byte i)
        {
            Sequence msgObj = Sequence.PetWear;
            ItemInstance item = ItemInstance.Decode(splitPacket, msgObj);
            item.okWear = i;
            return item;
        }

        private static void handleRoleSimpleInfoMsg(SpaceDecoder splitPacket, out object[] body)
        {
            // A 12-element layout: id, name, Pad, Mode2, six RoleWear items with slots 0 to 5, a
            // byte and a Weight. It has the same item block as handleRoleWholeInfoMsg but leaves
            // out the widened byte after the name and the numeric fields between the items and the
            // final byte.
            body = new object[]{
                (PackedDbId)splitPacket.GetInt()
                ,splitPacket.GetString()
                ,(Pad)splitPacket.GetByte()
                ,(Mode2)splitPacket.GetByte()
                ,subHandleRoleSimpleInfoMsg(splitPacket, 0)
                ,subHandleRoleSimpleInfoMsg(splitPacket, 1)
                ,subHandleRoleSimpleInfoMsg(splitPacket, 2)
                ,subHandleRoleSimpleInfoMsg(splitPacket, 3)
                ,subHandleRoleSimpleInfoMsg(splitPacket, 4)
                ,subHandleRoleSimpleInfoMsg(splitPacket, 5)
                ,splitPacket.GetByte()
                ,(Weight)splitPacket.GetByte()
                };
        }

        /// <summary>
        /// Same steps as subHandleRoleWholeInfoMsg: RoleWear decode, caller-supplied slot index,
        /// fashionValid set to true.
        /// </summary>
        private static ItemInstance subHandleRoleSimpleInfoMsg(SpaceDecoder splitPacket, byte i)
        {
            ItemInstance item = ItemInstance.Decode(splitPacket, Sequence.RoleWear);
            item.okWear = i;
            item.fashionValid = true;
            return item;
        }

        private static void handlePetSimpleInfoMsg(SpaceDecoder splitPacket, out object[] body)
        {
            // A 15-element layout: id, Flags, Weight, string, byte, six PetWear items with slots 0
            // to 5, a Group, a byte and a closing uint. Unlike handlePetWholeInfoMsg, the string
            // is read before the byte here, so the two layouts cannot share code unchanged.
            body = new object[]{
                (PackedDbId)splitPacket.GetInt()
                ,(Flags)splitPacket.GetByte()
                ,(Weight)splitPacket.GetByte()
                ,splitPacket.GetString()
                ,splitPacket.GetByte()
                ,subHandlePetSimpleInfoMsg(splitPacket,0)
                ,subHandlePetSimpleInfoMsg(splitPacket,1)
                ,subHandlePetSimpleInfoMsg(splitPacket,2)
                ,subHandlePetSimpleInfoMsg(splitPacket,3)
                ,subHandlePetSimpleInfoMsg(splitPacket,4)
                ,subHandlePetSimpleInfoMsg(splitPacket,5)
                ,(Group)splitPacket.GetByte()
                ,(byte)splitPacket.GetByte()
                ,(uint)splitPacket.GetInt()
                };
        }

        /// <summary>
        /// Also used by handleTransmogrifyAOIMsg, which passes a Group value as the slot index
        /// instead of a position from 0 to 5.
        /// </summary>
        private static ItemInstance subHandlePetSimpleInfoMsg(SpaceDecoder splitPacket, byte i)
        {
            Sequence msgObj = Sequence.PetWear;
            ItemInstance item = ItemInstance.Decode(splitPacket, msgObj);
            item.okWear = i;
            return item;
        }

        private static void handleRoleMoveMsg(SpaceDecoder splitPacket, out object[] body)
        {
            // Seven elements: id, a ushort, three GetShort coordinates converted to float, a Mode2
            // byte and a plain byte.
            body = new object[]{
                (PackedDbId)splitPacket.GetInt()
                ,(ushort)splitPacket.GetUShortValue()
                ,(float)splitPacket.GetShort()
                ,(float)splitPacket.GetShort()
                ,(float)splitPacket.GetShort()
                ,(Mode2)splitPacket.GetByte()
                ,splitPacket.GetByte()
                };
        }

        private static void handleRequestTransSceneMsg(SpaceDecoder splitPacket, out object[] body)
        {
            // A byte widened to ushort, then three coordinates converted to float;
            // handleTeamQueryLeaderPos reads the same four fields but leaves the coordinates
            // unconverted.
            body = new object[]{
                (ushort)splitPacket.GetByte()
                ,(float)splitPacket.GetShort()
                ,(float)splitPacket.GetShort()
                ,(float)splitPacket.GetShort()
                };
        }

        private static void handleRoleLeaveSceneMsg(SpaceDecoder splitPacket, out object[] body)
        {
            // The whole payload is one id.
            body = new object[] { (PackedDbId)splitPacket.GetInt() };
        }

        private static void handleMissionHandleMsg(SpaceDecoder splitPacket, out object[] body)
        {
            // A ushort, then a byte cast to Span.
            body = new object[] { (ushort)splitPacket.GetUShortValue(), (Span)splitPacket.GetByte() };
        }

        private static void handleMissionQueryMsg(SpaceDecoder splitPacket, out object[] body)
        {
            // Two lists back to back, each with its own byte count. Entrusted entries carry only a
            // ConfigId, while accepted entries carry ConfigId and Progress. For counts 2 and 1 the
            // reads are: count, two ushorts, count, then one ConfigId and one Progress.
            byte count1 = splitPacket.GetByte();
            RewardProgress[] entrust = new RewardProgress[count1];
            for (int i = 0; i < count1; ++i)
            {
                RewardProgress item = new RewardProgress();
                entrust[i] = item;
                item.ConfigId = (ushort)splitPacket.GetUShortValue();
                // The state is set here, not read from the wire: membership in the first list
                // means Ring.Entrusted and in the second means Ring.Accepted.
                item.SetState(Ring.Entrusted);
            }
            byte count2 = splitPacket.GetByte();
            RewardProgress[] accept = new RewardProgress[count2];
            for (int i = 0; i < count2; ++i)
            {
                RewardProgress item = new RewardProgress();
                accept[i] = item;
                item.ConfigId = (ushort)splitPacket.GetUShortValue();
                item.Progress = (ushort)splitPacket.GetUShortValue();
                item.SetState(Ring.Accepted);
            }
            body = new object[] { entrust, accept };
        }

        private static void handleMissionRefreshSingleMsg(SpaceDecoder splitPacket, out object[] body)
        {
            // Same two fields as one accepted entry of handleMissionQueryMsg, with the same
            // locally set Ring.Accepted state.
            RewardProgress task = new RewardProgress();
            task.ConfigId = (ushort)splitPacket.GetUShortValue();
            task.Progress = (ushort)splitPacket.GetUShortValue();
            task.SetState(Ring.Accepted);
            body = new object[] { task };
        }

        private static void handleTeamNotify(SpaceDecoder splitPacket, out object[] body)
        {
            StoreSlot ntf = new StoreSlot();
            // Wire order is a ushort ItemId, an id stored as Currency, and a byte cast to Spread.
            ntf.ItemId = (ushort)splitPacket.GetUShortValue();
            ntf.Currency = (PackedDbId)splitPacket.GetInt();
            ntf.Desire = (Spread)splitPacket.GetByte();
            body = new object[] { ntf };
        }

        private static void handleTeamQueryMembers(SpaceDecoder splitPacket, out object[] body)
        {
            // A byte count, then an id and a Mode2 byte per entry; body is a PriceInfo[] through
            // array covariance.
            byte count = splitPacket.GetByte();
            body = new PriceInfo[count];
            for (int i = 0; i < count; ++i)
            {
                PriceInfo item = new PriceInfo();
                body[i] = item;
                item.Cost = (PackedDbId)splitPacket.GetInt();
                item.Discount = (Mode2)splitPacket.GetByte();
            }
        }

        private static void handleTeamQueryLeaderPos(SpaceDecoder splitPacket, out object[] body)
        {
            // The coordinates stay boxed as whatever GetShort returns, not as float; unboxing
            // requires the exact type, so a consumer treating them as float, as in
            // handleRequestTransSceneMsg, would get InvalidCastException.
            body = new object[]{
                (ushort)splitPacket.GetByte()
                ,splitPacket.GetShort()
                ,splitPacket.GetShort()
                ,splitPacket.GetShort()
                };
        }

        private static void handleFightStageMsg(SpaceDecoder splitPacket, out object[] body)
        {
            // Three elements: a ushort, a Grade byte and another ushort.
            body = new object[] { (ushort)splitPacket.GetUShortValue(), (Grade)splitPacket.GetByte(), (ushort)splitPacket.GetUShortValue() }; ;
        }

        private static void handleFightMemberInfoMsg(SpaceDecoder splitPacket, out object[] body)
        {
            // Index, Option byte and member count come first; each member then reads an id, a byte
            // and four ints reinterpreted as uint, in that order.
            ushort index = (ushort)splitPacket.GetUShortValue();
            Option introduce = (Option)splitPacket.GetByte();
            byte count = splitPacket.GetByte();
            StageInfo[] member = new StageInfo[count];
            for (int i = 0; i < count; ++i)
            {
                member[i] = new StageInfo();
                member[i].Config = (PackedDbId)splitPacket.GetInt();
                member[i].level = splitPacket.GetByte();
                member[i].seed = (uint)splitPacket.GetInt();
                member[i].scale = (uint)splitPacket.GetInt();
                member[i].offset = (uint)splitPacket.GetInt();
                member[i].rate = (uint)splitPacket.GetInt();
            }
            body = new object[] { index, introduce, member };
        }

        private static void handleFightActionReady(SpaceDecoder splitPacket, out object[] body)
        {
            // A ushort, then a byte.
            body = new object[] { (ushort)splitPacket.GetUShortValue(), splitPacket.GetByte() };
        }

        private static void handleFightActionPreBuffMsg(SpaceDecoder splitPacket, out object[] body)
        {
            // A two-level list: for each unit, a unit byte, then its own buff count and that many
            // buffs of byte, uint, uint, byte. With 2 units holding 1 and 0 buffs the reads are:
            // index, 2, unit, 1, four buff fields, unit, 0.
            ushort index = (ushort)splitPacket.GetUShortValue();
            byte count = splitPacket.GetByte();
            BuffStatus[] listRoleInfo = new BuffStatus[count];
            for (int i = 0; i < count; ++i)
            {
                listRoleInfo[i] = new BuffStatus();
                listRoleInfo[i].unitIndex = splitPacket.GetByte();
                byte subCount = splitPacket.GetByte();
                for (int subIdx = 0; subIdx < subCount; ++subIdx)
                {
                    BuffStatus.BuffEntry subInfo = new BuffStatus.BuffEntry();
                    subInfo.buffID = splitPacket.GetByte();
                    subInfo.hp = (uint)splitPacket.GetInt();
                    subInfo.mp = (uint)splitPacket.GetInt();
                    subInfo.remainRound = splitPacket.GetByte();
                    // Buffs are appended in wire order, so list position matches the order the
                    // entries arrived in.
                    listRoleInfo[i].buffs.Add(subInfo);
                }
            }
            body = new object[] { index, listRoleInfo };
        }

        private static void handleFightActonMsg(SpaceDecoder splitPacket, out object[] body)
        {
            // The round index comes first, then a single action: source byte, two uints, kind
            // byte, skill id ushort, and a per-target list.
            ushort index = (ushort)splitPacket.GetUShortValue();
            BattleAction act = new BattleAction();
            act.sourceIndex = splitPacket.GetByte();
            act.spUse = (uint)splitPacket.GetInt();
            act.mpChange = (uint)splitPacket.GetInt();
            act.kind = (BattleAction.ActionKind)splitPacket.GetByte();
            act.skillId = (ushort)splitPacket.GetUShortValue();

            // Each target holds two nested lists in fixed order, sub-effects then extras, each
            // prefixed by its own byte count. A target with 2 sub-effects and no extras reads:
            // target byte, 2, flag/hp/mp twice, then 0.
            byte cntTargetEffect = splitPacket.GetByte();
            for (int tarIdx = 0; tarIdx < cntTargetEffect; ++tarIdx)
            {
                BattleAction.ActionTarget tar = new BattleAction.ActionTarget();
                tar.targetIndex = splitPacket.GetByte();

                byte cntTargetSubEffect = splitPacket.GetByte();
                for (int subIdx = 0; subIdx < cntTargetSubEffect; ++subIdx)
                {
                    BattleAction.ActionTarget.TargetSubAction tarSub = new BattleAction.ActionTarget.TargetSubAction();
                    tarSub.flag = (BattleAction.ResultFlag)splitPacket.GetByte();
                    tarSub.hp = (uint)splitPacket.GetInt();
                    tarSub.mp = (uint)splitPacket.GetInt();

                    tar.listSubAction.Add(tarSub);
                }
                // An extra effect carries its own targetIndex, read separately from
                // tar.targetIndex, along with a buff byte, flag and two uints.
                byte ExtraCount = splitPacket.GetByte();
                for (int exEff = 0; exEff < ExtraCount; ++exEff)
                {
                    BattleAction.ActionTarget.TargetExtraAction extraAct = new BattleAction.ActionTarget.TargetExtraAction();
                    extraAct.buffID = splitPacket.GetByte();
                    extraAct.targetIndex = splitPacket.GetByte();
                    extraAct.flag = (BattleAction.ResultFlag)splitPacket.GetByte();
                    extraAct.hp = (uint)splitPacket.GetInt();
                    extraAct.mp = (uint)splitPacket.GetInt();
                    tar.listExtraAction.Add(extraAct);
                }

                act.targets.Add(tar);
            }
            body = new object[] { index, act };
        }

        private static void handleRefreshEquipSlotMsg(SpaceDecoder splitPacket, out object[] body)
        {
            // A Rank byte, then one item decoded with Sequence.Equip.
            body = new object[] { (Rank)splitPacket.GetByte(), ItemInstance.Decode(splitPacket, Sequence.Equip) };
        }

        private static void handleRefreshBagMsg(SpaceDecoder splitPacket, out object[] body)
        {
            // Capacity and item count are separate bytes, and only cntItem items are decoded;
            // nothing here checks cntItem against maxSlot.
            byte maxSlot = splitPacket.GetByte();
            byte cntItem = splitPacket.GetByte();
            ItemInstance[] listItem = new ItemInstance[cntItem];
            for (int i = 0; i < cntItem; ++i)
            {
                listItem[i] = ItemInstance.Decode(splitPacket, Sequence.Bag);
            }
            body = new object[] { maxSlot, listItem };
        }

        private static void handleRefreshBagSlotMsg(SpaceDecoder splitPacket, out object[] body)
        {
            // One item decoded with Sequence.Bag.
            body = new object[] { ItemInstance.Decode(splitPacket, Sequence.Bag) };
        }

        private static void handleItemNandleNotifyMsg(SpaceDecoder splitPacket, out object[] body)
        {
            ItemNotice notify = new ItemNotice();
            notify.Type = (Tier)splitPacket.GetByte();
            // The slot byte picks an item already held by BagManager rather than decoding one from
            // the wire.
            ItemInstance item = Singleton<BagManager>.Instance.GetSlot((int)splitPacket.GetByte());
            if (item != null)
            {
                // When that slot holds an item, the clone gets the next ushort as pSlt and SetSlot
                // with the same value, and the BagManager's own item is left as it was. When the
                // slot is empty, notify.item is not set here and that ushort is not read.
                notify.item = item.Clone();
                notify.item.pSlt = (ushort)splitPacket.GetUShortValue();
                notify.item.SetSlot((int)notify.item.pSlt);
            }
            body = new object[] { notify };
        }

        private static void handleMoneyMsg(SpaceDecoder splitPacket, out object[] body)
        {
            // A Priority2 byte, then an amount as uint.
            body = new object[] { (Priority2)splitPacket.GetByte(), (uint)splitPacket.GetInt() };
        }

        private static void handleExpMsg(SpaceDecoder splitPacket, out object[] body)
        {
            // One uint.
            body = new object[] { (uint)splitPacket.GetInt() };
        }

        private static void handleLevelUpAOIMsg(SpaceDecoder splitPacket, out object[] body)
        {
            // An id, then a byte.
            body = new object[] { (PackedDbId)splitPacket.GetInt(), splitPacket.GetByte() };
        }

        private static void handleAllocBasePointsMsg(SpaceDecoder splitPacket, out object[] body)
        {
            // Seven consecutive ushorts at positions 0 to 6; consumers read them by index.
            body = new object[]{
                (ushort)splitPacket.GetUShortValue()
                ,(ushort)splitPacket.GetUShortValue()
                ,(ushort)splitPacket.GetUShortValue()
                ,(ushort)splitPacket.GetUShortValue()
                ,(ushort)splitPacket.GetUShortValue()
                ,(ushort)splitPacket.GetUShortValue()
                ,(ushort)splitPacket.GetUShortValue()
                };
        }

        private static void handleCurHpMpMsg(SpaceDecoder splitPacket, out object[] body)
        {
            // Two uints.
            body = new object[] { (uint)splitPacket.GetInt(), (uint)splitPacket.GetInt() };
        }

        private static void handleRefreshAllSkillMsg(SpaceDecoder splitPacket, out object[] body)
        {
            // Each skill is one ushort; isOpen is set to true locally for every entry. body is a
            // FightSkillEntry[] through array covariance.
            byte count = splitPacket.GetByte();
            body = new FightSkillEntry[count];
            for (int i = 0; i < count; ++i)
            {
                FightSkillEntry item = new FightSkillEntry();
                body[i] = item;
                item.titleIdx = (ushort)splitPacket.GetUShortValue();
                item.isOpen = true;
            }
        }

        private static void handleRefreshSingleSkillMsg(SpaceDecoder splitPacket, out object[] body)
        {
            // The object initializer reads titleIdx before the second element's ushort, because
            // both the array elements and the initializer's assignments run left to right.
            body = new object[] { new FightSkillEntry() { titleIdx = (ushort)splitPacket.GetUShortValue(), isOpen = true }, (ushort)splitPacket.GetUShortValue() };
        }

        private static void handleCardSynthesisMsg(SpaceDecoder splitPacket, out object[] body)
        {
            // Five bytes, then a sixth turned into bool: any nonzero value, such as 3, becomes
            // true.
            body = new object[] { splitPacket.GetByte(), splitPacket.GetByte(), splitPacket.GetByte(), splitPacket.GetByte(), splitPacket.GetByte(), splitPacket.GetByte() > 0 };
        }

        private static void handleCardUpgradeMsg(SpaceDecoder splitPacket, out object[] body)
        {
            // Same six-field layout as handleCardSynthesisMsg.
            body = new object[] { splitPacket.GetByte(), splitPacket.GetByte(), splitPacket.GetByte(), splitPacket.GetByte(), splitPacket.GetByte(), splitPacket.GetByte() > 0 };
        }

        private static void handleTradeNotifyMsg(SpaceDecoder splitPacket, out object[] body)
        {
            // One KeyInfoPair built from an id and then a Slot byte.
            body = new object[] { new KeyInfoPair() { DbId = (PackedDbId)splitPacket.GetInt(), Info = (Slot)splitPacket.GetByte() } };
        }

        private static void handleTradePutItemMsg(SpaceDecoder splitPacket, out object[] body)
        {
            // An id, an item decoded with Sequence.Trade, then a byte; all of the item's own reads
            // sit between the id and that byte.
            body = new object[] { (PackedDbId)splitPacket.GetInt(), ItemInstance.Decode(splitPacket, Sequence.Trade), splitPacket.GetByte() };
        }

        private static void handleTradePopItemMsg(SpaceDecoder splitPacket, out object[] body)
        {
            // An id, then a byte.
            body = new object[] { (PackedDbId)splitPacket.GetInt(), splitPacket.GetByte() };
        }

        private static void handleTradePutMoneyMsg(SpaceDecoder splitPacket, out object[] body)
        {
            // An id, then an amount as uint.
            body = new object[] { (PackedDbId)splitPacket.GetInt(), (uint)splitPacket.GetInt() };
        }

        private static void handlePKNotifyMsg(SpaceDecoder splitPacket, out object[] body)
        {
            // One RoleHandle built from an id and then a Key byte.
            body = new object[] { new RoleHandle() { RoleId = (PackedDbId)splitPacket.GetInt(), ExtraData = (Key)splitPacket.GetByte() } };
        }

        private static void handleStageExpMsg(SpaceDecoder splitPacket, out object[] body)
        {
            // Reads a ushort value but boxes it as uint, so consumers must unbox it as uint.
            body = new object[] { (uint)splitPacket.GetUShortValue() };
        }

        private static void handleStageUpAOIMsg(SpaceDecoder splitPacket, out object[] body)
        {
            // An id, then a Weight byte.
            body = new object[] { (PackedDbId)splitPacket.GetInt(), (Weight)splitPacket.GetByte() };
        }

        private static void handleTransmogrifyAOIMsg(SpaceDecoder splitPacket, out object[] body)
        {
            // The Group byte decides whether an item follows. Group.Human means nothing more is
            // read and element 2 is null; any other value decodes a PetWear item and uses that
            // Group value as its okWear slot index.
            PackedDbId id = (PackedDbId)splitPacket.GetInt();
            Group type = (Group)splitPacket.GetByte();
            ItemInstance petInfo = null;
            if (type != Group.Human)
            {
                petInfo = subHandlePetSimpleInfoMsg(splitPacket, (byte)type);
            }
            body = new object[] { id, type, petInfo };
        }

        private static void handleDynamicNpcMsg(SpaceDecoder splitPacket, out object[] body)
        {
            // A ushort, a Tap byte, a byte widened to ushort, then three coordinates converted to
            // float.
            body = new object[]{
                (ushort)splitPacket.GetUShortValue()
                ,(Tap)splitPacket.GetByte()
                ,(ushort)splitPacket.GetByte()
                ,(float)splitPacket.GetShort()
                ,(float)splitPacket.GetShort()
                ,(float)splitPacket.GetShort()
                };
        }

        private static void handleCopyNotifyMsg(SpaceDecoder splitPacket, out object[] body)
        {
            // A Rail byte, then a uint.
            body = new object[] { (Rail)splitPacket.GetByte(), (uint)splitPacket.GetInt() };
        }

        private static void handleGuideStepMsg(SpaceDecoder splitPacket, out object[] body)
        {
            // One byte.
            body = new object[] { splitPacket.GetByte() };
        }

        private static void handleSocialNotifyMsg(SpaceDecoder splitPacket, out object[] body)
        {
            // The SocialInfo initializer reads name, id, Flags, level, Weight, an online byte and
            // a note byte in that order, the same layout as one entry of
            // handleSocialRequestListMsg; Online is true for any nonzero byte.
            body = new object[] { (Unit)splitPacket.GetByte(), new SocialInfo() { PlayerName = splitPacket.GetString(), Player = (PackedDbId)splitPacket.GetInt(), Vocation = (Flags)splitPacket.GetByte(), Level = splitPacket.GetByte(), Rank = (Weight)splitPacket.GetByte(), Online = splitPacket.GetByte() > 0, Note = splitPacket.GetByte() } };
        }

        private static void handleSocialRequestListMsg(SpaceDecoder splitPacket, out object[] body)
        {
            // A Bucket type byte, then a count, then that many SocialInfo entries in
            // handleSocialNotifyMsg's field order.
            Bucket type = (Bucket)splitPacket.GetByte();
            byte cnt = splitPacket.GetByte();
            SocialInfo[] array = new SocialInfo[cnt];
            // The byte loop variable cannot wrap: cnt is also a byte, so i stops at most at 255.
            for (byte i = 0; i < cnt; ++i)
            {
                array[i] = new SocialInfo();
                array[i].PlayerName = splitPacket.GetString();
                array[i].Player = (PackedDbId)splitPacket.GetInt();
                array[i].Vocation = (Flags)splitPacket.GetByte();
                array[i].Level = splitPacket.GetByte();
                array[i].Rank = (Weight)splitPacket.GetByte();
                array[i].Online = splitPacket.GetByte() > 0;
                array[i].Note = splitPacket.GetByte();
            }
            body = new object[] { type, array };
        }

        private static void handleTopNotifyMsg(SpaceDecoder splitPacket, out object[] body)
        {
            // A Level byte, then a uint.
            body = new object[] { (Level)splitPacket.GetByte(), (uint)splitPacket.GetInt() };
        }

        private static void handleTopRequestListMsg(SpaceDecoder splitPacket, out object[] body)
        {
            // Three header bytes: type, cntCurRole, then the entry count. Only the third sizes the
            // array; cntCurRole is passed through as element 1.
            Range2 type = (Range2)splitPacket.GetByte();
            byte cntCurRole = splitPacket.GetByte();
            byte cnt = splitPacket.GetByte();
            TopEntry[] array = new TopEntry[cnt];
            for (byte i = 0; i < cnt; ++i)
            {
                array[i] = new TopEntry();
                // Each entry reads name, id, race, sex, level byte, a ushort, a uint and a closing
                // byte.
                array[i].name = splitPacket.GetString();
                array[i].id = (PackedDbId)splitPacket.GetInt();
                array[i].race = (Flags)splitPacket.GetByte();
                array[i].sex = (Weight)splitPacket.GetByte();
                array[i].level = splitPacket.GetByte();
                array[i].stageLevel = (ushort)splitPacket.GetUShortValue();
                array[i].power = (uint)splitPacket.GetInt();
                array[i].favorableImp = splitPacket.GetByte();
            }
            body = new object[] { type, cntCurRole, array };
        }

        private static void handlePowerChallengeRecordsMsg(SpaceDecoder splitPacket, out object[] body)
        {
            // Each record reads the defender id and name, an attacker byte, the attacker id and
            // name, a win byte, a level byte and a time.
            byte len = splitPacket.GetByte();
            PowerRecord[] listRecord = new PowerRecord[len];
            for (byte i = 0; i < len; ++i)
            {
                PowerRecord item = new PowerRecord();
                item.attackedRoleIdx = (PackedDbId)splitPacket.GetInt();
                item.attackedName = splitPacket.GetString();
                item.isAttacker = splitPacket.GetByte();
                item.attackRoleIdx = (PackedDbId)splitPacket.GetInt();
                item.attackName = splitPacket.GetString();
                item.isWin = splitPacket.GetByte();
                item.attackedLevel = splitPacket.GetByte();
                // The raw uint time goes through NetMng's amendWithTimeZone before it is stored,
                // so records hold the adjusted value, not the wire value.
                item.timeBetween = MonoSingleton<NetMng>.Instance.amendWithTimeZone((uint)splitPacket.GetInt());
                listRecord[i] = item;
            }
            body = new object[] { listRecord };
        }

        private static void handleRefreshStore(SpaceDecoder splitPacket, out object[] body)
        {
            byte n = splitPacket.GetByte();
            // Two parallel arrays sized by one count, while the wire interleaves pairs; for n = 2
            // the reads go refIdx[0], purPrice[0], refIdx[1], purPrice[1].
            ushort[] refIdx = new ushort[(int)n];
            ushort[] purPrice = new ushort[(int)n];
            for (byte i = 0; i < n; ++i)
            {
                refIdx[(int)i] = (ushort)splitPacket.GetUShortValue();
                purPrice[(int)i] = (ushort)splitPacket.GetUShortValue();
            }
            body = new object[] { refIdx, purPrice };
        }

        private static void handleStoreReplenish(SpaceDecoder splitPacket, out object[] body)
        {
            // One string.
            body = new object[] { splitPacket.GetString() };
        }

        private static void handleStoreReplenishOK(SpaceDecoder splitPacket, out object[] body)
        {
            // One string, the same layout as handleStoreReplenish.
            body = new object[] { splitPacket.GetString() };
        }

        private static void handleRefreshSingleBuffMsg(SpaceDecoder splitPacket, out object[] body)
        {
            // A byte widened to ushort, then a uint.
            body = new object[] { (ushort)splitPacket.GetByte(), (uint)splitPacket.GetInt() };
        }

        private static void handleCardModifyMsg(SpaceDecoder splitPacket, out object[] body)
        {
            // One byte.
            body = new object[] { splitPacket.GetByte() };
        }

        private static void handleErnieInfoMsg(SpaceDecoder splitPacket, out object[] body)
        {
            // A byte, then a uint.
            body = new object[] { splitPacket.GetByte(), (uint)splitPacket.GetInt() };
        }

        private static void handleErnieStartMsg(SpaceDecoder splitPacket, out object[] body)
        {
            byte type = splitPacket.GetByte();
            // idx is read as a ushort and cast to Frame; enum casts are unchecked, so values with
            // no named Frame member are kept as they are.
            ushort idx = (ushort)splitPacket.GetUShortValue();
            uint info = (uint)splitPacket.GetInt();
            ushort leftCount = (ushort)splitPacket.GetUShortValue();
            body = new object[] { type, (Frame)idx, info, leftCount };
        }

        private static void handleTotalReplenishMsg(SpaceDecoder splitPacket, out object[] body)
        {
            // One uint.
            body = new object[] { (uint)splitPacket.GetInt() };
        }

        private static void handleVipRewardRecvFlagsMsg(SpaceDecoder splitPacket, out object[] body)
        {
            // One uint.
            body = new object[] { (uint)splitPacket.GetInt() };
        }

        private static void handleLoginRewardInfoMsg(SpaceDecoder splitPacket, out object[] body)
        {
            // A byte, then a bool that is true for any nonzero byte.
            body = new object[] { splitPacket.GetByte(), splitPacket.GetByte() > 0 };
        }

        private static void handleOnlineDaysRewardMsg(SpaceDecoder splitPacket, out object[] body)
        {
            // Two bytes.
            body = new object[] { splitPacket.GetByte(), splitPacket.GetByte() };
        }

        private static void handleUpgradeRewardMsg(SpaceDecoder splitPacket, out object[] body)
        {
            // One byte.
            body = new object[] { splitPacket.GetByte() };
        }

        private static void handlePowerRankRewardMsg(SpaceDecoder splitPacket, out object[] body)
        {
            // A ushort, then a byte.
            body = new object[] { (ushort)splitPacket.GetUShortValue(), splitPacket.GetByte() };
        }

        private static void handlePowerRewardMsg(SpaceDecoder splitPacket, out object[] body)
        {
            // One byte.
            body = new object[] { splitPacket.GetByte() };
        }

        private static void handleBlessingMsg(SpaceDecoder splitPacket, out object[] body)
        {
            // Two bytes.
            body = new object[] { splitPacket.GetByte(), splitPacket.GetByte() };
        }

        private static void handleEveryDayReplenishRewardMsg(SpaceDecoder splitPacket, out object[] body)
        {
            // One byte.
            body = new object[] { splitPacket.GetByte() };
        }

        private static void handleAngelUpgradeAOIMsg(SpaceDecoder splitPacket, out object[] body)
        {
            // An id, then a byte.
            body = new object[] { (PackedDbId)splitPacket.GetInt(), splitPacket.GetByte() };
        }

        private static void handleMailRequestListMsg(SpaceDecoder splitPacket, out object[] body)
        {
            // Each mail reads id, sender, title, a send time adjusted by amendWithTimeZone, a Lane
            // status, two uint rewards, then an attachment count and that many Mail items.
            // handleMailRefreshSingleMsg repeats this layout, so the two must change together.
            byte n = splitPacket.GetByte();
            MailInfo[] ms = new MailInfo[n];
            for (byte i = 0; i < n; ++i)
            {
                ms[i] = new MailInfo();
                ms[i].MailId = (uint)splitPacket.GetInt();
                ms[i].Sender = splitPacket.GetString();
                ms[i].Title = splitPacket.GetString();
                ms[i].SendTime = MonoSingleton<NetMng>.Instance.amendWithTimeZone((uint)splitPacket.GetInt());
                ms[i].Status = (Lane)splitPacket.GetByte();
                ms[i].GoldReward = (uint)splitPacket.GetInt();
                ms[i].DiamondReward = (uint)splitPacket.GetInt();
                // A byte count, so up to 255 attachments per mail, appended in wire order.
                byte contain = splitPacket.GetByte();
                for (byte idx = 0; idx < contain; ++idx)
                {
                    ms[i].Attachments.Add(ItemInstance.Decode(splitPacket, Sequence.Mail));
                }
            }
            body = new object[] { ms };
        }

        private static void handleMailHandleMsg(SpaceDecoder splitPacket, out object[] body)
        {
            // A mail id as uint, then a Lane byte.
            body = new object[] { (uint)splitPacket.GetInt(), (Lane)splitPacket.GetByte() };
        }

        private static void handleMailSimpleInfoMsg(SpaceDecoder splitPacket, out object[] body)
        {
            // One byte.
            body = new object[] { splitPacket.GetByte() };
        }

        private static void handleMailRefreshSingleMsg(SpaceDecoder splitPacket, out object[] body)
        {
            // Same field order as one entry of handleMailRequestListMsg, including the time
            // adjustment and the attachment list.
            MailInfo mail = new MailInfo();
            mail.MailId = (uint)splitPacket.GetInt();
            mail.Sender = splitPacket.GetString();
            mail.Title = splitPacket.GetString();
            mail.SendTime = MonoSingleton<NetMng>.Instance.amendWithTimeZone((uint)splitPacket.GetInt());
            mail.Status = (Lane)splitPacket.GetByte();
            mail.GoldReward = (uint)splitPacket.GetInt();
            mail.DiamondReward = (uint)splitPacket.GetInt();
            byte contain = splitPacket.GetByte();
            for (byte idx = 0; idx < contain; ++idx)
            {
                mail.Attachments.Add(ItemInstance.Decode(splitPacket, Sequence.Mail));
            }
            body = new object[] { mail };
        }

        private static void handleRefreshStashMsg(SpaceDecoder splitPacket, out object[] body)
        {
            // The stash uses the bag layout: a capacity byte, an item count and items decoded with
            // Sequence.Bag.
            byte maxSlot = splitPacket.GetByte();
            byte cntItem = splitPacket.GetByte();
            ItemInstance[] listItem = new ItemInstance[cntItem];
            for (int i = 0; i < cntItem; ++i)
            {
                listItem[i] = ItemInstance.Decode(splitPacket, Sequence.Bag);
            }
            body = new object[] { maxSlot, listItem };
        }

        private static void handleRefreshStashSlotMsg(SpaceDecoder splitPacket, out object[] body)
        {
            // A single stash slot, also decoded with Sequence.Bag.
            body = new object[] { ItemInstance.Decode(splitPacket, Sequence.Bag) };
        }

        private static void handleAbyssNotifyMsg(SpaceDecoder splitPacket, out object[] body)
        {
            // A Pitch byte, then a byte.
            body = new object[] { (Pitch)splitPacket.GetByte(), splitPacket.GetByte() };
        }

        private static void handleSystemMsgBoxMsg(SpaceDecoder splitPacket, out object[] body)
        {
            // A string, then a byte.
            body = new object[] { splitPacket.GetString(), splitPacket.GetByte() };
        }
        #endregion
    }
}
