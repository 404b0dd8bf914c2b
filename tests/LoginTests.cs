// Jobs 6-15: the login screen (UIMisc), opened as UIManager.callBackLoadLoginSceneDone opens it, against a loopback account server.
using System;
using System.Linq;
using App.Codecs;
using App.Display;
using App.Net;
using Game;
using UnityEngine;
using Xunit;
using static Harness;

public class LoginTests
{
    [Fact]
    public void Job6_AnEmptyServerNoticeGoesOnToLogin()
    {
        // Main.callBackBaseResUpdateDone asks returnLoginUI for the notice page. No line of the scripts writes the notice
        // (NetMng.m_strServerNotice), so the page goes straight on to login, which with no saved account opens the register panel.
        UIMisc ui = Open(UIMisc.PageTab.ServerNotice);
        Assert.Equal(ui.gameObject, UIManager.CachedUIRoot);
        Assert.Equal(UIMisc.PageTab.Login, ui.m_curTab);
        Assert.True(ui.m_groupLogin.gameObject.activeSelf);
        Assert.True(ui.m_accountMngPanel.activeSelf);
        // The pages slide: the offset follows the login page.
        Harness.Frames(120);
        Assert.True(Vector3.Distance(ui.m_transOffset.localPosition, ui.m_transOffsetLogin.localPosition) < 1f);
    }

    [Fact]
    public void Job7_LoginSendsAuthenticateAndTheServerListFillsTheList()
    {
        using (var peer = new Peer())
        {
            UIMisc ui = OpenLoginAndType(peer, "player_1", "secret");
            Assert.Equal("player_1", ui.m_inputAccount.text);
            Harness.Click(ui, "Pages/Login/Group/Login");
            peer.Accept();

            // REQ_AUTHENTICATE as the platform login sends it: account, password, version.
            Sent auth = peer.Receive();
            Assert.Equal(CommandCode.REQ_AUTHENTICATE, auth.Command);
            Assert.Equal("player_1", auth.String());
            Assert.Equal("secret", auth.String());
            Assert.Equal(GameTime.m_VersionNumber, auth.UShort());
            Assert.True(auth.AtEnd);

            peer.Reply(CommandCode.Auth, (byte)0, "session-1", "player_1");
            Assert.Equal(CommandCode.REQ_SERVER_LIST, peer.Receive().Command);
            Assert.Equal("session-1", NetMng.instance.m_sessionid);
            Assert.Equal("player_1", NetMng.instance.m_account);
            Assert.Equal("player_1", Singleton<AccountStore>.instance.history_helper[0].Account);

            peer.Reply(CommandCode.SYN_SERVERINFO, (ushort)2, "Server A", "127.0.0.1", (ushort)7101, (byte)0, 1, "Server B", "127.0.0.1", (ushort)7102, (byte)0, 2);
            Harness.FramesUntil(() => ui.m_curTab == UIMisc.PageTab.ServerList);
            Assert.False(IBaseUI<UIMsgbox>.isSimpleShow());
            Assert.Equal(2, ui.m_serverGroup.getItemCount());
            Assert.Equal("Server A", ui.m_serverGroup.getItemText(0));
            Assert.Equal("Server B", ui.m_serverGroup.getItemText(1));
            Assert.Equal(0, ui.m_serverGroup.getCurSelectIndex());
        }
    }

    [Fact]
    public void Job7_AnEmptyAccountSendsNothing()
    {
        using (var peer = new Peer())
        {
            UIMisc ui = OpenLoginAndType(peer, "", "secret");
            Harness.Click(ui, "Pages/Login/Group/Login");
            Harness.Frames(10);
            Assert.False(NetMng.instance.m_tcpSession.IsConnected());
            Assert.False(IBaseUI<UIMsgbox>.isSimpleShow());
        }
    }

    [Fact]
    public void Job8_WithNoSignInPlatformTheLoginPageKeepsItsOwnLogin()
    {
        // PlatformMng, as Main.Awake makes it, stands in for a sign-in platform that is not there: no line of the scripts turns
        // m_isAccessPlatformLogin on or answers LoginIn with the platform's account, so the platform's REQ_AUTHENTICATE is never
        // sent. The login page keeps the game's own account group, and its platform button stays hidden, also past the 5 s after
        // which Update shows it where a platform is.
        UIMisc ui = Open(UIMisc.PageTab.Login);
        Assert.True(ui.m_groupLogin.gameObject.activeSelf);
        Assert.False(ui.m_platformLoginInBtn.gameObject.activeSelf);
        Harness.Frames(330);
        Assert.False(ui.m_platformLoginInBtn.gameObject.activeSelf);
    }

