/*
 * Drives the in-scene HUD: the scene name, a minimap that scrolls under a fixed self marker, NPC
 * markers, a main-mission tracker, a scene countdown, badge counters on menu buttons and a
 * rotating menu toggle. Awake sets up the static map and the home-button cooldown. reset refreshes
 * every section through the per-section reset methods, and onLocalProtocol re-runs only the
 * sections a given event touches. Update eases the toggle from the angle captured by
 * resetSceneMenuSwitchParams, refreshes the countdown on slow ticks and keeps the map centred on
 * the local player. The stretch state lives on UIManager, and Awake reads it back, so a rebuilt
 * HUD starts in the last chosen state.
 */
using UnityEngine;

using System.Collections.Generic;

using App.Codecs;
using App.Display;
using App.Net;
using Game;
using StringResources;

[AddComponentMenu("Scripts/GUI/Single/UIScene")]
public class UIScene : IBaseUI<UIScene> {
    #region Widget

    /// <summary>
    /// Size in UI units of the square minimap. Awake scales the map sprite to it, and every
    /// world-to-UI conversion here passes these same values, which keeps the markers aligned with
    /// the map.
    /// </summary>
    public const float MapWidth = 512.0f;
    public const float MapHeight = 512.0f;

    public UILabel                 m_sceneNameLabel;
    public Transform               m_smallMapScale;
    public Transform               m_smallMapGroup;
    public UISprite                m_smallMap;
    public UISprite                m_selfNav;
    public UILabel                 m_sceneRemainTime;
    public UIGroupChain            m_groupChainUp;
    public UIButtonMessage         m_firstReplenishBtn;
    public UIGroupChain            m_groupChainBottom;
    public UIGroupChain            m_groupChainRight;
    public GameObject              m_mainMissionGroup;
    public UIImageButton           m_mainMissionTraceBtn;
    public UIImageButton           m_mainMissionViewBtn;
    public UILabel                 m_mainMissionTraceDesc;
    public Transform               m_sceneMenuSwitch;
    /// <summary>
    /// Z angle of the menu toggle when the latest rotation began. Update eases from this angle
    /// toward 45 or 0 degrees.
    /// </summary>
    private float                  m_sceneMenuSwitchTempAngle;
    public UIButtonMessage         m_btnHome;
    /// <summary>
    /// Cooldown overlay on the home button. onClickHome ignores clicks until its progress reaches
    /// 1.
    /// </summary>
    private SkillCDEffect          m_btnHhomeCD;
    public GameObject              m_mailNotReadCount;
    public UILabel                 m_mailNotReadCountLabel;
    public GameObject              m_ernieCount;
    public UILabel                 m_ernieCountLabel;
    public GameObject              m_activityCount;
    public UILabel                 m_activityCountLabel;
    public GameObject              m_rewardsCount;
    public UILabel                 m_rewardsCountLabel;
    public GameObject              m_skillBtnFlag;
    public GameObject              m_naturalBtnFlag;

    /// <summary>
    /// Pool of NPC marker sprites under the map group. It only grows: markers beyond the current
    /// scene's NPC count are deactivated, not destroyed.
    /// </summary>
    private List<UISprite>         m_listNpcNav = new List<UISprite>();

    #endregion

    #region Unity

    /// <summary>
    /// Seconds the menu toggle takes to rotate to its target angle.
    /// </summary>
    public float m_sceneMenuSwitchSmoothTime = 0.3f;
    /// <summary>
    /// Game time when the latest toggle rotation started. Awake sets it through setSceneMenuSwitch.
    /// </summary>
    private float m_sceneMenuSwitchStartTime = -1.0f;

