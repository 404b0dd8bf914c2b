/*
 * Client copy of the player's friend list and blacklist, holding ids only; names, level and the
 * other details live in SceneRoleManager role entries. checkSocialList hands the UI a copy of
 * either list. It also asks the server for fresh data: right away on the first call, then at most
 * every 30 seconds for friends and every 60 seconds for the blacklist. Server replies pass through
 * addFriend, removeFriend, addBacklist and removeBacklist, which keep a player in at most one of
 * the two lists, update the role entry, and can show a tip and post REFRESH_SOCIAL. Outgoing
 * changes send FRIEND_OPERATION with an operation byte from 0 to 3. Trade and PK requests are
 * handed to UIShare.
 */
using System.Collections.Generic;
using App.Codecs;
using App.Net;
using App.PetPlacement;
using Game;
using StringResources;

/// <summary>
/// 社交系统
/// </summary>
public class SocialMng : MonoSingleton<SocialMng>, IProtocolHandler
{
    private const int MaxLateTogetherCount = 20;
    /// <summary>
    /// These caps are checked only before sending add requests and reported by getMaxCount; lists
    /// filled by the server are not trimmed to them.
    /// </summary>
    private const int MaxFriendCount = 30;
    private const int MaxBacklistCount = 30;

    /// <summary>
    /// Minimum unscaled seconds between refresh requests sent by checkSocialList.
    /// </summary>
    private const float RequestFriendListInterval = 30f;
    private const float RequestBacklistListInterval = 60f;

    /// <summary>
    /// Only ids are stored here. Display data is read through SceneRoleManager when searching by
    /// name or sorting.
    /// </summary>
    private List<PackedDbId> m_listFriend = new List<PackedDbId>();
    private List<PackedDbId> m_listBacklist = new List<PackedDbId>();

    /// <summary>
    /// -1 means no request has been sent yet, so the next checkSocialList sends one immediately.
    /// </summary>
    private float m_lastRequestFriendListTime = -1f;
    private float m_lastRequestBacklistListTime = -1f;