    [Fact]
    public void Job9_RegisterSendsAccountManageAndTheResultIsShown()
    {
        using (var peer = new Peer())
        {
            // No saved account: the login page opens on the register panel.
            UIMisc ui = Open(UIMisc.PageTab.Login, peer);
            Assert.True(ui.m_accountMngPanel.activeSelf);
            Assert.Equal(0, ui.m_accountMngTab.getCurSelectIndex());
            Type(ui, "Pages/Login/AccountMng/Input1", "new_player");
            Type(ui, "Pages/Login/AccountMng/Input2", "pass123");
            Type(ui, "Pages/Login/AccountMng/Input3", "me@example.com");
            Harness.Click(ui, "Pages/Login/AccountMng/OK");
            peer.Accept();

            Sent req = peer.Receive();
            Assert.Equal(CommandCode.REQ_ACCOUNT_MANAGE, req.Command);
            AssertAccountManage(req, 0, "new_player", "pass123", "me@example.com", "");

            peer.Reply(CommandCode.ACCOUNT_MANAGE, (byte)Tone.RET_REG_SUCC);
            Harness.FramesUntil(() => UIMsgbox.instance.style == UIMsgbox.MsgboxStyle.ONE_OK_BTN && !NetMng.instance.m_tcpSession.IsConnected());
            Assert.True(IBaseUI<UIMsgbox>.isSimpleShow());
            Assert.Equal(ui.gameObject, UIMsgbox.instance.callbackObj);
            // OK logs in with the new account: REQ_AUTHENTICATE(account, password, version).
            Harness.Click(UIMsgbox.instance, "offset/OK");
            Assert.False(ui.m_accountMngPanel.activeSelf);
            peer.Accept();
            Sent auth = peer.Receive();
            Assert.Equal(CommandCode.REQ_AUTHENTICATE, auth.Command);
            Assert.Equal("new_player", auth.String());
            Assert.Equal("pass123", auth.String());
        }
    }

    [Fact]
    public void Job9_ChangePasswordTabChecksTheLengthsFirst()
    {
        UIMisc ui = Open(UIMisc.PageTab.Login);
        Harness.Click(ui, "Pages/Login/AccountMng/Tab/Item1");
        Assert.Equal(1, ui.m_accountMngTab.getCurSelectIndex());
        // An account, then a password, shorter than six characters: a tip, and no connection is asked for (no wait box).
        Type(ui, "Pages/Login/AccountMng/Input1", "abc");
        Type(ui, "Pages/Login/AccountMng/Input2", "newpass");
        Harness.Click(ui, "Pages/Login/AccountMng/OK");
        Assert.False(IBaseUI<UIMsgbox>.isSimpleShow());
        Type(ui, "Pages/Login/AccountMng/Input1", "def");           // "abcdef"
        Type(ui, "Pages/Login/AccountMng/Input2", "\b\b\b\b");    // "new"
        Harness.Click(ui, "Pages/Login/AccountMng/OK");
        Assert.False(IBaseUI<UIMsgbox>.isSimpleShow());
        Assert.True(ui.m_accountMngPanel.activeSelf);
        // Both long enough: the account server is dialled and the wait box shows.
        Type(ui, "Pages/Login/AccountMng/Input2", "pass");          // "newpass"
        Harness.Click(ui, "Pages/Login/AccountMng/OK");
        Assert.True(IBaseUI<UIMsgbox>.isSimpleShow());
        // No account server listens here: the refusal replaces the wait box, so no connect is left in flight when the next test
        // boots and closes the connection.
        Harness.FramesUntil(() => UIMsgbox.instance.style == UIMsgbox.MsgboxStyle.ONE_OK_BTN);
    }