    protected override void Awake() {
        base.Awake();

        // If the scene row is missing, the name label, map sprite and self marker keep their
        // prefab state.
        SceneConfig sceneCfg = Singleton<TableLoader>.Instance.GetRow<SceneConfig>(MonoSingleton<SceneMng>.Instance.m_curSceneID);
        if (sceneCfg != null) {
            m_sceneNameLabel.text = sceneCfg.m_sceneName;
            m_smallMap.spriteName = sceneCfg.m_smallMap;
            m_smallMap.cachedTransform.localScale = new Vector3(MapWidth, MapHeight, 1.0f);

            // Draw order is map, then NPC markers at +1, then the self marker at +2, so the player
            // arrow draws above NPCs. The self marker stays at the local origin because the map
            // group moves instead.
            m_selfNav.depth = m_smallMap.depth + 2;
            m_selfNav.cachedTransform.localPosition = new Vector3(0.0f, 0.0f, -2.0f);
            m_selfNav.MakePixelPerfect();
        }

        // The 3 second cooldown is created with the elapsed time kept on SceneMng, so the overlay
        // reflects a cooldown that is already running.
        m_btnHhomeCD = SkillCDEffect.create(m_btnHome.GetComponentInChildren<UISprite>(), 3.0f, MonoSingleton<SceneMng>.Instance.m_goHomeCDElapseTime, "atlas.ui.maps");

        // The home-button effect is parented under a child of the top group chain. If generation
        // returns null, the button simply gets no effect.
        Transform btnHhomeEft = MonoSingleton<EffectMng>.Instance.generateEffect("Effect/UiEffect/FX_GUI/fx_ui_button_home", null, -1);
        if (btnHhomeEft != null) {
            btnHhomeEft.parent = m_groupChainUp.getChild(StringTable.GetString515());
            btnHhomeEft.localPosition = new Vector3(0, 0, -0.1f);
            btnHhomeEft.localRotation = Quaternion.identity;
            btnHhomeEft.localScale = new Vector3(1.5f, 1.5f, 1.0f);
        }

        // Restores the stretch state stored on UIManager, which also starts a rotation from the
        // toggle's current angle.
        setSceneMenuSwitch(MonoSingleton<UIManager>.Instance.m_sceneBtnsStretch);
    }

    void Start() {
        // Puts this object in UIManager's scene release list and registers this instance for local
        // events, which arrive in onLocalProtocol.
        MonoSingleton<UIManager>.Instance.regeditSceneReleaseUI(gameObject);
        MonoSingleton<UIManager>.Instance.regeditLocalEvent(this);
    }

    /// <summary>
    /// Plays the scene's background music, then refreshes each HUD section in turn. The last call
    /// restarts the toggle animation from its current angle.
    /// </summary>
    public override void reset(params object[] argv) {
        SceneConfig sceneCfg = Singleton<TableLoader>.Instance.GetRow<SceneConfig>(MonoSingleton<SceneMng>.Instance.m_curSceneID);
        if (sceneCfg != null) {
            MonoSingleton<AudioMng>.Instance.playBG(sceneCfg.m_sceneBg);
        }

        resetNpcNavs();
        resetMissionTrace();
        resetSceneRemainTime();
        resetMailNotReadCount();
        resetErnieCount();
        resetActivityCount();
        resetReplenishWidget();
        resetSkillNaturalFlags();
        resetSceneMenuSwitchParams();
    }

    /// <summary>
    /// Grows the marker pool to the NPC count, then shows and places marker i for NPC i and hides
    /// the rest. Example: a pool of 5 with 3 NPCs adds nothing, shows markers 0-2 and hides 3-4;
    /// with 7 NPCs it first adds 2 markers.
    /// </summary>
    public void resetNpcNavs() {
        SceneConfig sceneCfg = Singleton<TableLoader>.Instance.GetRow<SceneConfig>(MonoSingleton<SceneMng>.Instance.m_curSceneID);
        
        int totleCnt = sceneCfg.GetNpc().Count;
        int addCnt = totleCnt - m_listNpcNav.Count;
        if (addCnt > 0) {
            for (int i = 0; i < addCnt; ++i) {
                UISprite newNav = new GameObject("NPC").AddComponent<UISprite>();
                // New markers copy the map group's layer so the camera drawing the map also draws
                // them. They sit one depth above the map.
                newNav.gameObject.layer = m_smallMapGroup.gameObject.layer;
                newNav.atlas = MonoSingleton<UIManager>.Instance.m_uiAtlas;
                newNav.spriteName = "NPC";
                newNav.depth = m_smallMap.depth+1;
                newNav.cachedTransform.parent = m_smallMapGroup;
                newNav.MakePixelPerfect();

                m_listNpcNav.Add(newNav);
            }
        }

        int navCnt = m_listNpcNav.Count;
        for (int i = 0; i < navCnt; ++i) {
            UISprite nav = m_listNpcNav[i];
            if (i < totleCnt) {
                nav.gameObject.SetActive(true);

                MissionTemplate npcData = sceneCfg.GetNpc()[i];
                // The mission category text is used as a sprite name; an empty result falls back
                // to the generic NPC icon.
                string iconName = Singleton<MissionManager>.Instance.GetMissionCategoryText(npcData.m_monsterId, true);
                if (string.IsNullOrEmpty(iconName)) {
                    nav.spriteName = "NPC";
                    // MakePixelPerfect resets the scale, which undoes any 0.4 shrink left from an
                    // earlier reuse of this marker.
                    nav.MakePixelPerfect();
                }
                else {
                    nav.spriteName = iconName;
                    nav.MakePixelPerfect();
                    // Mission icons are shrunk to 40% of their pixel-perfect scale. For example, a
                    // 50x50 icon ends up 20x20.
                    Vector3 localScale = nav.cachedTransform.localScale;
                    localScale.x *= 0.4f;
                    localScale.y *= 0.4f;
                    nav.cachedTransform.localScale = localScale;
                }

                // Positions are in map-group local space. Update shifts the group every frame, so
                // the markers move with the map.
                Vector3 uiPos = MonoSingleton<SceneMng>.Instance.worldPosToUIPos(MonoSingleton<SceneMng>.Instance.m_curSceneID, npcData.m_position, MapWidth, MapHeight);
                uiPos.z = -1; // 需要在触发Npc范围下面
                nav.cachedTransform.localPosition = uiPos;
            }
            else {
                nav.gameObject.SetActive(false);
            }
        }
    }

