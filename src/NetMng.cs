/*
 * Owns the single network connection and moves socket-thread callbacks onto the main thread:
 * postNetMsg only enqueues under a lock, and Update drains the queue each frame into
 * dispatchPacket. Local socket events skip decoding and also go to onSocketEvent; other packets
 * are decoded by PacketDispatcher, and each registered handler, this object included, receives the
 * command and body. A Time packet sets the base for the server clock, which refreshTime advances
 * every frame. The wait and disconnect prompts both call back into callbackCloseConnect, which
 * closes the connection and can return to login.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using Game;
using App.Codecs;
using App.Display;
using App.Net;
//===============================
// 网络管理：连接、收包队列（socket 线程入队，主线程 Update 分发）、服务器时间、等待/断线提示框
//===============================
public class NetMng : MonoSingleton<NetMng>, IProtocolHandler
{
    // 帐号服务器（设置项，指向本机；可由环境变量 GAME_ACCOUNT_HOST / GAME_ACCOUNT_PORT 覆盖）
    public string m_strAccountServerHost = Environment.GetEnvironmentVariable("GAME_ACCOUNT_HOST") ?? "127.0.0.1";
    /// <summary>
    /// readPortSetting runs as part of field initialisation; a missing or non-numeric variable
    /// gives port 7000.
    /// </summary>
    public int m_nAccountServerPort = readPortSetting("GAME_ACCOUNT_PORT", 7000);

    public NetworkClient m_tcpSession;
    public string m_account = string.Empty;
    public string m_sessionid = string.Empty;
    public ServerEntry m_curServerCfg;
    public string m_strServerNotice = string.Empty;

    // 本地 socket 事件（NetworkClient 发出）
    const ushort SOCKET_CONNECT_FAILED = 61441;
    const ushort SOCKET_DISCONNECTED = 61443;

    List<IProtocolHandler> m_listNetEventObj = new List<IProtocolHandler>();
    Queue<Packet> m_queuePacket = new Queue<Packet>();
    /// <summary>
    /// This stores the id returned by Connect for the current connection, or 0 when there is none;
    /// socket events carrying any other id are ignored.
    /// </summary>
    int m_curSocketHashCode;
    /// <summary>
    /// This records whether the current connection is to a game server, which decides the
    /// disconnect prompts and whether they return to login.
    /// </summary>
    bool m_curIsGameServer;

    // 服务器时间：收到 Time 时的服务器秒数与当时的本地启动秒数
    uint m_serverTimeBase;
    /// <summary>
    /// This holds the realtimeSinceStartup value when the Time packet arrived; the elapsed real
    /// time since then is added to m_serverTimeBase.
    /// </summary>
    double m_serverTimeRecvAt;
    bool m_serverTimeSynced;
    static readonly DateTime s_epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

    static int readPortSetting(string name, int defaultPort)
    {
        int value;
        // TryParse also fails on null, so an unset variable falls back to the default.
        return int.TryParse(Environment.GetEnvironmentVariable(name), out value) ? value : defaultPort;
    }

    protected override void Awake()
    {
        base.Awake();
        m_tcpSession = new NetworkClient(postNetMsg);
        regeditNetEvent(this);
        // Calling refreshTime here fills the time fields with client time before the first Update.
        refreshTime();
    }

    // socket 线程回调：只入队
    void postNetMsg(Packet packet)
    {
        // The lock is needed because this runs on the socket thread while Update dequeues on the
        // main thread.
        lock (m_queuePacket)
        {
            m_queuePacket.Enqueue(packet);
        }
    }

    void Update()
    {
        refreshTime();
        while (true)
        {
            Packet packet;
            // The lock covers only the dequeue; dispatch runs outside it, so slow handlers do not
            // block the socket thread from enqueueing.
            lock (m_queuePacket)
            {
                if (m_queuePacket.Count == 0)
                    break;
                packet = m_queuePacket.Dequeue();
            }
            dispatchPacket(packet);
        }
    }

    void dispatchPacket(Packet packet)
    {
        object[] body;
        // Header codes at or above SOCKET_CONNECT_FAILED are local socket events; their body is
        // just the event code.
        if (packet.Header.Second >= SOCKET_CONNECT_FAILED)
        {
            // 本地 socket 事件，无包体
            body = new object[] { packet.Header.Second };
            onSocketEvent(packet.ConnectionId, packet.Header.Second);
        }
        else
        {
            PacketDispatcher.HandlePacket(packet, out body);
            // A packet whose body does not decode is dropped without reaching any handler.
            if (body == null)
                return;
        }
        CommandCode cmd = (CommandCode)packet.Header.Second;
        // Count is re-read on each pass, so a handler registered during dispatch is also called
        // for this packet.
        for (int i = 0; i < m_listNetEventObj.Count; i++)
        {
            IProtocolHandler handler = m_listNetEventObj[i];
            if (handler == null || handler.Equals(null))
                continue;
            // Each handler runs in its own try block, so one handler throwing does not stop the
            // rest.
            try
            {
                handler.onNetProtocol(packet.ConnectionId, cmd, body);
            }
            catch (Exception e)
            {
                Debug.LogException(e);  // Log.LogWarning 的格式（GetString143）是隐藏字符串，空白，看不到异常
            }
        }
    }

    public void regeditNetEvent(IProtocolHandler handler)
    {
        // Registering the same handler twice has no effect, so it gets each packet once.
        if (!m_listNetEventObj.Contains(handler))
        {
            m_listNetEventObj.Add(handler);
        }
    }

    public void timeClearUp()
    {
        // Destroyed or null handlers are removed only when this is called; until then dispatch
        // just skips them.
        m_listNetEventObj.RemoveAll((IProtocolHandler item) => item == null || item.Equals(null));
    }

    //======================连接======================
    // 同一时间只有一个连接：先断开当前连接
    public int createConnect(string host, int port, int retry = 0, bool isGameServer = false)
    {
        // Closing first resets the current id, so late events from the old socket no longer match
        // and are ignored.
        closeCurConnect();
        m_curIsGameServer = isGameServer;
        m_curSocketHashCode = m_tcpSession.Connect(host, port);
        return m_curSocketHashCode;
    }

    public void closeCurConnect()
    {
        m_tcpSession.Disconnect();
        m_curSocketHashCode = 0;
    }

    public void onNetProtocol(int connectionId, CommandCode command, object[] args)
    {
        switch (command)
        {
            case CommandCode.Time:
                // args[0] is cast to uint and must hold a boxed uint.
                m_serverTimeBase = (uint)args[0];
                m_serverTimeRecvAt = Time.realtimeSinceStartup;
                m_serverTimeSynced = true;
                refreshTime();
                break;
            case CommandCode.NtfKickBySvr:
                showDisconnectedMsgbox(string.Empty, true, null, false);
                break;
        }
    }

    // 连接失败，或对端断开（本端主动断开不发此事件）
    void onSocketEvent(int connectionId, ushort socketEvent)
    {
        // Events from sockets other than the current one are ignored.
        if (connectionId != m_curSocketHashCode)
            return;
        // A failed connect prompts for either kind of server, returning to login only for a game
        // server; a peer drop prompts only on a game-server connection.
        if (socketEvent == SOCKET_CONNECT_FAILED)
        {
            m_curSocketHashCode = 0;
            showDisconnectedMsgbox(string.Empty, m_curIsGameServer, null, false);
        }
        else if (socketEvent == SOCKET_DISCONNECTED && m_curIsGameServer)
        {
            m_curSocketHashCode = 0;
            showDisconnectedMsgbox(string.Empty, true, null, false);
        }
    }

    public void onLocalProtocol(ResultCode code, object[] args)
    {
    }

    //======================提示框======================
    // 等待服务器：取消则断开；bReturnLogin 时回到登录界面
    public void showWaitServerMsgbox(string content, bool bReturnLogin, GameObject owner)
    {
        UIMsgbox.Instance.reset();
        UIMsgbox.Instance.style = UIMsgbox.MsgboxStyle.ONE_CANCEL_BTN;
        UIMsgbox.Instance.strContent = content;
        UIMsgbox.Instance.owner = owner;
        UIMsgbox.Instance.callbackObj = this.gameObject;
        UIMsgbox.Instance.callbackFun = "callbackCloseConnect";
        UIMsgbox.Instance.callbackParam = bReturnLogin;
        IBaseUI<UIMsgbox>.simpleShow();
    }

    // 断线/出错：确定后断开；bReturnLogin 时回到登录界面
    public void showDisconnectedMsgbox(string content, bool bReturnLogin, GameObject owner, bool destoryWhenLoading)
    {
        UIMsgbox.Instance.reset();
        UIMsgbox.Instance.style = UIMsgbox.MsgboxStyle.ONE_OK_BTN;
        UIMsgbox.Instance.strContent = content;
        UIMsgbox.Instance.owner = owner;
        UIMsgbox.Instance.destoryWhenLoading = destoryWhenLoading;
        UIMsgbox.Instance.callbackObj = this.gameObject;
        UIMsgbox.Instance.callbackFun = "callbackCloseConnect";
        UIMsgbox.Instance.callbackParam = bReturnLogin;
        IBaseUI<UIMsgbox>.simpleShow();
    }

    void callbackCloseConnect(UIMsgbox.MsgboxResult result)
    {
        closeCurConnect();
        // callBackParam carries the bReturnLogin flag that the prompt stored as callbackParam.
        if ((bool)result.callBackParam)
        {
            UIManager.instance.returnLoginUI();
        }
    }

    // 问题反馈：写入日志（Log 的格式串是隐藏字符串，为空，故直接用 Debug）
    public void sendDebugMail(string account, string content)
    {
        Debug.LogWarning(string.Concat(account, "\n", content));
    }

    //======================时间======================
    // 服务器时间（秒）；未同步前用本机 UTC 时间。每帧由 refreshTime 刷新
    public uint CurServerTime32;

    // 服务器时间在本地时区当天已过的秒数
    public uint curServerDaySeconds;

    public DayOfWeek curClientDayOfWeek;

    void refreshTime()
    {
        // Example: Time gave 1000 at realtime 50.0, so at realtime 53.7 the clock reads 1000 + 3 =
        // 1003, because the cast truncates.
        if (m_serverTimeSynced)
            CurServerTime32 = m_serverTimeBase + (uint)(Time.realtimeSinceStartup - m_serverTimeRecvAt);
        else
            CurServerTime32 = CurClientTime32;
        // A day is 86400 seconds; in UTC+8, a UTC time of 57600 seconds past midnight gains 28800
        // and wraps to 0, which is local midnight.
        curServerDaySeconds = amendWithTimeZone(CurServerTime32) % 86400;
        curClientDayOfWeek = DateTime.Now.DayOfWeek;
    }

    public uint CurClientTime32
    {
        get { return (uint)(DateTime.UtcNow - s_epoch).TotalSeconds; }
    }

    // UTC 秒数加上本地时区偏移
    public uint amendWithTimeZone(uint seconds)
    {
        // Zero is returned as zero, so an unset time is not shifted into a nonzero value.
        if (seconds == 0)
            return 0;
        // The offset is taken for the current moment and added to the given seconds.
        return (uint)(seconds + (long)TimeZoneInfo.Local.GetUtcOffset(DateTime.UtcNow).TotalSeconds);
    }

    // 已按时区修正的秒数 -> 日期文本
    public string secondsToDate(uint seconds, string format)
    {
        // This expects seconds already shifted by amendWithTimeZone and formats them as UTC, so
        // the text shows local wall-clock time.
        return s_epoch.AddSeconds(seconds).ToString(format, CultureInfo.InvariantCulture);
    }

    // 日期文本 -> 秒数（与 secondsToDate 互逆；解析失败为 0）
    public uint dateToSeconds(string date, string format)
    {
        DateTime value;
        // The text is parsed as UTC with no shift, so dateToSeconds(secondsToDate(s, f), f) gives
        // back s when f includes every field down to seconds.
        if (!DateTime.TryParseExact(date, format, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out value))
            return 0;
        return (uint)(value - s_epoch).TotalSeconds;
    }
}