    // A tab of the account panel filled in and sent: the REQ_ACCOUNT_MANAGE that reaches the peer, answered with result.
    static Sent SendAccountManage(UIMisc ui, Peer peer, int tab, string input1, string input2, string input3, Tone result)
    {
        Harness.Click(ui, "Pages/Login/AccountMng/Tab/Item" + tab);
        Type(ui, "Pages/Login/AccountMng/Input1", input1);
        Type(ui, "Pages/Login/AccountMng/Input2", input2);
        Type(ui, "Pages/Login/AccountMng/Input3", input3);
        Harness.Click(ui, "Pages/Login/AccountMng/OK");
        peer.Accept();
        Sent req = peer.Receive();
        Assert.Equal(CommandCode.REQ_ACCOUNT_MANAGE, req.Command);
        peer.Reply(CommandCode.ACCOUNT_MANAGE, (byte)result);
        // The result closes the connection and shows its box; OK closes the box.
        Harness.FramesUntil(() => UIMsgbox.instance.style == UIMsgbox.MsgboxStyle.ONE_OK_BTN && !NetMng.instance.m_tcpSession.IsConnected());
        Harness.Click(UIMsgbox.instance, "offset/OK");
        return req;
    }

    // REQ_ACCOUNT_MANAGE's fields: the operation, then account, password, e-mail and key.
    static void AssertAccountManage(Sent req, byte op, params string[] fields)
    {
        Assert.Equal(op, req.Byte());
        foreach (string field in fields) Assert.Equal(field, req.String());
        Assert.True(req.AtEnd);
    }

    [Fact]
    public void Job9_ChangePasswordResetKeyAndResetEmailSendTheirFields()
    {
        using (var peer = new Peer())
        {
            UIMisc ui = Open(UIMisc.PageTab.Login, peer);
            // Change password (1): account, password, e-mail, no key.
            AssertAccountManage(SendAccountManage(ui, peer, 1, "player_1", "newpass", "me@example.com", Tone.RET_CHPWD_SUCC),
                1, "player_1", "newpass", "me@example.com", "");
            // Reset the key (2): account, password, no e-mail, the key.
            AssertAccountManage(SendAccountManage(ui, peer, 2, "player_1", "newpass", "key123", Tone.RET_CHKEY_SUCC),
                2, "player_1", "newpass", "", "key123");
            // Reset the e-mail (3): account, no password, the e-mail (the second input), the key.
            AssertAccountManage(SendAccountManage(ui, peer, 3, "player_1", "new@example.com", "key123", Tone.RET_CHEM_SUCC),
                3, "player_1", "", "new@example.com", "key123");
        }
    }

    [Fact]
    public void Job10_ReportBugNeedsTextThenSendsTheMailAndCloses()
    {
        UIMisc ui = Open(UIMisc.PageTab.Login);
        Harness.Click(ui, "Pages/Login/ReportBugBtn");
        Assert.True(ui.m_reportBugPanel.activeSelf);
        Assert.False(ui.m_accountMngPanel.activeSelf);
        Harness.Click(ui, "Pages/Login/ReportBug/OK");
        Assert.True(ui.m_reportBugPanel.activeSelf);   // empty text: a tip only

        Type(ui, "Pages/Login/ReportBug/Input", "stuck on the bridge");
        var log = new LogCapture();
        using (log) Harness.Click(ui, "Pages/Login/ReportBug/OK");
        Assert.False(ui.m_reportBugPanel.activeSelf);
        Assert.Contains("stuck on the bridge", log.ToString());
    }

    [Fact]
    public void Job11_ExitAsksToQuitAndOkQuitsUpToTheSettingsSave()
    {
        UIMisc ui = Open(UIMisc.PageTab.Login);
        Harness.Click(ui, "Pages/Login/Exit");
        Assert.True(IBaseUI<UIMsgbox>.isSimpleShow());
        Assert.Equal(Main.instance.gameObject, UIMsgbox.instance.callbackObj);
        Assert.Equal("callBackQuit", UIMsgbox.instance.callbackFun);
        Harness.Click(UIMsgbox.instance, "offset/Cancel");
        Assert.False(IBaseUI<UIMsgbox>.isSimpleShow());
        Assert.False(PlayerLoop.QuitRequested);

        // OK: Main.callBackQuit → quit, which stops at AccountStore.save (its settings keys are hidden strings, blank) before
        // Application.Quit.
        Harness.Click(ui, "Pages/Login/Exit");
        var log = new LogCapture();
        using (log) Harness.Click(UIMsgbox.instance, "offset/OK");
        Assert.False(IBaseUI<UIMsgbox>.isSimpleShow());
        Assert.Contains("AccountStore.save", log.ToString());
        Assert.False(PlayerLoop.QuitRequested);
    }