    public void resetMissionTrace() {
        ushort missionId; Ring missionButtonType;
        // Shows the tracker when an active mission is found with state Accept, or when the
        // returned state is FinishTalk or FinishChallenge. Those two checks read the out value
        // whether or not the call returned true.
        if ((Singleton<MissionManager>.Instance.TryGetActiveMission(true, out missionId, out missionButtonType) && missionButtonType == Ring.Accept) || 
            (missionButtonType == Ring.FinishTalk || missionButtonType == Ring.FinishChallenge)) {
            m_mainMissionGroup.SetActive(true);
            
            MissionConfig missionCfg = Singleton<TableLoader>.Instance.GetRow<MissionConfig>(missionId);

            // The tracker text is the mission row's first argument.
            m_mainMissionTraceDesc.text = missionCfg.m_missionArg1;

            // Picks the accept, deliver or fight icon set. The condition above limits the state to
            // these three cases.
            switch (missionButtonType) {
                case Ring.Accept: {
                    m_mainMissionTraceBtn.normalSprite = "ic_task_accepttask_normal";
                    m_mainMissionTraceBtn.hoverSprite = "ic_task_accepttask_on";
                    m_mainMissionTraceBtn.pressedSprite = "ic_task_accepttask_press";
                        break;
                    }
                case Ring.FinishTalk: {
                    m_mainMissionTraceBtn.normalSprite = "ic_task_delivertask_normal";
                    m_mainMissionTraceBtn.hoverSprite = "ic_task_delivertask_on";
                    m_mainMissionTraceBtn.pressedSprite = "ic_task_delivertask_press";
                        break;
                    }
                case Ring.FinishChallenge: {
                    m_mainMissionTraceBtn.normalSprite = "ic_task_fighttask_normal";
                    m_mainMissionTraceBtn.hoverSprite = "ic_task_fighttask_on";
                    m_mainMissionTraceBtn.pressedSprite = "ic_task_fighttask_press";
                        break;
                    }
            }

            // Sets the visible sprite directly to the newly chosen normal sprite.
            m_mainMissionTraceBtn.target.spriteName = m_mainMissionTraceBtn.normalSprite;
        }
        else {
            m_mainMissionGroup.SetActive(false);
        }
    }

