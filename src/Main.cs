/*
 * Bootstraps the client and runs its shared per-frame clock. Awake configures the application,
 * creates manager GameObjects as children of this persistent object and constructs the plain
 * singletons. Update measures frame rate, refreshes screen info on resize, and writes the GameTime
 * timing flags and time values that other components read during the frame. Start-up goes on
 * through enter, which loads base resources, and callBackBaseResUpdateDone, which loads tables and
 * opens the login UI. quit closes the connection, saves and exits.
 */
using UnityEngine;
using Game;
using App.Codecs;
using App.Display;
using App.Net;
using App.PetPlacement;
//===============================
public class Main : MonoSingleton<Main>
{
    float m_fpsTimeElapse;
    int m_fpsFrameElapse;
    float m_fpsTimeLeft;
    
    public Main() : base() { }

    protected override void Awake()
    {
        base.Awake();

        // DontDestroyOnLoad
        GameObject.DontDestroyOnLoad(this.gameObject);
        Application.backgroundLoadingPriority = ThreadPriority.High;
        Application.runInBackground = true;
        Screen.sleepTimeout = (int)SleepTimeout.NeverSleep;
        Application.targetFrameRate = 60;
        QualitySettings.SetQualityLevel(2);
        
        Log.EnsureLogFolder();
        
        // Managers parented to this object persist across scene loads along with it; the 2D text
        // manager is parented under the UI manager instead.
        new GameObject("NTextMng3d").AddComponent<Text3DMng>().transform.parent = this.m_cachedTransform;
        new GameObject("NTextMng2d").AddComponent<Text2DMng>().transform.parent = UIManager.instance.m_cachedTransform;
        new GameObject("NetMng").AddComponent<NetMng>().transform.parent = this.m_cachedTransform;
        new GameObject("LocalDataMng").AddComponent<WWWResourceMng>().transform.parent = this.m_cachedTransform;
        new GameObject("SceneMng").AddComponent<SceneMng>().transform.parent = this.m_cachedTransform;
        new GameObject("CopyMng").AddComponent<CopyMng>().transform.parent = this.m_cachedTransform;
        new GameObject("FightMng").AddComponent<FightMng>().transform.parent = this.m_cachedTransform;
        new GameObject("AOIMng").AddComponent<AOIMng>().transform.parent = this.m_cachedTransform;
        new GameObject("BuffListMng").AddComponent<BuffListMng>().transform.parent = this.m_cachedTransform;
        new GameObject("EffectMng").AddComponent<EffectMng>().transform.parent = this.m_cachedTransform;
        new GameObject("SocailMng").AddComponent<SocialMng>().transform.parent = this.m_cachedTransform;
        new GameObject("TeamMng").AddComponent<TeamMng>().transform.parent = this.m_cachedTransform;

        // These are constructed only for their side effects; the references are not stored here.
        new SceneRoleManager();
        new CompanionSpawner();
        new SceneNpcManager();
        new TableLoader();
        new ModelLoader();
        new RoleEquipTable();
        new LinkTextFormatter();
        new BagManager();
        new Stash();
        new MissionManager();
        new PlayerSkills();
        new ChatMng();
        new IconResolver();
        new StoreController();
        new EquipRecord();
        new ActivityRewards();
        new MailManager();
        new AccountStore();

        GameObject newObj = new GameObject("PlatformMng");
        newObj.AddComponent<PlatformMng>();
        newObj.transform.parent = this.m_cachedTransform;
        newObj = new GameObject("GuideMng");
        newObj.AddComponent<GuideMng>();
        newObj.transform.parent = this.m_cachedTransform;
        // The id is the device id with its dashes removed, then the operating system and the
        // heartbeat counter, joined by underscores.
        GameTime.uniqueId = SystemInfo.deviceUniqueIdentifier.Replace("-", string.Empty);
        GameTime.uniqueId += "_";
        GameTime.uniqueId += SystemInfo.operatingSystem;
        GameTime.uniqueId += "_";
        GameTime.uniqueId += GameTime.logHeatBeatCounter;
    }