    [Fact]
    public void Job12_ChoosingAServerLogsInThereAndAsksForTheRoles()
    {
        using (var peer = new Peer())
        using (var game = new Peer())
        {
            UIMisc ui = LoginToServerList(peer, (ushort)game.Port);
            Harness.Click(ui, "Pages/ServerList/Servers/Grid/Item0");
            Harness.Click(ui, "Pages/ServerList/Enter");
            game.Accept();
            Assert.Equal("Server A", NetMng.instance.m_curServerCfg.Name);

            Sent login = game.Receive();
            Assert.Equal(CommandCode.REQ_LOGIN_SERVER, login.Command);
            Assert.Equal("player_1", login.String());
            Assert.Equal("session-1", login.String());

            game.Reply(CommandCode.LOGIN_SERVER_RESULT, (byte)0);
            Sent roles = game.Receive();
            Assert.Equal(CommandCode.REQ_ROLE_LIST, roles.Command);
            Assert.True(roles.AtEnd);
        }
    }

    // One role of the role list packet: id, index, position, sex, partner element and stage, last update.
    static object[] Role(int id, byte index)
    {
        return new object[] { id, index, (short)10, (short)0, (short)20, (byte)Pad.SEX_GIRL, (byte)Flags.MAGIC, (byte)Weight.STAGE_1, "2026-12-18" };
    }

    [Fact]
    public void Job13_ARoleListEntersTheGameWithTheFirstRole()
    {
        using (var peer = new Peer())
        using (var game = new Peer())
        {
            UIMisc ui = LoginToRoleList(peer, game);
            // Two roles: the first on the list (index 2) is taken, whatever its index.
            var reply = new System.Collections.Generic.List<object> { (byte)2 };
            reply.AddRange(Role(1001, 2));
            reply.AddRange(Role(1002, 0));
            game.Reply(CommandCode.SYN_ROLELIST, reply.ToArray());

            Sent select = game.Receive();
            Assert.Equal(CommandCode.REQ_SELECT_ROLE, select.Command);
            Assert.Equal(2, select.Byte());
            Assert.True(select.AtEnd);
            // SceneMng.transScene(role.ZoneID, role): the role list carries no zone (ZoneID 0 keeps the current scene; the server's
            // TransScn moves it), the registered screens (the login screen among them) are released, and the local player is
            // spawned from the role. Its model stops at the role model bundle (WWWResourceMng.B/b, missing art) and the base
            // model's name (StringTable.Ml, hidden).
            Harness.FramesUntil(() => UnityEngine.Object.FindObjectOfType(typeof(Player)) != null);
            Player player = (Player)UnityEngine.Object.FindObjectOfType(typeof(Player));
            Assert.Equal(Pad.SEX_GIRL, player.m_modelSex);
            // transScene released the registered screens, the login screen among them.
            Assert.False(IBaseUI<UIMisc>.isSimpleShow());
        }
    }

    // An empty role list: the create role page. Its models stop resetCreateRole (see Job14).
    static UIMisc LoginToCreateRole(Peer peer, Peer game)
    {
        UIMisc ui = LoginToRoleList(peer, game);
        game.Reply(CommandCode.SYN_ROLELIST, (byte)0);
        Harness.FramesUntil(() => ui.m_curTab == UIMisc.PageTab.CreateRole);
        return ui;
    }