    public void resetSceneRemainTime() {
        // A close time of 0 hides the countdown. Any other value shows it and computes the
        // remaining seconds.
        if (MonoSingleton<SceneMng>.Instance.m_sceneCloseServerTime > 0) {
            if (!m_sceneRemainTime.gameObject.activeSelf) {
                m_sceneRemainTime.gameObject.SetActive(true);
            }

            uint remainTime = 0;
            uint curTime = MonoSingleton<NetMng>.Instance.CurServerTime32;
            // Remaining time stays 0 once server time reaches the close time, so the unsigned
            // subtraction cannot wrap.
            if (MonoSingleton<SceneMng>.Instance.m_sceneCloseServerTime > curTime) {
                remainTime = (MonoSingleton<SceneMng>.Instance.m_sceneCloseServerTime - curTime);
            }

            // The prefix text depends on remaining seconds: above 300, 61-300 and up to 60 each
            // get a different one. Below 10, a floating tip is also shown each time this runs, and
            // Update runs it on every slow tick. Example: 45 seconds uses the default prefix with
            // no tip; 7 seconds uses the same prefix plus a tip.
            if (remainTime > 0) {
                string sceneRemainDesc = StringTable.GetString212();
                if (remainTime > 300) {
                    sceneRemainDesc = StringTable.GetString494();
                }
                else if (remainTime > 60) {
                    sceneRemainDesc = StringTable.GetString213();
                }
                else if (remainTime < 10) {
                    MonoSingleton<Text2DMng>.Instance.addText2DTip(string.Format(StringTable.GetString526(), remainTime), 36);
                }

                m_sceneRemainTime.text = string.Format(StringTable.GetString527(), sceneRemainDesc, Singleton<LinkTextFormatter>.Instance.FormatDuration(remainTime, false, true));
            }
            else {
                // Once the time has run out but the close time is still set, a fixed text replaces
                // the countdown.
                m_sceneRemainTime.text = StringTable.GetString528();
            }
        }
        else {
            if (m_sceneRemainTime.gameObject.activeSelf) {
                m_sceneRemainTime.gameObject.SetActive(false);
            }
        }
    }

    public void resetMailNotReadCount() {
        int notReadCnt = Singleton<MailManager>.Instance.UnreadMailCount();
        // With unread mail the right chain's keepCount is 2, otherwise 1. Rebuilding the chain's
        // visible list applies the change along with the badge.
        if (notReadCnt > 0) {
            m_mailNotReadCount.SetActive(true);
            m_mailNotReadCountLabel.text = notReadCnt.ToString();
            m_groupChainRight.m_keepCount = 2;
            m_groupChainRight.updateVisbleChildList();
        }
        else {
            m_mailNotReadCount.SetActive(false);
            m_groupChainRight.m_keepCount = 1;
            m_groupChainRight.updateVisbleChildList();
        }
    }

    public void resetErnieCount(){
        // A positive ernieState is shown as the badge number.
        if (Singleton<ActivityRewards>.Instance.ernieState > 0) {
            m_ernieCount.SetActive(true);
            m_ernieCountLabel.text = Singleton<ActivityRewards>.Instance.ernieState.ToString();
        }
        else {
            m_ernieCount.SetActive(false);
        }
    }

    public void resetActivityCount(){ //福利
        // The welfare badge counts how many of six separate reward sources have something to
        // claim, so it ranges from 0 to 6. Example: a claimable login reward plus a blessingState
        // of 2 gives 2.
        int rewardsCnt = 0;
        if (Singleton<ActivityRewards>.Instance.loginRewardClaimable) {
            rewardsCnt += 1;
        }
        if (Singleton<ActivityRewards>.Instance.onlineDaysClaimed < Singleton<ActivityRewards>.Instance.onlineDaysState) {
            rewardsCnt += 1;
        }
        if (Singleton<ActivityRewards>.Instance.upgradeRewardState == 1) {
            rewardsCnt += 1;
        }
        if (Singleton<ActivityRewards>.Instance.powerRankRewardState == 1) {
            rewardsCnt += 1;
        }
        if (Singleton<ActivityRewards>.Instance.powerRewardState == 1) {
            rewardsCnt += 1;
        }
        if (Singleton<ActivityRewards>.Instance.blessingState > 0) {
            rewardsCnt += 1;
        }
        if (rewardsCnt > 0) {
            m_rewardsCount.SetActive(true);
            m_rewardsCountLabel.text = rewardsCnt.ToString();
        }
        else {
            m_rewardsCount.SetActive(false);
        }

        //活动
        if (Singleton<ActivityRewards>.Instance.pendingActivityCount > 0) {
            m_activityCount.SetActive(true);
            m_activityCountLabel.text = Singleton<ActivityRewards>.Instance.pendingActivityCount.ToString();
        }
        else {
            m_activityCount.SetActive(false);
        }
    }

    public void resetReplenishWidget() {
        // Child 3 of the top chain is visible only when the current VIP level allows replenish.
        // The first-replenish button shows only while vipPoints is exactly 0.
        m_groupChainUp.setChildVisble(3, Singleton<ActivityRewards>.Instance.GetCurrentVipLevel().showReplenish);

        m_firstReplenishBtn.gameObject.SetActive(Singleton<ActivityRewards>.Instance.vipPoints == 0);
    }