    // Use this for initialization
    void Start()
    {
        // Frame-rate statistics are sampled over windows of 0.5 s.
        m_fpsTimeLeft = 0.5f;
    }

    // Update is called once per frame
    void Update()
    {
        // ETP
        m_fpsTimeLeft -= Time.deltaTime;
        // Dividing by timeScale turns scaled delta time back into unscaled time, so fps is not
        // skewed by slow motion.
        m_fpsTimeElapse += Time.deltaTime / Time.timeScale;
        ++m_fpsFrameElapse;
        if( m_fpsTimeLeft <= 0 )
        {
            // Average frame time and frames per second over the window; e.g. 30 frames in 0.5 s
            // give fps 60 and etp about 0.0167.
            GameTime.etp = m_fpsTimeElapse / m_fpsFrameElapse;
            GameTime.fps = m_fpsFrameElapse / m_fpsTimeElapse;
            m_fpsTimeLeft = 0.5f;
            m_fpsTimeElapse = 0.0f;
            m_fpsFrameElapse = 0;
        }
        // Any mismatch with the screen size stored in GameTime triggers the refresh.
        if( Screen.width != GameTime.curScreenW || Screen.height != GameTime.curScreenH )
        {
            UIManager.instance.refreshScreenInfo();
            UIManager.instance.sendLocalMsg(ResultCode.UserScreenChange);  // force 强制转屏时收到窗口改变的回调，位置刷新
        }

        // Time
        GameTime.curTime = Time.time;
        GameTime.curRealTime = Time.realtimeSinceStartup;
        // Each timing flag turns true once more than its interval of real time has passed since it
        // last fired, and false on the following frames. Components read these flags in their own
        // Update calls; e.g. AOIMng uses is05sTiming. Because frames are discrete, the actual
        // spacing is the interval plus up to one frame.
        if (GameTime.curRealTime - m_lastTime0005 > 0.05f)
        {
            m_lastTime0005 = GameTime.curRealTime;
            GameTime.is005sTiming = true;
        }
        else GameTime.is005sTiming = false;
        if (GameTime.curRealTime - m_lastTime001 > 0.1f)
        {
            m_lastTime001 = GameTime.curRealTime;
            GameTime.is01sTiming = true;
        }
        else GameTime.is01sTiming = false;
        if (GameTime.curRealTime - m_lastTime002 > 0.2f)
        {
            m_lastTime002 = GameTime.curRealTime;
            GameTime.is02sTiming = true;
        }
        else GameTime.is02sTiming = false;
        if (GameTime.curRealTime - m_lastTime005 > 0.5f)
        {
            m_lastTime005 = GameTime.curRealTime;
            GameTime.is05sTiming = true;
        }
        else GameTime.is05sTiming = false;
        if (GameTime.curRealTime - m_lastTime010 > 1.0f)
        {
            m_lastTime010 = GameTime.curRealTime;
            GameTime.is1sTiming = true;
        }
        else GameTime.is1sTiming = false;
        if (GameTime.curRealTime - m_lastTime020 > 2.0f)
        {
            m_lastTime020 = GameTime.curRealTime;
            GameTime.is2sTiming = true;
        }
        else GameTime.is2sTiming = false;
        if (GameTime.curRealTime - m_lastTime050 > 5.0f)
        {
            m_lastTime050 = GameTime.curRealTime;
            GameTime.is5sTiming = true;
        }
        else GameTime.is5sTiming = false;
        if (GameTime.curRealTime - m_lastTime100 > 10.0f)
        {
            m_lastTime100 = GameTime.curRealTime;
            GameTime.is10sTiming = true;
        }
        else GameTime.is10sTiming = false;
        if (GameTime.curRealTime - m_lastTime300 > 30.0f)
        {
            m_lastTime300 = GameTime.curRealTime;
            GameTime.is30sTiming = true;
        }
        else GameTime.is30sTiming = false;
        // Splits scaled game time into whole and fractional seconds. curOddEvenTime rises from 0
        // to 1 during even seconds and falls back during odd ones, giving a triangle wave; e.g.
        // curTime 3.25 is odd, so the value is 1 - 0.25 = 0.75.
        int aTemp = (int)GameTime.curTime;
        float bTemp = GameTime.curTime - aTemp;
        GameTime.isEvenTiming = (0 == aTemp % 2);
        GameTime.curOddEvenTime = GameTime.isEvenTiming ? bTemp : (1 - bTemp);
        GameTime.curServerLogicTime = GameTime.getServerLogicTime();
        GameTime.curRealHostName = GameTime.getRealHostName();
        // Recomputed every frame; a null player or one inactive in the hierarchy counts as
        // inactive.
        SceneMng.instance.m_localPlayerActive = (SceneMng.instance.m_localPlayer != null) && SceneMng.instance.m_localPlayer.gameObject.activeInHierarchy;

        // Every ten seconds the UI and network managers run their clear-ups and a full garbage
        // collection is forced.
        if (GameTime.is10sTiming)
        {  
            UIManager.instance.timeClearUp();
            NetMng.instance.timeClearUp();
            System.GC.Collect();
        }
        // 界面debug信息
        Vector2 v2Pos;
        if (GameTime.getTouchV2Pos(out v2Pos) && UIManager.instance.m_uiAtlas.texture != null)
        {
            // Shifts the touch position so the origin is the centre of the virtual UI canvas.
            v2Pos.x -= GameTime.UI_VIRTUAL_W * 0.5f;
            v2Pos.y -= GameTime.UI_VIRTUAL_H * 0.5f;
            Text2DMng.instance.addText2DStatic("TalsaliaPW", v2Pos, 26);
        }
        
        // Escape or Home passes exit to the platform manager.
        if( Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(KeyCode.Home) )
        {
            PlatformMng.instance.exit();
        }
    }
    //======================
    //======================
    public void enter()
    {
        // The base resource load and the later login build each take half of the loading progress,
        // so their weights sum to 1.
        WWWResourceMng.instance.initResLoad(this.gameObject, "2", 0.0f, LoadBaseResProcessWeight);
    }
    //======================
    //======================
    public void quit()
    {
        NetMng.instance.closeCurConnect();  // 断开连接
        Game.Singleton<AccountStore>.instance.save();  // 保存
        Log.CloseWriter();  // 关闭
        Application.Quit();  // 退出
    }
    //======================
    //======================
	void callBackCarrierNetwork(UIMsgbox.MsgboxResult arg)
	{
		// Confirming the network prompt continues start-up through enter; declining it quits.
		if (arg.bOK)
		{
			enter();
		}
		else
		{
			quit();
		}
	}
    //======================
    //======================
    void callBackBaseResUpdateDone()
    {
        // Tables are loaded before the login UI is requested with the remaining progress weight.
        Game.Singleton<TableLoader>.instance.LoadAllTables();
        UIManager.instance.returnLoginUI(UIMisc.PageTab.ServerNotice, LoadAndBuildLoginProcessWeight);
    }
    //======================
    //======================
    void callBackQuit(UIMsgbox.MsgboxResult arg)
    {
        // Only a confirmed prompt quits; cancelling leaves the game running.
        if (arg.bOK)
        {
            quit();
        }
    }
    //==========基本定时信息==========
    const float LoadBaseResProcessWeight = 0.5f;
    const float LoadAndBuildLoginProcessWeight = 0.5f;
    //==========基本定时信息==========
    float m_lastTime0005;
    float m_lastTime001;
    float m_lastTime002;
    float m_lastTime005;
    float m_lastTime010;
    float m_lastTime020;
    float m_lastTime050;
    float m_lastTime100;
    float m_lastTime300;
}