    [Fact]
    public void Job14_AnEmptyRoleListOpensCreateRoleAndANameLeadsToThePartner()
    {
        using (var peer = new Peer())
        using (var game = new Peer())
        {
            UIMisc ui = LoginToCreateRole(peer, game);
            // resetCreateRole stops in RoleEquipTable.CreateModel: the preview's equipment ids come from the stat table, whose file
            // name (StringTable.GetString1447) is hidden, so they are 0 and ResolveEquipIds indexes stage 0 - 1; past it, the role
            // model bundle (WWWResourceMng.B/b) is missing art. No sex is preselected.
            Harness.Click(ui, "Pages/CreateRole/OK");
            Assert.Equal(UIMisc.PageTab.CreateRole, ui.m_curTab);

            // Picking the boy sets the sex (its model animation then stops on the missing model); an invalid name is refused.
            Harness.Click(ui, "Pages/CreateRole/BoyFlag");
            Type(ui, "Pages/CreateRole/Name", "Kai!");
            Assert.Equal("Kai", ui.m_inputCreateName.text);   // the validator drops '!'
            Harness.Click(ui, "Pages/CreateRole/OK");
            Assert.Equal(UIMisc.PageTab.CreatePet, ui.m_curTab);
        }
    }

    [Fact]
    public void Job14_RandomNameTakesAFamilyNameAndABoysOrAGirlsNameFromTheNameFiles()
    {
        using (var peer = new Peer())
        using (var game = new Peer())
        {
            UIMisc ui = LoginToRoleList(peer, game);
            // The preview models that RoleEquipTable.CreateModel would have made (the stat table's file name, StringTable.GetString1447,
            // is hidden, and the role model bundles, WWWResourceMng.B/b, are missing art): resetCreateRole then loads the name files and stops
            // at the flag effect (CommandTable.EF_FLAG, missing art).
            foreach (string model in new[] { "m_boyViewTrans", "m_girlViewTrans" })
                typeof(UIMisc).GetField(model, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                    .SetValue(ui, new GameObject(model).AddComponent<Animation>().transform);
            game.Reply(CommandCode.SYN_ROLELIST, (byte)0);
            Harness.FramesUntil(() => ui.m_curTab == UIMisc.PageTab.CreateRole);

            Harness.Frames(3);   // the three name files, StreamingAssets/name1.txt, boyname.txt and girlname.txt, load a frame each
            string[] family = { "Vo", "Kel", "Lun", "Bra" }, boys = { "Tom", "Ed", "Pal" }, girls = { "Sel", "Im", "Rev" };
            Harness.Click(ui, "Pages/CreateRole/BoyFlag");
            Harness.Click(ui, "Pages/CreateRole/Random");
            Assert.Contains(ui.m_inputCreateName.text, family.SelectMany(f => boys.Select(b => f + b)));
            Assert.InRange(ui.m_inputCreateName.text.Length, 1, ui.m_inputCreateName.maxChars);   // the name fits the name box
            Harness.Click(ui, "Pages/CreateRole/GirlFlag");
            Harness.Click(ui, "Pages/CreateRole/Random");
            Assert.Contains(ui.m_inputCreateName.text, family.SelectMany(f => girls.Select(g => f + g)));
        }
    }

    [Fact]
    public void Job15_ChoosingThePartnerCreatesTheRoleAndAsksForTheListAgain()
    {
        using (var peer = new Peer())
        using (var game = new Peer())
        {
            UIMisc ui = LoginToCreateRole(peer, game);
            Harness.Click(ui, "Pages/CreateRole/GirlFlag");
            Type(ui, "Pages/CreateRole/Name", "Mira");
            Harness.Click(ui, "Pages/CreateRole/OK");
            Assert.Equal(UIMisc.PageTab.CreatePet, ui.m_curTab);
            Assert.Equal(0, ui.m_GroupAttr.getCurSelectIndex());

            Harness.Click(ui, "Pages/CreatePet/Attrs/Item2");
            Assert.Equal(2, ui.m_GroupAttr.getCurSelectIndex());
            Harness.Click(ui, "Pages/CreatePet/OK");
            Sent create = game.Receive();
            Assert.Equal(CommandCode.REQ_CREATE_ROLE, create.Command);
            Assert.Equal("Mira", create.String());
            Assert.Equal((byte)Pad.SEX_GIRL, create.Byte());
            Assert.Equal(3, create.Byte());
            Assert.True(create.AtEnd);

            // The role is made: the list is asked for again, and its role enters the game as in Job13.
            game.Reply(CommandCode.CREATE_ROLE, (byte)0);
            Assert.Equal(CommandCode.REQ_ROLE_LIST, game.Receive().Command);
        }
    }
}