    public void resetSkillNaturalFlags() {
        // Both flags come from the local player's item manager. With no local player, both are
        // hidden and the bottom chain's keepCount is left as it was.
        if (MonoSingleton<SceneMng>.Instance.m_localPlayer != null) {
            m_skillBtnFlag.SetActive(MonoSingleton<SceneMng>.Instance.m_localPlayer.m_roleInfo.m_itemMng.checkCoinUpgradeSkill());
            m_naturalBtnFlag.SetActive(MonoSingleton<SceneMng>.Instance.m_localPlayer.m_roleInfo.m_itemMng.checkUseableNatural());

            // The bottom chain's keepCount follows only the skill flag: 2 when it shows, 1
            // otherwise. The natural flag does not affect it.
            if (m_skillBtnFlag.activeSelf) {
                m_groupChainBottom.m_keepCount = 2;
                m_groupChainBottom.updateVisbleChildList();
            }
            else {
                m_groupChainBottom.m_keepCount = 1;
                m_groupChainBottom.updateVisbleChildList();
            }
        }
        else {
            m_skillBtnFlag.SetActive(false);
            m_naturalBtnFlag.SetActive(false);
        }
    }

    public void resetSceneMenuSwitchParams() {
        // Capturing the current angle lets Update ease from wherever the toggle is now, even if a
        // previous rotation had not finished.
        m_sceneMenuSwitchStartTime = GameTime.time;
        m_sceneMenuSwitchTempAngle = m_sceneMenuSwitch.localRotation.eulerAngles.z;
    }

    public void setSceneMenuSwitch(bool stretch) {
        // UIManager holds the stretch state. Both side chains get the same value, and the toggle
        // animation restarts.
        MonoSingleton<UIManager>.Instance.m_sceneBtnsStretch = stretch;
        m_groupChainBottom.m_stretch = stretch;
        m_groupChainRight.m_stretch = stretch;
        resetSceneMenuSwitchParams();

        // When UIShare is shown in simple mode, its chat params are reset as well.
        if (IBaseUI<UIShare>.isSimpleShow()) {
            MonoSingleton<UIShare>.Instance.resetSimpleChatParams();
        }
    }

    void Update() {
        // The rotation runs for smoothTime plus one more second. After smoothTime, progress stays
        // at 1, so that second keeps writing the final angle. Example: with 0.3 s from 0 toward
        // 45, at 0.15 s progress is 0.5 and SmoothStep gives 22.5 degrees.
        float processTime = GameTime.time - m_sceneMenuSwitchStartTime;
        if (processTime <= m_sceneMenuSwitchSmoothTime + 1.0f) {
            float process = Mathf.Min(1.0f, processTime / m_sceneMenuSwitchSmoothTime);
            float targetAngle = MonoSingleton<UIManager>.Instance.m_sceneBtnsStretch ? 45 : 0;
            m_sceneMenuSwitch.localRotation = Quaternion.Euler(0.0f, 0.0f, Mathf.SmoothStep(m_sceneMenuSwitchTempAngle, targetAngle, process));
        }

        // The countdown text refreshes only on slow ticks, not every frame.
        if (GameTime.slowTick) {
            resetSceneRemainTime();
        }

        Player player = MonoSingleton<SceneMng>.Instance.m_localPlayer;
        if (player == null) { return; }

        // The map group moves by the negated player UI position, which scrolls the map and NPC
        // markers under the fixed self marker. Example: a player at UI position (100, -40) puts
        // the group at (-100, 40).
        m_smallMapGroup.localPosition = -MonoSingleton<SceneMng>.Instance.worldPosToUIPos(MonoSingleton<SceneMng>.Instance.m_curSceneID, player.m_cachedTransform.position, MapWidth, MapHeight);
        m_selfNav.cachedTransform.localRotation = MonoSingleton<SceneMng>.Instance.worldDirToUIDir(player.m_cachedTransform.rotation);

        // On a tick, if bOverdue is set and GetPveStage returns 0, this sends at most one recruit
        // request, chosen by m_freeRecruitCount and an affordable cost: Gold sends 1, Diamond 2,
        // Medal 3.
        if (GameTime.tick && Singleton<AccountStore>.Instance.bOverdue && player.m_roleInfo.GetPveStage() == 0) {
            bool send = false;
            if (player.m_roleInfo.m_freeRecruitCount == Frame.Gold && MonoSingleton<UIShare>.Instance.checkMoneyCostEnough(UIRecruit.s_recruitOneCost.costType, UIRecruit.s_recruitOneCost.costValue, StringTable.GetString529())) {
                send = true;
                MonoSingleton<NetMng>.Instance.m_tcpSession.Send(CommandCode.eGC_OccupationRecruit, (byte)1);
            }
            else if (player.m_roleInfo.m_freeRecruitCount == Frame.Diamond && MonoSingleton<UIShare>.Instance.checkMoneyCostEnough(UIRecruit.s_recruitTenCost.costType, UIRecruit.s_recruitTenCost.costValue, StringTable.GetString530())) {
                send = true;
                MonoSingleton<NetMng>.Instance.m_tcpSession.Send(CommandCode.eGC_OccupationRecruit, (byte)2);
            }
            else if (player.m_roleInfo.m_freeRecruitCount == Frame.Medal && MonoSingleton<UIShare>.Instance.checkMoneyCostEnough(UIRecruit.s_recruitExchangeCost.costType, UIRecruit.s_recruitExchangeCost.costValue, StringTable.GetString531())) {
                send = true;
                MonoSingleton<NetMng>.Instance.m_tcpSession.Send(CommandCode.eGC_OccupationRecruit, (byte)3);
            }

            // If no request went out, the overdue flag is cleared. After a sent request, the flag
            // is left as it is here.
            if (!send) {
                Singleton<AccountStore>.Instance.SetOverdue(false, true);
            }
        }
    }

