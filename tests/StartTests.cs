// Jobs 1-5: the start, from the host's first scene to the login scene request and the quit.
using System;
using App.Display;
using App.Net;
using Game;
using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void Job1_BootCreatesTheManagersAndMainUpdateKeepsTheClocks()
    {
        Harness.Boot();
        Transform main = Main.instance.m_cachedTransform;
        foreach (string name in new[] { "NetMng", "SceneMng", "LocalDataMng", "CopyMng", "FightMng", "AOIMng", "BuffListMng", "EffectMng", "SocailMng", "TeamMng", "NTextMng3d" })
            Assert.True(main.Find(name) != null, name);
        Assert.NotNull(UIManager.instance.m_cachedTransform.Find("NTextMng2d").GetComponent<Text2DMng>());
        Assert.NotNull(Singleton<BagManager>.instance);
        Assert.NotNull(Singleton<AccountStore>.instance);
        // Main.Awake stops inside `new AccountStore()`: its settings keys are hidden strings, blank, so Save adds "" twice.
        Assert.Null(MonoSingleton<PlatformMng>.instance);

        // Each frame Main.Update copies the clocks and sets each period's timer on the first frame past its period since it last
        // fired (5 s of frames: the 5 s timer fires once, the others again and again), and the blink's even second and wave.
        var timers = new (Func<bool> fired, float period)[] { (() => GameTime.is005sTiming, 0.05f), (() => GameTime.is01sTiming, 0.1f),
            (() => GameTime.is02sTiming, 0.2f), (() => GameTime.is05sTiming, 0.5f), (() => GameTime.is1sTiming, 1f), (() => GameTime.is2sTiming, 2f),
            (() => GameTime.is5sTiming, 5f) };
        var last = new float[timers.Length];   // the clocks start at 0, as Main's last firing times do
        for (int frame = 0; frame < 310; frame++)
        {
            Harness.Frames(1);
            Assert.Equal(Time.time, GameTime.curTime);
            Assert.Equal(Time.realtimeSinceStartup, GameTime.curRealTime);
            Assert.Equal((int)Time.time % 2 == 0, GameTime.isEvenTiming);
            Assert.InRange(GameTime.curOddEvenTime, 0f, 1f);
            for (int i = 0; i < timers.Length; i++)
            {
                if (!timers[i].fired()) continue;
                Assert.InRange(GameTime.curRealTime - last[i], timers[i].period, timers[i].period + Program.FrameStep + 0.001f);
                last[i] = GameTime.curRealTime;
            }
        }
        for (int i = 0; i < timers.Length; i++)
            Assert.InRange(GameTime.curRealTime - last[i], 0f, timers[i].period + Program.FrameStep + 0.001f);   // none is overdue
    }

    [Fact]
    public void Job2_StartUpHidesWithoutItsAtlasAndEntersTheResourceLoad()
    {
        Harness.BootPastAccountStore();
        Assert.True(IBaseUI<UIStartUp>.isSimpleShow());
        Assert.Equal(UIStartUp.instance.gameObject, UIManager.CachedUIRoot);
        Harness.Frames(5);
        // The atlas file is absent: UIStartUp hides and calls Main.enter, which starts the resource load.
        Assert.False(IBaseUI<UIStartUp>.isSimpleShow());
        Assert.Null(UIManager.CachedUIRoot);
        Assert.Equal("2", WWWResourceMng.instance.m_dataRootFolder);
    }

    [Fact]
    public void Job3And4_ResourceLoadEndsInReturnLoginUIAskingForTheLoginScene()
    {
        Harness.BootPastAccountStore();
        Harness.Frames(10);
        // callBackBaseResUpdateDone → LoadAllTables, which looks for the config bundle (absent: no table is loaded) → returnLoginUI.
        Assert.NotNull(WWWResourceMng.instance.getRes(WWWResourceMng.ConfigBundle));
        Assert.False(WWWResourceMng.instance.hasResByKey(WWWResourceMng.ConfigBundle));
        // returnLoginUI → transScene(999) after its delay.
        Assert.Equal(0, SceneMng.instance.m_curSceneID);
        Harness.FramesUntil(() => SceneMng.instance.m_curSceneID == SceneMng.LoginSceneID);
        // The callback's method name (StringTable.MJ) is blank: UIMisc is never opened.
        Harness.Frames(60);
        Assert.False(IBaseUI<UIMisc>.isSimpleShow());
    }

    [Fact]
    public void Job4_ReturnLoginUIWithoutPlatformMngStopsAtItsClear()
    {
        Harness.Boot();
        var log = new LogCapture();
        using (log) Harness.Frames(120);
        // Main.Awake never created PlatformMng (the AccountStore stop): returnLoginUI throws at MonoSingleton<PlatformMng>.A.clear(),
        // so the login scene is never asked for.
        Assert.True(WWWResourceMng.instance.getRes(WWWResourceMng.ConfigBundle) != null, "the resource load did not end");
        Assert.Contains("NullReferenceException", log.ToString());
        Assert.Contains("UIManager.returnLoginUI", log.ToString());
        Assert.Equal(0, SceneMng.instance.m_curSceneID);
    }

    [Fact]
    public void Job5_EscapeAsksToQuitAndOkClosesTheConnectionUpToTheSettingsSave()
    {
        using (var peer = new Peer())
        using (var game = new Peer())
        {
            // The login leaves the account server's connection open on the server list page.
            Harness.LoginToServerList(peer, (ushort)game.Port);
            Harness.Input("key Escape");
            Assert.True(IBaseUI<UIMsgbox>.isSimpleShow());
            Assert.Equal("callBackQuit", UIMsgbox.instance.callbackFun);
            Harness.Click(UIMsgbox.instance, "offset/Cancel");
            Assert.False(IBaseUI<UIMsgbox>.isSimpleShow());
            Assert.True(NetMng.instance.m_tcpSession.IsConnected());

            Harness.Input("key Escape");
            Harness.Click(UIMsgbox.instance, "offset/OK");
            // Main.quit closed the connection; AccountStore.save then throws on its blank keys, so Application.Quit is not reached.
            Assert.False(NetMng.instance.m_tcpSession.IsConnected());
            Assert.False(PlayerLoop.QuitRequested);
        }
    }

    [Fact]
    public void Job2_StoryPagesTurnOnTapsAndTheLastEntersTheResourceLoad()
    {
        Harness.BootPastAccountStore();
        // The atlas bundle's file name (StringTable.GetString603) is hidden: put in the texture its load would have set.
        UIManager.instance.m_uiAtlas.spriteMaterial.mainTexture = new Texture();
        Harness.Frames(1);
        UIStartUp story = UIStartUp.instance;
        Assert.True(story.m_page_1.gameObject.activeSelf);
        Assert.True(story.m_labelTipSkip.gameObject.activeSelf);
        Assert.False(story.m_imgLoadTip.gameObject.activeSelf);
        Transform[] pages = { story.m_page_2, story.m_page_3, story.m_page_4 };
        for (int i = 0; i < pages.Length; i++)
        {
            Harness.Input("touch");
            Harness.Frames(1);
            Assert.True(pages[i].gameObject.activeSelf, "page " + (i + 2));
            Assert.False((i == 0 ? story.m_page_1 : pages[i - 1]).gameObject.activeSelf);
        }
        Assert.Equal("", WWWResourceMng.instance.m_dataRootFolder);
        Harness.Input("touch");
        Harness.Frames(1);
        // After the last page UIStartUp hides and calls Main.enter, which starts the resource load.
        Assert.False(IBaseUI<UIStartUp>.isSimpleShow());
        Assert.Equal("2", WWWResourceMng.instance.m_dataRootFolder);
    }
}
