// Test helpers: boot the program as the host does, run frames, deliver input, and a loopback peer for the game's sockets.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using App.Codecs;
using App.Net;
using App.PetPlacement;
using Game;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Harness
{
    /// <summary>Fresh engine, then the first scene's objects as the host creates them (Main.Awake runs here).</summary>
    public static void Boot()
    {
        if (NetMng.instance != null) NetMng.instance.closeCurConnect();
        PlayerLoop.Reset();
        PlayerLoop.ResourcesPath = Path.Combine(Path.GetDirectoryName(SourceFile()), "..", "Resources");
        MonoSingleton<PlatformMng>.instance = null;  // not re-created by Main.Awake (see BootPastAccountStore)
        MonoSingleton<GuideMng>.instance = null;
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", Path.Combine(Path.GetTempPath(), "game_tests_data"));
        Program.Boot();
    }

    /// <summary>
    /// Boot, then the lines of Main.Awake after `new AccountStore()`, which never run: AccountStore's settings keys are hidden
    /// strings (blank), so its first Save adds the same key twice and throws. Jobs that need PlatformMng or GuideMng are joined
    /// to their host here, as Main.Awake would have done.
    /// </summary>
    public static void BootPastAccountStore()
    {
        Boot();
        GameObject obj = new GameObject("PlatformMng");
        obj.AddComponent<PlatformMng>();
        obj.transform.parent = Main.instance.m_cachedTransform;
        obj = new GameObject("GuideMng");
        obj.AddComponent<GuideMng>();
        obj.transform.parent = Main.instance.m_cachedTransform;
    }

    /// <summary>Hears the role list as PacketDispatcher hands it to every registered handler, as UIMisc hears it.</summary>
    sealed class RoleListHandler : IProtocolHandler
    {
        public RoleData[] roles;
        public void onNetProtocol(int connectionId, CommandCode command, object[] args) { if (command == CommandCode.SYN_ROLELIST) roles = (RoleData[])args; }
        public void onLocalProtocol(ResultCode code, object[] args) { }
    }

    // The login screen (UIMisc), as UIManager.callBackLoadLoginSceneDone opens it, against a loopback account server.

    // Boots with the account server settings (GAME_ACCOUNT_HOST/PORT, read when NetMng is made) at the peer; the start runs to
    // returnLoginUI and the login scene, whose callback (StringTable.MJ, blank) would open UIMisc.
    public static void BootToLoginScene(Peer peer)
    {
        if (peer != null)
        {
            Environment.SetEnvironmentVariable("GAME_ACCOUNT_HOST", "127.0.0.1");
            Environment.SetEnvironmentVariable("GAME_ACCOUNT_PORT", peer.Port.ToString());
        }
        BootPastAccountStore();
        Environment.SetEnvironmentVariable("GAME_ACCOUNT_HOST", null);
        Environment.SetEnvironmentVariable("GAME_ACCOUNT_PORT", null);
        FramesUntil(() => SceneMng.instance.m_curSceneID == SceneMng.LoginSceneID);
    }

    // Opens UIMisc on a page as callBackLoadLoginSceneDone does.
    public static UIMisc Open(UIMisc.PageTab tab, Peer peer = null)
    {
        BootToLoginScene(peer);
        IBaseUI<UIMisc>.simpleShow(new object[] { tab });
        Frames(1);
        return UIMisc.instance;
    }

    // Characters typed into an input of a screen, as UICamera delivers them.
    public static void Type(Component screen, string path, string text)
    {
        screen.transform.Find(path).gameObject.SendMessage("OnInput", text);
    }

    // The login page with no saved account opens the register panel; close it and type an account and password.
    public static UIMisc OpenLoginAndType(Peer peer, string account, string password)
    {
        UIMisc ui = Open(UIMisc.PageTab.Login, peer);
        Assert.True(ui.m_accountMngPanel.activeSelf);
        Click(ui, "Pages/Login/AccountMng/Cancel");
        Type(ui, "Pages/Login/Group/Account", account);
        Type(ui, "Pages/Login/Group/Password", password);
        return ui;
    }

    // Login, authenticate and the server list, up to the server list page.
    public static UIMisc LoginToServerList(Peer peer, ushort gamePort)
    {
        UIMisc ui = OpenLoginAndType(peer, "player_1", "secret");
        Click(ui, "Pages/Login/Group/Login");
        peer.Accept();
        Assert.Equal(CommandCode.REQ_AUTHENTICATE, peer.Receive().Command);
        peer.Reply(CommandCode.Auth, (byte)0, "session-1", "player_1");
        Assert.Equal(CommandCode.REQ_SERVER_LIST, peer.Receive().Command);
        peer.Reply(CommandCode.SYN_SERVERINFO, (ushort)1, "Server A", "127.0.0.1", gamePort, (byte)0, 1);
        FramesUntil(() => ui.m_curTab == UIMisc.PageTab.ServerList);
        return ui;
    }

    // Up to the role list request on the game server.
    public static UIMisc LoginToRoleList(Peer peer, Peer game)
    {
        UIMisc ui = LoginToServerList(peer, (ushort)game.Port);
        Click(ui, "Pages/ServerList/Enter");
        game.Accept();
        Assert.Equal(CommandCode.REQ_LOGIN_SERVER, game.Receive().Command);
        game.Reply(CommandCode.LOGIN_SERVER_RESULT, (byte)0);
        Assert.Equal(CommandCode.REQ_ROLE_LIST, game.Receive().Command);
        return ui;
    }

    /// <summary>
    /// The login screen's own way in, up to the game server's role list (LoginToRoleList): login on an account peer,
    /// the server list, its Enter dials the game server. Returns the game server's peer.
    /// </summary>
    public static Peer LoginToRoleList()
    {
        var game = new Peer();
        using (var account = new Peer()) LoginToRoleList(account, game);   // the game connection closed the account one
        return game;
    }

    /// <summary>
    /// The game server's role list with one role (id, index 0, position, sex, the partner's vocation and stage, last update; no
    /// name, no zone): UIMisc.onRecvRoleListMsg sends REQ_SELECT_ROLE and calls SceneMng.transScene(0, role) →
    /// SceneRoleManager.SpawnRole, which enters the role in the scene's role map, and RoleEquipTable.BuildRole makes the Player,
    /// then stops at the base model, whose bundle and name (StringTable.Ml) are hidden (SceneTests.Job24 shows the stop). What
    /// BuildRole, SpawnRole and loadScene would have made past Ml is put in: the player's role info and place, the entry's role
    /// and owner, SceneMng's local player.
    /// </summary>
    public static Player SelectRole(Peer game, int id = 1001, Pad sex = default(Pad), Flags vocation = default(Flags), Weight stage = Weight.STAGE_1)
    {
        var handler = new RoleListHandler();
        NetMng.instance.regeditNetEvent(handler);
        game.Reply(CommandCode.SYN_ROLELIST, (byte)1, id, (byte)0, (short)0, (short)0, (short)0, (byte)sex, (byte)vocation, (byte)stage, "2026-12-18");
        Assert.Equal(CommandCode.REQ_SELECT_ROLE, game.Receive().Command);
        FramesUntil(() => handler.roles != null && UnityEngine.Object.FindObjectOfType(typeof(Player)) != null);
        RoleData role = handler.roles[0];
        Player player = (Player)UnityEngine.Object.FindObjectOfType(typeof(Player));
        RoleInfoSync entry = Singleton<SceneRoleManager>.Instance.GetRoleEntry(role.m_dbid, false);
        Assert.Null(entry.Owner);
        Assert.Null(SceneMng.instance.m_localPlayer);
        // What BuildRole, SpawnRole and loadScene would have made past the hidden StringTable.Ml:
        player.m_cachedTransform.parent = SceneMng.instance.m_normalRoot;
        player.updateRoleInfo(role);
        entry.Owner = player;
        entry.Data = role;
        SceneMng.instance.m_localPlayer = player;
        return player;
    }

    /// <summary>
    /// The way into the game: LoginToRoleList, SelectRole, scene 1's row (Tables.Scene), then beforeScene (the area's other tables
    /// and the server's packets about the role), then the server's TransScn (scene 1, x, 0, z) brings the scene in: SceneMng shows
    /// UIScene and UIShare.
    /// </summary>
    public static Peer EnterGame(Action<Peer> beforeScene = null, int id = 1001, Pad sex = default(Pad), Flags vocation = default(Flags),
        Weight stage = Weight.STAGE_1, short x = 0, short z = 0)
    {
        Peer game = LoginToRoleList();
        SelectRole(game, id, sex, vocation, stage);
        Tables.Scene(1);
        beforeScene?.Invoke(game);
        game.Reply(CommandCode.TransScn, (byte)1, x, (short)0, z);
        FramesUntil(() => IBaseUI<UIScene>.isSimpleShow() && IBaseUI<UIShare>.isSimpleShow());
        return game;
    }

    /// <summary>One bag item as the server writes it for ItemInstance.Decode(…, Sequence.Bag): slot, item id, bound, bonus count and
    /// pairs (affix level, affix id), durability, expiry, count, forge level, three inlaid gem ids.</summary>
    public static byte[] BagItem(byte slot, ushort itemId, ushort count, byte forgeLevel = 0, ushort gem1 = 0, byte affixLevel = 0, ushort affixId = 0)
    {
        var s = new MemoryStream();
        var w = new BinaryWriter(s);
        w.Write(slot); w.Write(itemId); w.Write((byte)0);
        if (affixId == 0) w.Write((byte)0);
        else { w.Write((byte)1); w.Write(affixLevel); w.Write(affixId); }
        w.Write((ushort)0); w.Write(0u);
        w.Write(count); w.Write(forgeLevel); w.Write(gem1); w.Write((ushort)0); w.Write((ushort)0);
        return s.ToArray();
    }

    static string SourceFile([System.Runtime.CompilerServices.CallerFilePath] string path = "") { return path; }

    public static void Frames(int count)
    {
        for (int i = 0; i < count; i++) PlayerLoop.RunFrame(Program.FrameStep);
    }

    /// <summary>Runs frames until the condition holds (or fails the test after maxFrames).</summary>
    public static void FramesUntil(Func<bool> done, int maxFrames = 600)
    {
        for (int i = 0; i < maxFrames && !done(); i++)
        {
            PlayerLoop.RunFrame(Program.FrameStep);
            System.Threading.Thread.Sleep(1);
        }
        Assert.True(done(), "condition not reached after " + maxFrames + " frames");
    }

    /// <summary>The next packet the client sends, past its position reports (C2GS_RQST_CACHE_MOVE: Player sends one every few seconds
    /// of game time, so how many come depends on the socket's pace); with a command, the next packet of that command, past whatever
    /// else the client sends on its own before it (a query on opening a page, the info of a role it hears of).</summary>
    public static Sent Next(Peer peer, CommandCode? command = null)
    {
        Sent s = peer.Receive();
        while (command == null ? s.Command == CommandCode.C2GS_RQST_CACHE_MOVE : s.Command != command) s = peer.Receive();
        return s;
    }

    /// <summary>Host input, as the Player program takes it (`click path`, `key Escape`, `touch`).</summary>
    public static void Input(string line)
    {
        Program.Command(line, TextWriter.Null);
        Frames(1);
    }

    /// <summary>Taps the pop-up menu's option (UIPopMenu.m_listOption[option]), which closes the menu; past the menu's hidden callback
    /// name, hands the option's own parameter to handler on the option's own target.</summary>
    public static void TapMenuOption(int option, string handler)
    {
        object tapped = ((System.Collections.IList)typeof(UIPopMenu).GetField("m_listOption", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(UIPopMenu.instance))[option];
        Click(UIPopMenu.instance.m_optionRoot.GetComponentsInChildren<UIButtonMessage>()[option], ".");
        Assert.False(IBaseUI<UIPopMenu>.isSimpleShow());
        Func<string, object> field = name => tapped.GetType().GetField(name).GetValue(tapped);
        ((GameObject)field("callbackObj")).SendMessage(handler, field("callbackParam"));
    }

    /// <summary>Delivers OnClick to a child of a screen, as UICamera does for a tap on it.</summary>
    public static void Click(Component screen, string path)
    {
        Transform target = path == "." ? screen.transform : screen.transform.Find(path);
        Assert.True(target != null, "no object " + path + " under " + screen.name);
        Assert.True(target.gameObject.activeInHierarchy, path + " under " + screen.name + " is not shown");
        target.gameObject.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
        Frames(1);
    }
}

/// <summary>The log (standard output, where the host prints Debug.Log and the project's Log) from its making until Dispose.</summary>
public sealed class LogCapture : IDisposable
{
    readonly TextWriter m_was = Console.Out;
    readonly StringWriter m_log = new StringWriter();
    public LogCapture() { Console.SetOut(m_log); }
    public override string ToString() { return m_log.ToString(); }
    public void Dispose() { Console.SetOut(m_was); }
}

/// <summary>One decoded packet from the game client: its command and a reader over its body.</summary>
public sealed class Sent
{
    public CommandCode Command;
    public byte[] Body;
    int m_pos;
    public byte Byte() { return Body[m_pos++]; }
    public ushort UShort() { ushort v = BitConverter.ToUInt16(Body, m_pos); m_pos += 2; return v; }
    public short Short() { short v = BitConverter.ToInt16(Body, m_pos); m_pos += 2; return v; }
    public int Int() { int v = BitConverter.ToInt32(Body, m_pos); m_pos += 4; return v; }
    public uint UInt() { uint v = BitConverter.ToUInt32(Body, m_pos); m_pos += 4; return v; }
    public float Float() { float v = BitConverter.ToSingle(Body, m_pos); m_pos += 4; return v; }
    public string String() { int n = UShort(); string s = Encoding.UTF8.GetString(Body, m_pos, n); m_pos += n; return s; }
    public bool AtEnd { get { return m_pos >= Body.Length; } }
}

/// <summary>The server end of the game's connection, on a loopback port: reads the client's packets and writes replies.</summary>
public sealed class Peer : IDisposable
{
    readonly TcpListener m_listener = new TcpListener(IPAddress.Loopback, 0);
    TcpClient m_client;
    NetworkStream m_stream;
    readonly System.Diagnostics.Stopwatch m_clock = System.Diagnostics.Stopwatch.StartNew();  // a test waiting for a packet that never comes fails instead of hanging
    public int Port { get { return ((IPEndPoint)m_listener.LocalEndpoint).Port; } }

    public Peer() { m_listener.Start(); }

    /// <summary>Waits (running frames) for the client to connect.</summary>
    public void Accept()
    {
        var task = m_listener.AcceptTcpClientAsync();
        Harness.FramesUntil(() => task.IsCompleted);
        m_client = task.Result;
        m_stream = m_client.GetStream();
        // SocketConnection's thread calls back "connected", then posts its first receive: let it finish before the test goes on.
        Harness.FramesUntil(() => NetMng.instance.m_tcpSession.IsConnected());
        System.Threading.Thread.Sleep(100);
    }

    /// <summary>The next packet the client sends (frames run while waiting).</summary>
    public Sent Receive()
    {
        if (m_client == null) Accept();
        byte[] header = ReadExactly(10);
        int length = BitConverter.ToUInt16(header, 0);
        return new Sent { Command = (CommandCode)BitConverter.ToUInt16(header, 2), Body = ReadExactly(length - 10) };
    }

    /// <summary>Writes a packet to the client: values are written as NetworkClient.Send writes them.</summary>
    public void Reply(CommandCode command, params object[] values)
    {
        var body = new MemoryStream();
        var w = new BinaryWriter(body);
        foreach (object v in values)
        {
            switch (v)
            {
                case string s: byte[] b = Encoding.UTF8.GetBytes(s); w.Write((ushort)b.Length); w.Write(b); break;
                case byte x: w.Write(x); break;
                case short x: w.Write(x); break;
                case ushort x: w.Write(x); break;
                case int x: w.Write(x); break;
                case uint x: w.Write(x); break;
                case float x: w.Write(x); break;
                case byte[] x: w.Write(x); break;
                default: throw new ArgumentException("cannot write " + v.GetType());
            }
        }
        byte[] payload = body.ToArray();
        var packet = new MemoryStream();
        var h = new BinaryWriter(packet);
        h.Write((ushort)(payload.Length + 10)); h.Write((ushort)command); h.Write((ushort)0); h.Write((ushort)0); h.Write((ushort)0);
        h.Write(payload);
        byte[] bytes = packet.ToArray();
        m_stream.Write(bytes, 0, bytes.Length);
    }

    byte[] ReadExactly(int count)
    {
        byte[] buffer = new byte[count];
        int read = 0;
        while (read < count)
        {
            if (m_clock.Elapsed > TimeSpan.FromSeconds(90)) throw new TimeoutException("no packet from the client");
            var task = m_stream.ReadAsync(buffer, read, count - read);
            Harness.FramesUntil(() => task.IsCompleted);
            if (task.Result == 0) throw new IOException("connection closed");
            read += task.Result;
        }
        return buffer;
    }

    public void Dispose()
    {
        m_client?.Dispose();
        m_listener.Stop();
    }
}