    #endregion

    #region LocalEvent
    public override void onLocalProtocol(ResultCode protocol, object[] argvs) {
        // Events that arrive while the HUD is hidden are dropped. Otherwise each event refreshes
        // only the sections it affects.
        if (!isShow()) {
            return;
        }

        switch (protocol) {
            case ResultCode.Refresh:
            case ResultCode.RefreshAlt:
            case ResultCode.RefreshAll:
            {
                resetNpcNavs();
                resetMissionTrace();
                break;
            }
            case ResultCode.MailNotReadCountRefresh: {
                resetMailNotReadCount();
                break;
            }
            case ResultCode.ErnieInfoReRefresh: {
                resetErnieCount();
                break;
            }
            case ResultCode.ActivePointAwardState: 
            case ResultCode.CumulativeAwardState:
            case ResultCode.SignInChangeState:
            case ResultCode.ActivityCount:
            case ResultCode.SuperGiftItemRefresh: {
                resetActivityCount();
                break;
            }
            case ResultCode.CurCurrency: {
                resetReplenishWidget();
                break;
            }
            case ResultCode.CurCoin:
            case ResultCode.AddItem:
            case ResultCode.DelItem: {
                resetSkillNaturalFlags();
                break;
            }
        }
    }
    #endregion

    #region Button
    void onSwitchMenu() {
        // Flips the shared stretch state.
        setSceneMenuSwitch(!MonoSingleton<UIManager>.Instance.m_sceneBtnsStretch);
    }

    void onClickRadar() {
        // Toggles the world map for the current scene.
        IBaseUI<UIWorldMap>.simpleToggleShowHide(MonoSingleton<SceneMng>.Instance.m_curSceneID);
    }

    void onClickHome() {
        // The checks run in order: cooldown finished, player allowed to act (otherwise a tip is
        // shown), then enough currency for the VIP level's resurrection cost.
        if (m_btnHhomeCD.getProcess() < 1.0f) { return; }

        if (!MonoSingleton<SceneMng>.Instance.m_localPlayer.m_couldOperating) {
            MonoSingleton<Text2DMng>.Instance.addText2DTip(StringTable.GetString532(), 28);
            return;
        }

        if (!MonoSingleton<UIShare>.Instance.checkMoneyCostEnoughEx(Singleton<ActivityRewards>.Instance.GetCurrentVipLevel().resurrectionConsume, string.Empty)) { return; }

        // The 3 second cooldown restarts from 0 only after all checks pass, just before the
        // request is sent with two zero arguments.
        m_btnHhomeCD.reset(m_btnHome.GetComponentInChildren<UISprite>(), 3.0f, 0); 
        MonoSingleton<NetMng>.Instance.m_tcpSession.Send(CommandCode.eGC_RePlay, (ushort)0, (ushort)0);
    }