    /// <summary>
    /// Awake
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        // Registers after base.Awake so this component receives social, trade and PK commands.
        MonoSingleton<NetMng>.Instance.regeditNetEvent(this);
    }

    /// <summary>
    /// 清理
    /// </summary>
    public void clear()
    {
        m_listFriend.Clear();
        m_listBacklist.Clear();
        // Resetting the timers means the next checkSocialList asks the server again straight away.
        m_lastRequestFriendListTime = -1f;
        m_lastRequestBacklistListTime = -1f;
    }

    /// <summary>
    /// 是否好友
    /// </summary>
    public bool isFriendByDbid(PackedDbId obj)
    {
        return m_listFriend.Contains(obj);
    }

    /// <summary>
    /// 是否好友（仅提示用）
    /// </summary>
    public bool isFriendByName(string strName)
    {
        foreach (PackedDbId obj in m_listFriend)
        {
            // Names are compared with ordinal string Equals against the cached role names, one
            // entry at a time.
            if (strName.Equals(Singleton<SceneRoleManager>.Instance.GetRoleName(obj)))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// 是否黑名单
    /// </summary>
    public bool isBacklistByDbid(PackedDbId obj)
    {
        return m_listBacklist.Contains(obj);
    }

    /// <summary>
    /// 是否黑名单（仅提示用）
    /// </summary>
    public bool isBacklistByName(string strName)
    {
        foreach (PackedDbId obj in m_listBacklist)
        {
            if (strName.Equals(Singleton<SceneRoleManager>.Instance.GetRoleName(obj)))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// 是否已经黑名单或者好友
    /// </summary>
    public bool isSocial(PackedDbId obj)
    {
        // True when the id is in either list, which addFriend and addBacklist keep mutually
        // exclusive.
        return m_listFriend.Contains(obj) || m_listBacklist.Contains(obj);
    }

    /// <summary>
    /// 当前拥有数
    /// </summary>
    public int getExistedCount(Switch type)
    {
        switch (type)
        {
            case Switch.FRIEND:
                return m_listFriend.Count;
            case Switch.BLACK:
                return m_listBacklist.Count;
            default:
                // Any other Switch value counts as 0.
                return 0;
        }
    }

    /// <summary>
    /// 最大拥有数
    /// </summary>
    public int getMaxCount(Switch type)
    {
        switch (type)
        {
            case Switch.FRIEND:
                return MaxFriendCount;
            case Switch.BLACK:
                return MaxBacklistCount;
            default:
                return 0;
        }
    }

    /// <summary>
    /// 检查并且得到社交列表用于UI显示
    /// </summary>
    public List<PackedDbId> checkSocialList(Switch type, bool bSort)
    {
        List<PackedDbId> listInfo = new List<PackedDbId>();

        switch (type)
        {
            case Switch.FRIEND:
                // The first friend request sends 0; later ones, once 30 seconds have passed, send
                // 2. Example: sending at t=100 means calls at t=120 send nothing and a call at
                // t=131 sends. The blacklist branch sends 1 in both cases.
                if (m_lastRequestFriendListTime < 0f)
                {
                    m_lastRequestFriendListTime = GameTime.unscaledTime;
                    MonoSingleton<NetMng>.Instance.m_tcpSession.Send(CommandCode.FRIEND_LIST, (byte)0);
                }
                else if (GameTime.unscaledTime - m_lastRequestFriendListTime > RequestFriendListInterval)
                {
                    m_lastRequestFriendListTime = GameTime.unscaledTime;
                    MonoSingleton<NetMng>.Instance.m_tcpSession.Send(CommandCode.FRIEND_LIST, (byte)2);
                }

                // The cached list is returned right away, so data from a request just sent appears
                // only after the reply and its REFRESH_SOCIAL message. Other Switch values return
                // an empty list and send nothing.
                listInfo.AddRange(m_listFriend);
                break;
            case Switch.BLACK:
                if (m_lastRequestBacklistListTime < 0f)
                {
                    m_lastRequestBacklistListTime = GameTime.unscaledTime;
                    MonoSingleton<NetMng>.Instance.m_tcpSession.Send(CommandCode.FRIEND_LIST, (byte)1);
                }
                else if (GameTime.unscaledTime - m_lastRequestBacklistListTime > RequestBacklistListInterval)
                {
                    m_lastRequestBacklistListTime = GameTime.unscaledTime;
                    MonoSingleton<NetMng>.Instance.m_tcpSession.Send(CommandCode.FRIEND_LIST, (byte)1);
                }

                listInfo.AddRange(m_listBacklist);
                break;
        }

        if (bSort)
        {
            // Online players come first, then higher level, then higher socialStatus. Each
            // comparison reads the role entry for both ids.
            listInfo.Sort((x, y) =>
            {
                RoleInfoSync info1 = Singleton<SceneRoleManager>.Instance.GetRoleEntry(x, false);
                RoleInfoSync info2 = Singleton<SceneRoleManager>.Instance.GetRoleEntry(y, false);

                if (info1.Data.isOnline() && !info2.Data.isOnline())
                {
                    return -1;
                }
                if (!info1.Data.isOnline() && info2.Data.isOnline())
                {
                    return 1;
                }

                if (info1.Data.m_baseInfo.level > info2.Data.m_baseInfo.level)
                {
                    return -1;
                }

                if (info1.Data.m_baseInfo.level < info2.Data.m_baseInfo.level)
                {
                    return 1;
                }

                if (info1.Data.m_baseInfo.socialStatus > info2.Data.m_baseInfo.socialStatus)
                {
                    return -1;
                }

                if (info1.Data.m_baseInfo.socialStatus < info2.Data.m_baseInfo.socialStatus)
                {
                    return 1;
                }

                return 0;
            });
        }

        return listInfo;
    }

    /// <summary>
    /// 添加到通讯录
    /// </summary>
    void addFriend(SocialInfo sInfo, bool bRecvTip, bool bRefresh)
    {
        RoleInfoSync info = Singleton<SceneRoleManager>.Instance.GetRoleEntry(sInfo.Player, false);
        // The server's snapshot overwrites the role entry's name, vocation, rank, level and note.
        info.Data.playerName = sInfo.PlayerName;
        info.Data.m_baseInfo.vocation = sInfo.Vocation;
        info.Data.m_baseInfo.socialStatus = sInfo.Rank;
        info.Data.m_baseInfo.level = sInfo.Level;
        info.Data.note = sInfo.Note;
        // The two SetFlags calls swap Mode2.ONLINE between the arguments according to
        // sInfo.Online.
        if (sInfo.Online)
        {
            info.SetFlags(Mode2.ONLINE, Mode2.NONE);
        }
        else
        {
            info.SetFlags(Mode2.NONE, Mode2.ONLINE);
        }

        // Adding an id twice is ignored.
        if (!m_listFriend.Contains(sInfo.Player))
        {
            m_listFriend.Add(sInfo.Player);
        }

        // Removing the id from the blacklist keeps a player in at most one list.
        m_listBacklist.Remove(sInfo.Player);

        // Batch loads pass false for both flags, so no tip is shown per entry and one refresh is
        // sent after the batch.
        if (bRecvTip)
        {
            MonoSingleton<Text2DMng>.Instance.addText2DTip(string.Format(StringTable.GetString1203(), sInfo.PlayerName), 28f);
        }

        if (bRefresh)
        {
            MonoSingleton<UIManager>.Instance.sendLocalMsg(ResultCode.REFRESH_SOCIAL);
        }
    }

    /// <summary>
    /// 从通讯录移除
    /// </summary>
    void removeFriend(SocialInfo sInfo, bool bRecvTip, bool bRefresh)
    {
        // Removing an absent id changes nothing, but the tip is still shown. The role entry is
        // left as it is.
        m_listFriend.Remove(sInfo.Player);

        if (bRecvTip)
        {
            MonoSingleton<Text2DMng>.Instance.addText2DTip(string.Format(StringTable.GetString1204(), sInfo.PlayerName), 28f);
        }

        if (bRefresh)
        {
            MonoSingleton<UIManager>.Instance.sendLocalMsg(ResultCode.REFRESH_SOCIAL);
        }
    }

    /// <summary>
    /// 添加到黑名单
    /// </summary>
    void addBacklist(SocialInfo sInfo, bool bRecvTip, bool bRefresh)
    {
        RoleInfoSync info = Singleton<SceneRoleManager>.Instance.GetRoleEntry(sInfo.Player, false);
        info.Data.playerName = sInfo.PlayerName;
        info.Data.m_baseInfo.vocation = sInfo.Vocation;
        info.Data.m_baseInfo.socialStatus = sInfo.Rank;
        info.Data.m_baseInfo.level = sInfo.Level;
        info.Data.note = sInfo.Note;
        if (sInfo.Online)
        {
            info.SetFlags(Mode2.ONLINE, Mode2.NONE);
        }
        else
        {
            info.SetFlags(Mode2.NONE, Mode2.ONLINE);
        }

        // Mirrors addFriend: no duplicates, and the id is taken out of the friend list.
        if (!m_listBacklist.Contains(sInfo.Player))
        {
            m_listBacklist.Add(sInfo.Player);
        }

        m_listFriend.Remove(sInfo.Player);

        if (bRecvTip)
        {
            MonoSingleton<Text2DMng>.Instance.addText2DTip(string.Format(StringTable.GetString1205(), sInfo.PlayerName), 28f);
        }

        if (bRefresh)
        {
            MonoSingleton<UIManager>.Instance.sendLocalMsg(ResultCode.REFRESH_SOCIAL);
        }
    }

    /// <summary>
    /// 从黑名单移除
    /// </summary>
    void removeBacklist(SocialInfo sInfo, bool bRecvTip, bool bRefresh)
    {
        // Removing an absent id changes nothing; the tip and refresh still follow their flags.
        m_listBacklist.Remove(sInfo.Player);

        if (bRecvTip)
        {
            MonoSingleton<Text2DMng>.Instance.addText2DTip(string.Format(StringTable.GetString1206(), sInfo.PlayerName), 28f);
        }

        if (bRefresh)
        {
            MonoSingleton<UIManager>.Instance.sendLocalMsg(ResultCode.REFRESH_SOCIAL);
        }
    }

    /// <summary>
    /// 协议监听
    /// </summary>
    public void onNetProtocol(int flag, CommandCode type, object[] values)
    {
        // Messages are ignored while there is no local player.
        if (MonoSingleton<SceneMng>.Instance.m_localPlayer == null)
        {
            return;
        }

        switch (type)
        {
            case CommandCode.FRIEND_NOTIFY:
                recvSocialNotify(values);
                break;
            case CommandCode.FRIEND_LIST:
                recvSocialRequestList(values);
                break;
            case CommandCode.TradeNotify: // 交易请求交给 UIShare 提示；交易开始则打开交易界面
                KeyInfoPair trade = (KeyInfoPair)values[0];
                // A request is stored on UIShare, while a begin opens the trade window for the
                // trade's DbId.
                if (trade.Info == Slot.kRequest)
                    MonoSingleton<UIShare>.Instance.m_tradeMsg = trade;
                else if (trade.Info == Slot.kBegin)
                    IBaseUI<UITrade>.simpleShow(trade.DbId);
                break;
            case CommandCode.PK: // 切磋请求交给 UIShare 提示
                RoleHandle pk = (RoleHandle)values[0];
                // Only PK requests are stored; other ExtraData values are ignored.
                if (pk.ExtraData == Key.Request)
                    MonoSingleton<UIShare>.Instance.m_pkMsg = pk;
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// 本地监听
    /// </summary>
    public void onLocalProtocol(ResultCode type, object[] values)
    {
    }

    /// <summary>
    /// 收到的独立通讯
    /// </summary>
    void recvSocialNotify(object[] recvData)
    {
        // recvData[0] is the operation as a byte, and recvData[1] is the player's SocialInfo.
        Unit opType = (Unit)(byte)recvData[0];
        SocialInfo sInfo = (SocialInfo)recvData[1];

        switch (opType)
        {
            case Unit.ADDED_FRIEND:
                addFriend(sInfo, true, true);
                break;
            case Unit.REMOVED_FRIEND:
                removeFriend(sInfo, true, true);
                break;
            case Unit.ADDED_BLACK_LIST:
                addBacklist(sInfo, true, true);
                break;
            case Unit.REMOVED_BLACK_LIST:
                removeBacklist(sInfo, true, true);
                break;
            case Unit.ADD_FRIEND_ALREADY:
                MonoSingleton<Text2DMng>.Instance.addText2DTip(string.Format(StringTable.GetString1207(), sInfo.PlayerName), 28f);
                break;
            // This case adds the player without a tip but still refreshes the UI.
            case Unit.ADD_FRIEND_OTHER_FRIEND:
                addFriend(sInfo, false, true);
                break;
            // Failure results only show a tip and leave both lists unchanged.
            case Unit.ADD_FRIEND_FULL:
                MonoSingleton<Text2DMng>.Instance.addText2DTip(StringTable.GetString1208(), 28f);
                break;
            case Unit.ADD_BLACK_LIST_FULL:
                MonoSingleton<Text2DMng>.Instance.addText2DTip(StringTable.GetString1209(), 28f);
                break;
            case Unit.REMOVE_FRIEND_NOT_EXIST:
                MonoSingleton<Text2DMng>.Instance.addText2DTip(string.Format(StringTable.GetString1210(), sInfo.PlayerName), 28f);
                break;
            // Shows the same string-table tip that onAddBacklistRequest uses for a name already on
            // the blacklist.
            case Unit.Singleton:
                MonoSingleton<Text2DMng>.Instance.addText2DTip(string.Format(StringTable.GetString1211(), sInfo.PlayerName), 28f);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// 收到的请求信息列表
    /// </summary>
    void recvSocialRequestList(object[] recvData)
    {
        Bucket type = (Bucket)(byte)recvData[0];
        SocialInfo[] sInfoArr = (SocialInfo[])recvData[1];

        switch (type)
        {
            // A full friend load replaces the list. Because addFriend also removes from the
            // blacklist, listed players leave it as well.
            case Bucket.ALL:
                m_listFriend.Clear();
                foreach (SocialInfo sInfo in sInfoArr)
                {
                    addFriend(sInfo, false, false);
                }

                MonoSingleton<UIManager>.Instance.sendLocalMsg(ResultCode.REFRESH_SOCIAL);
                break;
            // A blacklist load replaces the blacklist and, through addBacklist, removes those
            // players from the friend list.
            case Bucket.BLACK_LIST:
                m_listBacklist.Clear();
                foreach (SocialInfo sInfo in sInfoArr)
                {
                    addBacklist(sInfo, false, false);
                }

                MonoSingleton<UIManager>.Instance.sendLocalMsg(ResultCode.REFRESH_SOCIAL);
                break;
            // These entries are merged into the friend list without clearing it first.
            case Bucket.LATE_TOGETHER:
                foreach (SocialInfo sInfo in sInfoArr)
                {
                    addFriend(sInfo, false, false);
                }

                MonoSingleton<UIManager>.Instance.sendLocalMsg(ResultCode.REFRESH_SOCIAL);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// 申请添加好友
    /// </summary>
    public void onAddFriendRequest(string strPlayerName)
    {
        // The duplicate check only sees names cached in SceneRoleManager. The server still reports
        // its own result through FRIEND_NOTIFY.
        if (isFriendByName(strPlayerName))
        {
            MonoSingleton<Text2DMng>.Instance.addText2DTip(string.Format(StringTable.GetString1207(), strPlayerName), 28f);
            return;
        }

        if (m_listFriend.Count >= MaxFriendCount)
        {
            MonoSingleton<Text2DMng>.Instance.addText2DTip(StringTable.GetString1208(), 28f);
            return;
        }

        // Operation byte 0 with the target name.
        MonoSingleton<NetMng>.Instance.m_tcpSession.Send(CommandCode.FRIEND_OPERATION, (byte)0, strPlayerName);
    }

    /// <summary>
    /// 申请移除好友
    /// </summary>
    public void onRemoveFriendRequest(string strPlayerName)
    {
        // Asks for confirmation first. The name travels in callbackParam, and
        // callbackRequestRemoveFriend reads it back from the result.
        UIMsgbox.Instance.reset();
        UIMsgbox.Instance.style = UIMsgbox.MsgboxStyle.OK_CANCEL_BTN;
        UIMsgbox.Instance.strContent = string.Format(StringTable.GetString1212(), strPlayerName);
        UIMsgbox.Instance.callbackObj = this.gameObject;
        UIMsgbox.Instance.callbackFun = StringTable.GetString1213();
        UIMsgbox.Instance.callbackParam = strPlayerName;
        IBaseUI<UIMsgbox>.simpleShow();
    }

    /// <summary>
    /// 回调，确定移除好友
    /// </summary>
    void callbackRequestRemoveFriend(UIMsgbox.MsgboxResult callbackParam)
    {
        if (callbackParam.bOK)
        {
            // Operation byte 1 is sent only when OK was chosen.
            MonoSingleton<NetMng>.Instance.m_tcpSession.Send(CommandCode.FRIEND_OPERATION, (byte)1, (string)callbackParam.callBackParam);
        }
    }

    /// <summary>
    /// 申请添加黑名单
    /// </summary>
    public void onAddBacklistRequest(string strPlayerName)
    {
        // The local duplicate and cap checks run before the confirmation box is opened.
        if (isBacklistByName(strPlayerName))
        {
            MonoSingleton<Text2DMng>.Instance.addText2DTip(string.Format(StringTable.GetString1211(), strPlayerName), 28f);
            return;
        }

        if (m_listBacklist.Count >= MaxBacklistCount)
        {
            MonoSingleton<Text2DMng>.Instance.addText2DTip(StringTable.GetString1209(), 28f);
            return;
        }

        UIMsgbox.Instance.reset();
        UIMsgbox.Instance.style = UIMsgbox.MsgboxStyle.OK_CANCEL_BTN;
        UIMsgbox.Instance.strContent = string.Format(StringTable.GetString1214(), strPlayerName);
        UIMsgbox.Instance.callbackObj = this.gameObject;
        UIMsgbox.Instance.callbackFun = StringTable.GetString1215();
        UIMsgbox.Instance.callbackParam = strPlayerName;
        IBaseUI<UIMsgbox>.simpleShow();
    }

    /// <summary>
    /// 回调，确定添加黑名单
    /// </summary>
    void callbackRequestAddBacklist(UIMsgbox.MsgboxResult callbackParam)
    {
        if (callbackParam.bOK)
        {
            // Operation byte 2 is sent only when OK was chosen.
            MonoSingleton<NetMng>.Instance.m_tcpSession.Send(CommandCode.FRIEND_OPERATION, (byte)2, (string)callbackParam.callBackParam);
        }
    }

    /// <summary>
    /// 申请移除黑名单
    /// </summary>
    public void onRemoveBacklistRequest(string strPlayerName)
    {
        // Operation byte 3 is sent straight away, with no local check or confirmation.
        MonoSingleton<NetMng>.Instance.m_tcpSession.Send(CommandCode.FRIEND_OPERATION, (byte)3, strPlayerName);
    }
}