    void onTraceMainMission() {
        ushort missionId; Ring missionButtonType;
        // Uses the same condition resetMissionTrace uses to show the tracker, so a click acts only
        // on a mission the tracker would display.
        if ((Singleton<MissionManager>.Instance.TryGetActiveMission(true, out missionId, out missionButtonType) && missionButtonType == Ring.Accept) || 
            (missionButtonType == Ring.FinishTalk || missionButtonType == Ring.FinishChallenge)) {
            Singleton<MissionManager>.Instance.ExecuteMissionAction(missionId, null);
        }
    }

    void onViewMainMission() {
        ushort missionId; Ring missionButtonType;
        if ((Singleton<MissionManager>.Instance.TryGetActiveMission(true, out missionId, out missionButtonType) && missionButtonType == Ring.Accept) || 
            (missionButtonType == Ring.FinishTalk || missionButtonType == Ring.FinishChallenge)) {
            // Options is reset first so that settings from an earlier use do not carry over. The
            // tooltip is 300 wide and anchored to the view button.
            UIShow.Options.reset();
            UIShow.Options.strContent = Singleton<MissionManager>.Instance.BuildMissionDescription(missionId, false, true);
            UIShow.Options.attachTarget = m_mainMissionViewBtn.target;
            UIShow.Options.contentWidth = 300;
            IBaseUI<UIShow>.simpleShow();
        }
    }

    void onOpenFirstReplenish() {
        IBaseUI<UIFirstReplenish>.simpleToggleShowHide();
    }

    void onOpenBagUI() {
        IBaseUI<UIBag>.simpleToggleShowHide();

        // Opening the bag also opens role info on the pet view. Closing the bag leaves role info
        // as it is.
        if (IBaseUI<UIBag>.isSimpleShow()) {
            IBaseUI<UIRoleInfo>.simpleShow(MonoSingleton<SceneMng>.Instance.m_localPlayer.m_roleInfo, UIRoleInfo.TabKind.PetView, true);
        }
    }

    void onOpenSkillUI() {
        // Opens role info on the pet view with the skill attribute tab; onOpenNaturalUI differs
        // only in the tab.
        IBaseUI<UIRoleInfo>.simpleShow(MonoSingleton<SceneMng>.Instance.m_localPlayer.m_roleInfo, UIRoleInfo.TabKind.PetView, false, UIAttribute.AttributeTab.eSkill);
    }

    void onOpenNaturalUI() {
        IBaseUI<UIRoleInfo>.simpleShow(MonoSingleton<SceneMng>.Instance.m_localPlayer.m_roleInfo, UIRoleInfo.TabKind.PetView, false, UIAttribute.AttributeTab.eNatural);
    }

    void onOpenMissionUI() {
        // Toggles the mission list on its Doing kind with a mission id of 0.
        IBaseUI<UIMission>.simpleToggleShowHide(UIMission.MissionKind.Doing, (ushort)0);
    }

    void onOpenRecruitUI() {
        IBaseUI<UIRecruit>.simpleToggleShowHide();
    }

    void onOpenSystemUI() {
        IBaseUI<UISystem>.simpleToggleShowHide();
    }

    void onOpenCardUpgradeUI() {
        IBaseUI<UICardForge>.simpleToggleShowHide();      
    }

    void onOpenTopUI() {
        IBaseUI<UITop>.simpleToggleShowHide();
    }

    void onOpenAnnouncementUI() {
        IBaseUI<UIAnnouncement>.simpleToggleShowHide();
    }

    void onOpenMailUI() {
        IBaseUI<UIMail>.simpleToggleShowHide();
    }

    void onOpenSocialUI() {
        IBaseUI<UISocial>.simpleToggleShowHide();
    }

    void onOpenActivityUI() { //活动
        // Activity and welfare both open UIActivityHelp. Only the second and third arguments
        // differ: 51 and 99999 here, 0 and 50 for welfare.
        IBaseUI<UIActivityHelp>.simpleShow(0,51, 99999);
    }

    void onOpenRewardsUI() { //福利
        IBaseUI<UIActivityHelp>.simpleShow(0, 0, 50);
    }

    void onOpenErnieUI() {
        IBaseUI<UIErnie>.simpleToggleShowHide();
    }

    void onOpenExchangeUI() {
        IBaseUI<UIExchange>.simpleToggleShowHide();
    }

    void onOpenStoreUI() {
        IBaseUI<UIStore>.simpleToggleShowHide();
    }
    #endregion
}
