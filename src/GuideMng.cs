/*
 * Runs the new-player tutorial as a state machine that advances once per frame, keyed on the guide
 * step stored in the local player's role info; each increment is sent to the server. Update first
 * handles a click on the highlighted area. It then sets which HUD pieces are visible for the step
 * and the active mission, and runs the branch for the current step. The early steps script
 * dialogues, walks, spawned companion models and one throttled NPC fight. Step 34 runs a chain of
 * check methods, each pointing a tip at the next control. Those checks share checkCloseUI, which
 * first steers the player out of blocking windows; per-feature flags end a feature's tip, and
 * reaching step 35 hides the guide and disables the component until clear runs.
 */
using UnityEngine;
using Game;
using App.Codecs;
using App.Net;
using App.Display;
using App.PetPlacement;
using StringResources;

/// <summary>
/// Singleton component that reads and writes shared singletons (scene, network, fight and UI
/// panels); Update does nothing until the scene manager reports the local player's data ready.
/// </summary>
public class GuideMng : MonoSingleton<GuideMng>
{
    #region Var

    /// <summary>
    /// Step at which the home button is pointed at; updateUIActives shows the home button from this
    /// step and hides it before.
    /// </summary>
    public const byte HomeButtonStep = 32;
    /// <summary>
    /// Step whose branch runs the open-ended mission guidance; it leaves this step only when the
    /// active mission's type is above 220, which increments to CompleteStep.
    /// </summary>
    public const byte TraceStep = 34;
    /// <summary>
    /// At or above this step Update hides any tip, disables the component and returns before any
    /// other work.
    /// </summary>
    public const byte CompleteStep = 35;
    public const float UnitScale = 1f;

    /// <summary>
    /// Reads through to the role info, so increments from increaseAndRecordGuideStep show up at
    /// once; without a local player it returns 0, the same as the first tutorial step, which is why
    /// Update checks the player first.
    /// </summary>
    public byte CurGuideStep
    {
        get
        {
            var player = MonoSingleton<SceneMng>.Instance.m_localPlayer;
            if (player != null)
            {
                return player.m_roleInfo.guideStep;
            }
            return 0;
        }
    }

    /// <summary>
    /// Real time in seconds of the last NPC fight request; -999 lets the first request pass the
    /// ten-second throttle in beginNpcFight, and endNpcFight and clear restore it.
    /// </summary>
    public float m_lastRequestFightTime = -999.0f;
    /// <summary>
    /// Camera follow smoothing captured in Awake before the scripted steps set the global to 1.0;
    /// the fight branch and step 34 write it back.
    /// </summary>
    public float m_saveCameraSmoothTime;

    /// <summary>
    /// Set by beginNpcFight once FightMng reports a fight and kept after the fight ends, so the
    /// fight branch can tell "fight finished" from "not started"; only endNpcFight and clear reset
    /// it.
    /// </summary>
    public bool m_hadFight = false;

    // 主线任务追踪指引标记
    public bool m_tempMissionTraceGuide = false;
    // 技能回收领取指引标记
    public bool m_tempSkillExchangeGuide = false;
    // 社交指引标记
    public bool m_tempSocialGuide = false;
    // 伙伴指引标记
    public bool m_tempAngelGuide = false;
    // 卡牌资料指引标记
    public bool m_tempCardUpgradeGuide = false;
    // 抽奖入口指引标记
    public bool m_tempErnieGuide = false;
    // 排行榜入口指引标记
    public bool m_tempTopGuide = false;
    // 斗法技能指引标记
    public bool m_tempNaturalGuide = false;
    // 卡牌合成资料指引标记
    public bool m_tempCardSynthesisGuide = false;
    // 卡牌镶嵌资料指引标记
    public bool m_tempCardInlayGuide = false;

    /// <summary>
    /// Click target of the current Type2 tip, in reference pixels with y measured down from the
    /// top, matching the flipped touch position Update tests against it.
    /// </summary>
    public Rect m_curClickArea;
    /// <summary>
    /// Method name Update sends to this object when a touch lands in m_curClickArea; null or empty
    /// disables the click test, and every attachTip call overwrites it.
    /// </summary>
    public string m_curClickAreaFun;

    /// <summary>
    /// Companion model spawned in steps 8 and 27, walked in steps 9 and 13, destroyed in step 28
    /// and in clear.
    /// </summary>
    public Mover m_curGuideHelper;
    /// <summary>
    /// Three fighter slots filled in step 7; only null slots are spawned, so rerunning the step
    /// each frame does not duplicate models.
    /// </summary>
    public Mover[] m_curGuideFighters = new Mover[3];

    #endregion

    #region Mono

    protected override void Awake()
    {
        base.Awake();
        // Must run before any step writes 1.0 to the global smoothing, or the saved value would be
        // the overridden one.
        m_saveCameraSmoothTime = GameTime.m_fDefaultCameraFollowSmooth;
    }

    #endregion

    #region Base

    /// <summary>
    /// Resets runtime guide state so the tutorial can restart for another session: throttle timer,
    /// fight latch, every per-feature flag and all spawned models; the guide step itself is not
    /// touched because it lives in the role info.
    /// </summary>
    public void clear()
    {
        m_lastRequestFightTime = -999.0f;
        m_hadFight = false;
        m_tempMissionTraceGuide = false;
        m_tempSkillExchangeGuide = false;
        m_tempSocialGuide = false;
        m_tempAngelGuide = false;
        m_tempCardUpgradeGuide = false;
        m_tempErnieGuide = false;
        m_tempTopGuide = false;
        m_tempNaturalGuide = false;
        m_tempCardSynthesisGuide = false;
        m_tempCardInlayGuide = false;

        // Slots are nulled after Destroy so the null checks in Update see them as empty and
        // respawn when a scripted step needs them.
        for (int i = 0, max = m_curGuideFighters.Length; i < max; i++)
        {
            if (m_curGuideFighters[i] != null)
            {
                Destroy(m_curGuideFighters[i].gameObject);
                m_curGuideFighters[i] = null;
            }
        }
        if (m_curGuideHelper != null)
        {
            Destroy(m_curGuideHelper.gameObject);
            m_curGuideHelper = null;
        }

        // Update disables the component on reaching CompleteStep; re-enabling here lets a fresh
        // player's guide run again.
        enabled = true;
    }

    /// <summary>
    /// Sends the step exactly as stored in the role info; the local player must exist or this
    /// throws.
    /// </summary>
    void recordGuideStep()
    {
        MonoSingleton<NetMng>.Instance.m_tcpSession.Send(CommandCode.cs_generic_setup, MonoSingleton<SceneMng>.Instance.m_localPlayer.m_roleInfo.guideStep);
    }

    /// <summary>
    /// Each increment is sent separately, so jumping several steps sends one message per step in
    /// ascending order.
    /// </summary>
    void increaseAndRecordGuideStep()
    {
        MonoSingleton<SceneMng>.Instance.m_localPlayer.m_roleInfo.guideStep++;
        recordGuideStep();
    }

    /// <summary>
    /// Returns true once a fight has been seen since the last endNpcFight, else asks the server for
    /// a fight with the NPC at most once per ten seconds. Example: a request at t=100 blocks new
    /// requests until t exceeds 110; a fight that starts at t=103 sets the latch and every later
    /// call returns true, even after the fight ends.
    /// </summary>
    bool beginNpcFight(ushort _npcID)
    {
        if (MonoSingleton<FightMng>.Instance.IsFighting)
        {
            m_hadFight = true;
        }

        if (m_hadFight)
        {
            return true;
        }

        // Real time is used so a paused or scaled game clock does not stall or flood the requests.
        if (GameTime.realtimeSinceStartup - m_lastRequestFightTime > 10.0f)
        {
            m_lastRequestFightTime = GameTime.realtimeSinceStartup;
            MonoSingleton<NetMng>.Instance.m_tcpSession.Send(CommandCode.cs_role_npcfight, _npcID);
        }

        return false;
    }

    /// <summary>
    /// Clears the fight latch and throttle, then raises the step one by one to the wanted step.
    /// Example: at step 3, endNpcFight(7) sends steps 4, 5, 6 and 7; at or above the wanted step it
    /// sends nothing.
    /// </summary>
    void endNpcFight(byte _wantedGuideStep)
    {
        m_hadFight = false;
        m_lastRequestFightTime = -999.0f;
        while (MonoSingleton<SceneMng>.Instance.m_localPlayer.m_roleInfo.guideStep < _wantedGuideStep)
        {
            increaseAndRecordGuideStep();
        }
    }

    void markTempMissionTraceGuide()
    {
        m_tempMissionTraceGuide = true;
    }

    void markTempSkillExchangeGuide()
    {
        m_tempSkillExchangeGuide = true;
    }

    void markTempSocialGuide()
    {
        m_tempSocialGuide = true;
    }

    void markTempAngelGuide()
    {
        m_tempAngelGuide = true;
    }

    void markTempCardUpgradeGuide()
    {
        m_tempCardUpgradeGuide = true;
    }

    void markTempErnieGuide()
    {
        m_tempErnieGuide = true;
    }

    void markTempTopGuide()
    {
        m_tempTopGuide = true;
    }

    void markTempNaturalGuide()
    {
        m_tempNaturalGuide = true;
    }

    void markTempCardSynthesisGuide()
    {
        m_tempCardSynthesisGuide = true;
    }

    void markTempCardInlayGuide()
    {
        m_tempCardInlayGuide = true;
    }

    /// <summary>
    /// Shows a Type1 text tip that calls back the named method on this object; when checkCloseUI
    /// finds a blocking window it has already set a close tip, so nothing else is shown.
    /// </summary>
    void showTip1(string _content, string _callbackFun = "callbackClickFun1", bool _checkCloseUI = true)
    {
        if (_checkCloseUI && checkCloseUI())
        {
            return;
        }
        UIGuide.Instance.reset();
        UIGuide.Instance.type = UIGuide.GuideType.Type1;
        UIGuide.Instance.content_1 = _content;
        UIGuide.Instance.callbackObj_1 = gameObject;
        UIGuide.Instance.callbackFun_1 = _callbackFun;
        IBaseUI<UIGuide>.simpleShow();
    }

    /// <summary>
    /// Level gate for showTip1: below the given level it hides the tip and clears the click
    /// callback instead.
    /// </summary>
    void showTip1ByLevel(Player _player, byte _level, string _content, string _callbackFun = "callbackClickFun1", bool _checkCloseUI = true)
    {
        if (_player.m_roleInfo.roleData.level >= _level)
        {
            showTip1(_content, _callbackFun, _checkCloseUI);
        }
        else
        {
            attachTip(null, string.Empty);
        }
    }

    /// <summary>
    /// Central tip entry. With an icon it shows a Type2 guide whose hollow highlights the override
    /// sprite (or the icon) while the click area is the icon; with null it hides the guide. In both
    /// cases the callback name is replaced, so passing null or omitting it turns off the click
    /// test.
    /// </summary>
    void attachTip(UISprite _icon, string _content, string _callbackFun = null, UISprite _clickIconOverride = null)
    {
        if (_icon != null)
        {
            UIGuide.Instance.reset();
            UIGuide.Instance.type = UIGuide.GuideType.Type2;
            UIGuide.Instance.hollowAreaSprite_2 = _clickIconOverride == null ? _icon : _clickIconOverride;
            UIGuide.Instance.clickAreaSprite_2 = _icon;
            UIGuide.Instance.content_2 = _content;
            IBaseUI<UIGuide>.simpleShow();

            // The icon's on-screen size is its own local scale times its accumulated scale up to
            // the UI root, giving a rectangle centred on the icon.
            var localScale = GameTime.GetLocalScaleAgainstRoot(_icon.cachedTransform, MonoSingleton<UIManager>.Instance.m_cachedTransform, false, false);
            var absoluteScale = Vector2.Scale(_icon.cachedTransform.localScale, localScale);
            var screenPos = GameTime.GetOriginalPixelPosAgainstCamera(_icon.cachedTransform.position, UICamera.mainCamera);
            // Flips to a top-down y so the rectangle matches the flipped touch position in Update.
            screenPos.y = GameTime.DEFAULT_SCREEN_HEIGHT - screenPos.y;
            // Example: icon centre at (400, y) in reference pixels with an absolute scale of 80 by
            // 40 becomes Rect(360, H - y - 20, 80, 40), where H is the reference screen height.
            m_curClickArea = new Rect(screenPos.x - absoluteScale.x * 0.5f, screenPos.y - absoluteScale.y * 0.5f, absoluteScale.x, absoluteScale.y);
        }
        else
        {
            // The old m_curClickArea is left as is; it is ignored because the callback name is
            // cleared below.
            IBaseUI<UIGuide>.simpleHide();
        }

        m_curClickAreaFun = _callbackFun;
    }

    /// <summary>
    /// Per-frame driver. Order matters: readiness and completion checks, then the click test, then
    /// HUD visibility, then exactly one step branch. A branch either leaves the step for a callback
    /// to advance or increments it itself.
    /// </summary>
    void Update()
    {
        if (!MonoSingleton<SceneMng>.Instance.m_localPlayerDataReady)
        {
            return;
        }

        var player = MonoSingleton<SceneMng>.Instance.m_localPlayer;
        if (player == null)
        {
            return;
        }

        // Completion hides the tip and disables the component so later frames cost nothing.
        if (CurGuideStep >= CompleteStep)
        {
            attachTip(null, string.Empty);
            enabled = false;
            return;
        }

        Vector2 touchPos;
        // A touch inside the last tip's rectangle invokes its callback by SendMessage on this
        // GameObject, so the method must exist on a component here; the tip is hidden and the rest
        // of the frame skipped.
        if (GameTime.GetScreenOriginalPixelPos(out touchPos)
         && !string.IsNullOrEmpty(m_curClickAreaFun))
        {
            touchPos.y = GameTime.DEFAULT_SCREEN_HEIGHT - touchPos.y;
            if (m_curClickArea.Contains(touchPos))
            {
                SendMessage(m_curClickAreaFun);
                attachTip(null, string.Empty);
                return;
            }
        }

        var curGuideStep = CurGuideStep;
        ushort missionID;
        Ring missionState;
        // The active mission is looked up every frame because both the HUD visibility rules and
        // the step-34 guidance depend on its ID, type and state.
        Singleton<MissionManager>.Instance.TryGetActiveMission(true, out missionID, out missionState);
        var missionInfo = Singleton<TableLoader>.Instance.GetRow<MissionConfig>(missionID);
        updateUIActives(curGuideStep, missionID, missionState, missionInfo);

        if (curGuideStep == 0)
        {
            // Step 0 shows a Type4 guide whose callback name is the one used by every scripted
            // dialogue below; this branch never changes the step itself.
            player.m_cameraFollowBack = true;
            GameTime.m_fDefaultCameraFollowSmooth = 1.0f;
            UIGuide.Instance.reset();
            UIGuide.Instance.type = UIGuide.GuideType.Type4;
            UIGuide.Instance.content_4 = Global.gs_increase_guide_step;
            UIGuide.Instance.callbackObj_4 = gameObject;
            UIGuide.Instance.callbackFun_4 = Global.gs_callbackIncreaseGuideStep;
            IBaseUI<UIGuide>.simpleShow();
        }
        else if (curGuideStep == 1)
        {
            // Step 1 shows dialogue 1 in a Type3 guide and waits for its callback.
            player.m_cameraFollowBack = true;
            GameTime.m_fDefaultCameraFollowSmooth = 1.0f;
            UIGuide.Instance.reset();
            UIGuide.Instance.type = UIGuide.GuideType.Type3;
            UIGuide.Instance.dialogueID_3 = 1;
            UIGuide.Instance.callbackObj_3 = gameObject;
            UIGuide.Instance.callbackFun_3 = Global.gs_callbackIncreaseGuideStep;
            IBaseUI<UIGuide>.simpleShow();
        }
        else if (curGuideStep < 7)
        {
            // Steps 2 to 6 have no scene of their own and are raised straight to 7, sending one
            // message per step.
            endNpcFight(7);
        }
        else if (curGuideStep == 7)
        {
            // Step 7 walks the player to a fixed point and, once within 0.5 units, shows dialogue
            // 4 and stages three fighter models facing the player.
            player.m_cameraFollowBack = true;
            GameTime.m_fDefaultCameraFollowSmooth = 1.0f;

            // Slot 0 is released at the start of the step; the spawn loop below refills every
            // empty slot while the player stands at the point.
            if (m_curGuideFighters[0] != null)
            {
                Destroy(m_curGuideFighters[0].gameObject);
                m_curGuideFighters[0] = null;
            }

            var playerPos = player.m_cachedTransform.localPosition;
            var helperDestPos = new Vector3(37.1f, 3.2f, 7.9f);
            // Arrival test; until then the else branch keeps moving the player there each frame.
            if (GameTime.isPositionNear(playerPos, helperDestPos, 0.5f))
            {
                UIGuide.Instance.reset();
                UIGuide.Instance.type = UIGuide.GuideType.Type3;
                UIGuide.Instance.dialogueID_3 = 4;
                UIGuide.Instance.callbackObj_3 = gameObject;
                UIGuide.Instance.callbackFun_3 = Global.gs_callbackIncreaseGuideStep;
                IBaseUI<UIGuide>.simpleShow();

                player.setFaceAngle(91.6f);

                for (int i = 0; i < 3; i++)
                {
                    if (m_curGuideFighters[i] == null)
                    {
                        // Spawning is skipped if the prefab fails to load, leaving the slot null
                        // for a later frame to retry.
                        var fighter = Singleton<CompanionSpawner>.Instance.LoadModelPrefab(550);
                        if (fighter != null)
                        {
                            m_curGuideFighters[i] = fighter.AddComponent<Mover>();

                            m_curGuideFighters[i].m_cachedTransform.parent = MonoSingleton<SceneMng>.Instance.m_normalRoot;
                            // Slot index picks one of three fixed positions; all face the same
                            // angle and use the same scale and walk speed.
                            m_curGuideFighters[i].setPosition(i == 0 ? new Vector3(40f, 3f, 9f)
                                                            : i == 1 ? new Vector3(41.1f, 3.18f, 10.6f)
                                                            : new Vector3(41.5f, 3f, 7.5f));
                            m_curGuideFighters[i].setFaceAngle(250f);
                            m_curGuideFighters[i].m_cachedTransform.localScale = new Vector3(0.85f, 0.85f, 0.85f);
                            m_curGuideFighters[i].idle(-1f, false);
                            m_curGuideFighters[i].CurMoveSpeed = 3f;
                        }
                    }
                }
            }
            else
            {
                UIGuide.Instance.reset();
                // A Black guide with zero alpha keeps the guide UI shown without darkening the
                // scene while the player is moved.
                UIGuide.Instance.type = UIGuide.GuideType.Black;
                UIGuide.Instance.blackColor.a = 0.0f;
                IBaseUI<UIGuide>.simpleShow();

                player.moveTo(helperDestPos);
            }
        }
        else if (curGuideStep == 8)
        {
            // Step 8 spawns the helper once and advances straight to 9; if the prefab fails to
            // load the step stays at 8 and retries next frame.
            player.m_cameraFollowBack = true;
            GameTime.m_fDefaultCameraFollowSmooth = 1.0f;

            if (m_curGuideHelper == null)
            {
                var helper = Singleton<CompanionSpawner>.Instance.LoadModelPrefab(645);
                if (helper != null)
                {
                    m_curGuideHelper = helper.AddComponent<Mover>();

                    m_curGuideHelper.m_cachedTransform.parent = MonoSingleton<SceneMng>.Instance.m_normalRoot;
                    m_curGuideHelper.setPosition(new Vector3(40.1f, 3.18f, 14.9f));
                    m_curGuideHelper.setFaceAngle(204.1f);
                    m_curGuideHelper.m_cachedTransform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
                    m_curGuideHelper.idle(-1f, false);
                    m_curGuideHelper.CurMoveSpeed = 3f;

                    increaseAndRecordGuideStep();
                }
            }
        }
        else if (curGuideStep == 9)
        {
            // Step 9 shows dialogue 5 and sends the helper walking toward the spot near the
            // player; the walk is reissued every frame until the dialogue callback moves the step
            // on.
            player.m_cameraFollowBack = true;
            GameTime.m_fDefaultCameraFollowSmooth = 1.0f;

            player.setFaceAngle(30f);

            UIGuide.Instance.reset();
            UIGuide.Instance.type = UIGuide.GuideType.Type3;
            UIGuide.Instance.dialogueID_3 = 5;
            UIGuide.Instance.callbackObj_3 = gameObject;
            UIGuide.Instance.callbackFun_3 = Global.gs_callbackIncreaseGuideStep;
            IBaseUI<UIGuide>.simpleShow();

            if (m_curGuideHelper != null)
            {
                m_curGuideHelper.moveTo(new Vector3(37.8f, 3.18f, 9.67f));
            }
        }
        else if (curGuideStep < 13)
        {
            // Steps 10 to 12 run the scripted fight with NPC 10004 and coach the player through
            // it.
            player.m_cameraFollowBack = true;
            GameTime.m_fDefaultCameraFollowSmooth = 1.0f;

            // False means no fight has been seen yet: a request may have been sent, and the else
            // branch holds a transparent overlay and turns both characters to face the same way.
            if (beginNpcFight(10004))
            {
                // True with a fight in progress means coaching; true with no fight in progress
                // means the fight has ended.
                if (MonoSingleton<FightMng>.Instance.IsFighting)
                {
                    player.m_cameraFollowBack = true;
                    // The fight uses the saved smoothing rather than the scripted 1.0.
                    GameTime.m_fDefaultCameraFollowSmooth = m_saveCameraSmoothTime;
                    if (MonoSingleton<FightMng>.Instance.CurFightRounds == 1)
                    {
                        // In round 1 the tip points at the first skill shortcut only during the
                        // action stage and only once that icon's alpha is above 0.5; otherwise the
                        // tip is hidden.
                        if (MonoSingleton<FightMng>.Instance.CurFightStage == Block.Action
                         && MonoSingleton<UIFight>.Instance.m_listSkillShortcut.Count > 0
                         && MonoSingleton<UIFight>.Instance.m_listSkillShortcut[0].icon.alpha > 0.5f)
                        {
                            attachTip(MonoSingleton<UIFight>.Instance.m_listSkillShortcut[0].icon, Global.FightSkillShortcut1);
                        }
                        else
                        {
                            attachTip(null, string.Empty);
                        }
                    }
                    else
                    {
                        // From round 2 the tip points at the auto-fight checkbox until it is
                        // checked.
                        if (!MonoSingleton<UIFight>.Instance.m_checkAutoFight.isChecked)
                        {
                            attachTip(MonoSingleton<UIFight>.Instance.m_checkAutoFight.GetComponentInChildren<UISprite>(), Global.FightSkillShortcut2);
                        }
                        else
                        {
                            attachTip(null, string.Empty);
                        }
                    }
                }
                else
                {
                    UIGuide.Instance.reset();
                    UIGuide.Instance.type = UIGuide.GuideType.Black;
                    UIGuide.Instance.blackColor.a = 0.0f;
                    IBaseUI<UIGuide>.simpleShow();

                    // The fight is over, so the step jumps to 13, sending each step in between.
                    endNpcFight(13);
                }
            }
            else
            {
                UIGuide.Instance.reset();
                UIGuide.Instance.type = UIGuide.GuideType.Black;
                UIGuide.Instance.blackColor.a = 0.0f;
                IBaseUI<UIGuide>.simpleShow();

                player.setFaceAngle(91.6f);
                if (m_curGuideHelper != null)
                {
                    m_curGuideHelper.setFaceAngle(91.6f);
                }
            }
        }
        else if (curGuideStep == 13)
        {
            // Step 13 shows dialogue 6, sends the three fighters to a distant point and faces the
            // player and helper toward each other.
            player.m_cameraFollowBack = true;
            GameTime.m_fDefaultCameraFollowSmooth = 1.0f;

            UIGuide.Instance.reset();
            UIGuide.Instance.type = UIGuide.GuideType.Type3;
            UIGuide.Instance.dialogueID_3 = 6;
            UIGuide.Instance.callbackObj_3 = gameObject;
            UIGuide.Instance.callbackFun_3 = Global.gs_callbackIncreaseGuideStep;
            IBaseUI<UIGuide>.simpleShow();

            for (int i = 0; i < 3; i++)
            {
                if (m_curGuideFighters[i] != null)
                {
                    m_curGuideFighters[i].moveTo(new Vector3(50.3f, 3f, 32f));
                }
            }

            player.faceTo(new Vector3(37.8f, 3.18f, 9.67f));
            if (m_curGuideHelper != null)
            {
                m_curGuideHelper.faceTo(new Vector3(37.1f, 3.2f, 7.9f));
            }
        }
        else if (curGuideStep < 27)
        {
            // Steps 14 to 26 have no scene and are raised straight to 27.
            endNpcFight(27);
        }
        else if (curGuideStep == 27)
        {
            // Step 27 frees the fighters, shows dialogue 14 and respawns the helper at a new spot
            // with a looping effect if it is missing.
            player.m_cameraFollowBack = true;
            GameTime.m_fDefaultCameraFollowSmooth = 1.0f;

            //free guider
            for (int i = 0, max = m_curGuideFighters.Length; i < max; i++)
            {
                if (m_curGuideFighters[i] != null)
                {
                    Destroy(m_curGuideFighters[i].gameObject);
                    m_curGuideFighters[i] = null;
                }
            }

            UIGuide.Instance.reset();
            UIGuide.Instance.type = UIGuide.GuideType.Type3;
            UIGuide.Instance.dialogueID_3 = 14;
            UIGuide.Instance.callbackObj_3 = gameObject;
            UIGuide.Instance.callbackFun_3 = Global.gs_callbackIncreaseGuideStep;
            IBaseUI<UIGuide>.simpleShow();

            // The helper may still exist from step 8; it is only spawned when the slot is empty.
            if (m_curGuideHelper == null)
            {
                var helper = Singleton<CompanionSpawner>.Instance.LoadModelPrefab(645);
                if (helper != null)
                {
                    m_curGuideHelper = helper.AddComponent<Mover>();

                    m_curGuideHelper.m_cachedTransform.parent = MonoSingleton<SceneMng>.Instance.m_normalRoot;
                    m_curGuideHelper.setPosition(new Vector3(50.37f, 3.12f, 31.2f));
                    m_curGuideHelper.faceTo(new Vector3(49f, 3.19f, 29.4f));
                    m_curGuideHelper.m_cachedTransform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
                    m_curGuideHelper.idle(-1f, false);
                    m_curGuideHelper.CurMoveSpeed = 3f;
                    m_curGuideHelper.playEffect(Global.gs_mover_effect_12, -1f);
                }
            }

            player.faceTo(new Vector3(50.37f, 3.12f, 31.2f));
        }
        else if (curGuideStep == 28)
        {
            // Step 28 removes the helper, walks the player to the portal point and shows dialogue
            // 15 once within 0.5 units.
            player.m_cameraFollowBack = true;
            GameTime.m_fDefaultCameraFollowSmooth = 1.0f;

            if (m_curGuideHelper != null)
            {
                Destroy(m_curGuideHelper.gameObject);
                m_curGuideHelper = null;
            }

            var playerPos = player.m_cachedTransform.localPosition;
            var portalPos = new Vector3(67f, 3.54f, 34.37f);
            if (GameTime.isPositionNear(playerPos, portalPos, 0.5f))
            {
                UIGuide.Instance.reset();
                UIGuide.Instance.type = UIGuide.GuideType.Type3;
                UIGuide.Instance.dialogueID_3 = 15;
                UIGuide.Instance.callbackObj_3 = gameObject;
                UIGuide.Instance.callbackFun_3 = Global.gs_callbackIncreaseGuideStep;
                IBaseUI<UIGuide>.simpleShow();

                player.setFaceAngle(72.66f);
            }
            else
            {
                UIGuide.Instance.reset();
                UIGuide.Instance.type = UIGuide.GuideType.Black;
                UIGuide.Instance.blackColor.a = 0.0f;
                IBaseUI<UIGuide>.simpleShow();

                player.moveTo(portalPos);
            }
        }
        else if (curGuideStep == 29)
        {
            // Step 29 advances three times in one frame, landing on 32 and sending 30, 31 and 32
            // in turn.
            player.m_cameraFollowBack = true;
            GameTime.m_fDefaultCameraFollowSmooth = 1.0f;

            UIGuide.Instance.reset();
            UIGuide.Instance.type = UIGuide.GuideType.Black;
            UIGuide.Instance.blackColor.a = 0.0f;
            IBaseUI<UIGuide>.simpleShow();

            increaseAndRecordGuideStep();
            increaseAndRecordGuideStep();
            increaseAndRecordGuideStep();
        }
        else if (curGuideStep == 32)
        {
            // Step 32 points at the home button while in scene 100 with the scene UI shown; in any
            // other scene it advances to 33.
            player.m_cameraFollowBack = true;
            GameTime.m_fDefaultCameraFollowSmooth = 1.0f;

            if (MonoSingleton<SceneMng>.Instance.m_curSceneID == 100)
            {
                if (IBaseUI<UIScene>.isSimpleShow())
                {
                    attachTip(MonoSingleton<UIScene>.Instance.m_btnHome.GetComponentInChildren<UISprite>(), Global.HomeGuide_1);
                }
                else
                {
                    attachTip(null, string.Empty);
                }
            }
            else
            {
                increaseAndRecordGuideStep();
            }
        }
        else if (curGuideStep == 33)
        {
            // Step 33 shows dialogue 17 and waits for its callback to reach TraceStep.
            player.m_cameraFollowBack = true;
            GameTime.m_fDefaultCameraFollowSmooth = 1.0f;

            UIGuide.Instance.reset();
            UIGuide.Instance.type = UIGuide.GuideType.Type3;
            UIGuide.Instance.dialogueID_3 = 17;
            UIGuide.Instance.callbackObj_3 = gameObject;
            UIGuide.Instance.callbackFun_3 = Global.gs_callbackIncreaseGuideStep;
            IBaseUI<UIGuide>.simpleShow();
        }
        else if (curGuideStep == 34)
        {
            // Step 34 hands the camera back to the player and picks at most one check for the
            // active mission; the first matching branch wins, so a mission matched by type is
            // never tested by the ID branches below.
            player.m_cameraFollowBack = false;
            GameTime.m_fDefaultCameraFollowSmooth = m_saveCameraSmoothTime;

            // Re-arms the trace tip whenever the active mission is not running.
            if (missionState != Ring.running)
            {
                m_tempMissionTraceGuide = false;
            }

            // For mission types 0 and 20 the pickup tip comes first; the trace tip only shows once
            // the mission is held.
            if (missionInfo.m_type == 0 && missionState == Ring.running)
            {
                if (checkMissionGet(player))
                {
                    // While a check holds a tip, movement and current actions are cancelled so the
                    // player cannot walk away from the highlighted control.
                    player.stopMove();
                    player.clearCurAction(false, true, true, true);
                    return;
                }
                else if (checkMissionTrace(player))
                {
                    // The trace tip returns without stopping the player, since tracing starts
                    // movement.
                    return;
                }
            }
            else if (missionInfo.m_type == 0 && missionState == Ring.ready)
            {
                if (checkMissionSubmit(player))
                {
                    player.stopMove();
                    player.clearCurAction(false, true, true, true);
                    return;
                }
            }
            else if (missionInfo.m_type == 10 && missionState == Ring.running)
            {
                // Type 10 first guides use of item 62101, then equipping each of six cards in
                // order, then pickup and trace; each card check returns false once that card is
                // worn, passing to the next.
                if (checkBagItemUse(62101, Global.GearStrengthGuide_1, Global.GearStrengthGuide_2))
                {
                    player.stopMove();
                    player.clearCurAction(false, true, true, true);
                    return;
                }
                else if (checkEquipCard(player, 11301, Global.EquipCardGuide_1, Global.EquipCardGuide_2))
                {
                    player.stopMove();
                    player.clearCurAction(false, true, true, true);
                    return;
                }
                else if (checkEquipCard(player, 12301, Global.EquipCardGuide_1, Global.EquipCardGuide_2))
                {
                    player.stopMove();
                    player.clearCurAction(false, true, true, true);
                    return;
                }
                else if (checkEquipCard(player, 13301, Global.EquipCardGuide_1, Global.EquipCardGuide_2))
                {
                    player.stopMove();
                    player.clearCurAction(false, true, true, true);
                    return;
                }
                else if (checkEquipCard(player, 14301, Global.EquipCardGuide_1, Global.EquipCardGuide_2))
                {
                    player.stopMove();
                    player.clearCurAction(false, true, true, true);
                    return;
                }
                else if (checkEquipCard(player, 15301, Global.EquipCardGuide_1, Global.EquipCardGuide_2))
                {
                    player.stopMove();
                    player.clearCurAction(false, true, true, true);
                    return;
                }
                else if (checkEquipCard(player, 16301, Global.EquipCardGuide_1, Global.EquipCardGuide_2))
                {
                    player.stopMove();
                    player.clearCurAction(false, true, true, true);
                    return;
                }
                else if (checkMissionGet(player))
                {
                    player.stopMove();
                    player.clearCurAction(false, true, true, true);
                    return;
                }
                else if (checkMissionTrace(player))
                {
                    return;
                }
            }
            else if (missionInfo.m_type == 10 && missionState == Ring.ready)
            {
                if (checkMissionSubmit(player))
                {
                    player.stopMove();
                    player.clearCurAction(false, true, true, true);
                    return;
                }
            }
            else if (missionInfo.m_type == 20 && missionState == Ring.running)
            {
                if (checkMissionGet(player))
                {
                    player.stopMove();
                    player.clearCurAction(false, true, true, true);
                    return;
                }
                else if (checkMissionTrace(player))
                {
                    return;
                }
            }
            else if (missionInfo.m_type == 30 && missionState == Ring.running)
            {
            }
            else if (missionInfo.m_type == 40 && missionState == Ring.running)
            {
                if (checkTransCard(player))
                {
                    player.stopMove();
                    player.clearCurAction(false, true, true, true);
                    return;
                }
            }
            else if (missionID == 50 && missionState != Ring.running)
            {
            }
            else if (missionID == 60 && missionState != Ring.running)
            {
                // From here several branches test the mission ID rather than its type, and fire
                // while that mission is not running; IDs 50 and 140 match but deliberately leave
                // the tip hidden.
                if (checkSkillLearn(player))
                {
                    player.stopMove();
                    player.clearCurAction(false, true, true, true);
                    return;
                }
            }
            else if (missionID == 70 && missionState != Ring.running)
            {
                if (checkRecruit(player))
                {
                    player.stopMove();
                    player.clearCurAction(false, true, true, true);
                    return;
                }
            }
            else if (missionID == 80 && missionState != Ring.running)
            {
                if (checkStageScrollUse(player))
                {
                    player.stopMove();
                    player.clearCurAction(false, true, true, true);
                    return;
                }
            }
            else if (missionID == 90 && missionState != Ring.running)
            {
                if (checkStageUp(player))
                {
                    player.stopMove();
                    player.clearCurAction(false, true, true, true);
                    return;
                }
            }
            else if (missionID == 100 && missionState != Ring.running)
            {
                if (checkCardForge(player))
                {
                    player.stopMove();
                    player.clearCurAction(false, true, true, true);
                    return;
                }
            }
            else if (missionInfo.m_type == 110 && missionState == Ring.running)
            {
                if (checkSocial(player))
                {
                    player.stopMove();
                    player.clearCurAction(false, true, true, true);
                    return;
                }
            }
            else if (missionID == 120 && missionState != Ring.running)
            {
                if (checkAngel(player))
                {
                    player.stopMove();
                    player.clearCurAction(false, true, true, true);
                    return;
                }
            }
            else if (missionID == 140 && missionState != Ring.running)
            {
            }
            else if (missionInfo.m_type == 160 && missionState == Ring.running)
            {
                if (checkErnie(player))
                {
                    player.stopMove();
                    player.clearCurAction(false, true, true, true);
                    return;
                }
            }
            else if (missionInfo.m_type == 170 && missionState == Ring.running)
            {
                if (checkTop(player))
                {
                    player.stopMove();
                    player.clearCurAction(false, true, true, true);
                    return;
                }
            }
            else if (missionInfo.m_type == 180 && missionState == Ring.running)
            {
                if (checkNatural(player))
                {
                    player.stopMove();
                    player.clearCurAction(false, true, true, true);
                    return;
                }
            }
            else if (missionInfo.m_type > 220)
            {
                // Any mission type above 220 ends the tutorial: the step moves to CompleteStep and
                // the next frame disables the component.
                increaseAndRecordGuideStep();
            }

            // Reached when no check claimed the frame, so any stale tip and its click callback are
            // cleared.
            attachTip(null, string.Empty);
        }
    }

    /// <summary>
    /// Sets HUD visibility from the guide step and the active mission. Up to step 32 most of the
    /// HUD is hidden and revealed piece by piece; after that each feature button appears once its
    /// unlocking mission is reached. The rules are reapplied every frame, so a panel opened later
    /// is fixed on its next frame.
    /// </summary>
    void updateUIActives(byte _guideStep, ushort _curMissionID, Ring _curMissionState, MissionConfig _curMissionInfo)
    {
        if (_guideStep <= 32)
        {
            if (IBaseUI<UIShare>.isSimpleShow())
            {
                MonoSingleton<UIShare>.Instance.m_vipBtn.gameObject.SetActive(false);
                MonoSingleton<UIShare>.Instance.m_teamBtn.gameObject.SetActive(false);
                MonoSingleton<UIShare>.Instance.m_checkGuaiJi.gameObject.SetActive(false);
                MonoSingleton<UIShare>.Instance.m_checkAvoidEnemy.gameObject.SetActive(false);
                MonoSingleton<UIShare>.Instance.m_groupSimpleChat.gameObject.SetActive(false);
            }
            if (IBaseUI<UIScene>.isSimpleShow())
            {
                MonoSingleton<UIScene>.Instance.m_firstReplenishBtn.gameObject.SetActive(false);
                MonoSingleton<UIScene>.Instance.m_mainMissionGroup.SetActive(false);
                MonoSingleton<UIScene>.Instance.m_sceneMenuSwitch.gameObject.SetActive(false);
                MonoSingleton<UIScene>.Instance.m_groupChainUp.gameObject.SetActive(false);
                MonoSingleton<UIScene>.Instance.m_groupChainRight.gameObject.SetActive(false);
                // The bottom menu row stays hidden before step 21; from 21 it shows with only its
                // first child visible.
                if (_guideStep < 21)
                {
                    MonoSingleton<UIScene>.Instance.m_groupChainBottom.gameObject.SetActive(false);
                }
                else
                {
                    MonoSingleton<UIScene>.Instance.m_groupChainBottom.gameObject.SetActive(true);
                    MonoSingleton<UIScene>.Instance.m_groupChainBottom.setChildVisble(0, true);
                    MonoSingleton<UIScene>.Instance.m_groupChainBottom.setChildVisble(1, false);
                    MonoSingleton<UIScene>.Instance.m_groupChainBottom.setChildVisble(2, false);
                    MonoSingleton<UIScene>.Instance.m_groupChainBottom.setChildVisble(3, false);
                    MonoSingleton<UIScene>.Instance.m_groupChainBottom.setChildVisble(4, false);
                    MonoSingleton<UIScene>.Instance.m_groupChainBottom.setChildVisble(5, false);
                    MonoSingleton<UIScene>.Instance.m_groupChainBottom.setChildVisble(6, false);
                }
                if (_guideStep < 32)
                {
                    MonoSingleton<UIScene>.Instance.m_btnHome.gameObject.SetActive(false);
                }
                else
                {
                    MonoSingleton<UIScene>.Instance.m_btnHome.gameObject.SetActive(true);
                }
            }
            if (IBaseUI<UIJoystick>.isSimpleShow())
            {
                // Before step 29 the joystick is always hidden; from 29 it is hidden only while a
                // guide UI is shown.
                if (_guideStep < 29)
                {
                    MonoSingleton<UIJoystick>.Instance.m_groupJoystickRoot.gameObject.SetActive(false);
                }
                else
                {
                    MonoSingleton<UIJoystick>.Instance.m_groupJoystickRoot.gameObject.SetActive(false == IBaseUI<UIGuide>.isSimpleShow());
                }
            }
            if (IBaseUI<UIFight>.isSimpleShow())
            {
                MonoSingleton<UIFight>.Instance.m_leftBottomShortcuts.gameObject.SetActive(false);
                MonoSingleton<UIFight>.Instance.m_escapeShortcuts.gameObject.SetActive(false);
            }
            // While a full-screen guide (any type but Type2) is shown, the press-release message
            // is sent to the cached UI objects, skipping any that are absent or destroyed, so
            // controls held under the overlay are released.
            if (IBaseUI<UIGuide>.isSimpleShow() && UIGuide.Instance.type != UIGuide.GuideType.Type2)
            {
                if (UIManager.CachedUIPanel != null && !UIManager.CachedUIPanel.Equals(null))
                {
                    UIManager.CachedUIPanel.SendMessage(Global.gs_UIComponentOnPressFalse, new object[0], SendMessageOptions.DontRequireReceiver);
                }
                if (UIManager.CachedUIRoot != null && !UIManager.CachedUIRoot.Equals(null))
                {
                    UIManager.CachedUIRoot.SendMessage(Global.gs_UIComponentOnPressFalse, new object[0], SendMessageOptions.DontRequireReceiver);
                }
                if (UIManager.CachedUIObject != null && !UIManager.CachedUIObject.Equals(null))
                {
                    UIManager.CachedUIObject.SendMessage(Global.gs_UIComponentOnPressFalse, new object[0], SendMessageOptions.DontRequireReceiver);
                }
            }
        }
        else
        {
            if (IBaseUI<UIShare>.isSimpleShow())
            {
                // Comparisons of the form "mission N in a state after ready, or any ID above N"
                // unlock a feature once its mission is accepted or passed. Example: mission 60 at
                // ready leaves the skill button hidden; mission 60 after ready, or mission 61,
                // shows it.
                MonoSingleton<UIShare>.Instance.m_skillPanelBtn.gameObject.SetActive((_curMissionID == 60 && _curMissionState > Ring.ready) || _curMissionID > 60);
                MonoSingleton<UIShare>.Instance.m_upgradeFlag.gameObject.SetActive((_curMissionID == 60 && _curMissionState > Ring.ready) || _curMissionID > 60);
            }
            if (IBaseUI<UIScene>.isSimpleShow())
            {
                // Type-based rules use "at or after ready", so these features appear as soon as
                // their mission type reaches ready, one state earlier than the ID-based rules.
                MonoSingleton<UIScene>.Instance.m_groupChainUp.setChildVisble(2, (_curMissionInfo.m_type == 160 && _curMissionState >= Ring.ready) || _curMissionInfo.m_type > 160);
                MonoSingleton<UIScene>.Instance.m_groupChainRight.setChildVisble(0, (_curMissionInfo.m_type == 170 && _curMissionState >= Ring.ready) || _curMissionInfo.m_type > 170);
                MonoSingleton<UIScene>.Instance.m_groupChainRight.setChildVisble(3, (_curMissionInfo.m_type == 110 && _curMissionState >= Ring.ready) || _curMissionInfo.m_type > 110);
                MonoSingleton<UIScene>.Instance.m_groupChainBottom.setChildVisble(1, (_curMissionID == 60 && _curMissionState > Ring.ready) || _curMissionID > 60);
                MonoSingleton<UIScene>.Instance.m_groupChainBottom.setChildVisble(2, (_curMissionInfo.m_type == 180 && _curMissionState >= Ring.ready) || _curMissionInfo.m_type > 180);
                MonoSingleton<UIScene>.Instance.m_groupChainBottom.setChildVisble(4, (_curMissionID == 70 && _curMissionState > Ring.ready) || _curMissionID > 70);
                MonoSingleton<UIScene>.Instance.m_groupChainBottom.setChildVisble(6, (_curMissionID == 100 && _curMissionState > Ring.ready) || _curMissionID > 100);
            }
            if (IBaseUI<UICardForge>.isSimpleShow())
            {
                // The first tab of every card panel shares one rule keyed on mission 140.
                MonoSingleton<UICardForge>.Instance.m_groupTabs.m_listItem[0].gameObject.SetActive((_curMissionID == 140 && _curMissionState > Ring.ready) || _curMissionID > 140);
            }
            if (IBaseUI<UICardUpgrade>.isSimpleShow())
            {
                MonoSingleton<UICardUpgrade>.Instance.m_groupTabs.m_listItem[0].gameObject.SetActive((_curMissionID == 140 && _curMissionState > Ring.ready) || _curMissionID > 140);
            }
            if (IBaseUI<UICardSynthesis>.isSimpleShow())
            {
                MonoSingleton<UICardSynthesis>.Instance.m_groupTabs.m_listItem[0].gameObject.SetActive((_curMissionID == 140 && _curMissionState > Ring.ready) || _curMissionID > 140);
            }
            if (IBaseUI<UICardInlay>.isSimpleShow())
            {
                MonoSingleton<UICardInlay>.Instance.m_groupTabs.m_listItem[0].gameObject.SetActive((_curMissionID == 140 && _curMissionState > Ring.ready) || _curMissionID > 140);
            }
            if (IBaseUI<UIModifyPrefix>.isSimpleShow())
            {
                MonoSingleton<UIModifyPrefix>.Instance.m_groupTabs.m_listItem[0].gameObject.SetActive((_curMissionID == 140 && _curMissionState > Ring.ready) || _curMissionID > 140);
            }
            if (IBaseUI<UIFight>.isSimpleShow())
            {
                MonoSingleton<UIFight>.Instance.m_socialBtn.gameObject.SetActive((_curMissionInfo.m_type == 110 && _curMissionState >= Ring.ready) || _curMissionInfo.m_type > 110);
            }
        }

        // These panel rules run at every step, including during the early tutorial.
        if (IBaseUI<UIRoleInfo>.isSimpleShow())
        {
            MonoSingleton<UIRoleInfo>.Instance.m_groupTab.m_listItem[2].gameObject.SetActive((_curMissionID == 120 && _curMissionState > Ring.ready) || _curMissionID > 120);
            MonoSingleton<UIRoleInfo>.Instance.m_petTransBtn.gameObject.SetActive((_curMissionInfo.m_type == 40 && _curMissionState >= Ring.ready) || _curMissionInfo.m_type > 40);
            MonoSingleton<UIRoleInfo>.Instance.m_petAttrBtn.gameObject.SetActive((_curMissionInfo.m_type == 40 && _curMissionState >= Ring.ready) || _curMissionInfo.m_type > 40);
        }
        if (IBaseUI<UIAttribute>.isSimpleShow())
        {
            MonoSingleton<UIAttribute>.Instance.m_groupTab.m_listItem[2].gameObject.SetActive((_curMissionID == 60 && _curMissionState > Ring.ready) || _curMissionID > 60);
            MonoSingleton<UIAttribute>.Instance.m_groupTab.m_listItem[3].gameObject.SetActive((_curMissionInfo.m_type == 180 && _curMissionState >= Ring.ready) || _curMissionInfo.m_type > 180);
        }
        if (IBaseUI<UIBag>.isSimpleShow())
        {
            MonoSingleton<UIBag>.Instance.m_cardUpgradeBtn.gameObject.SetActive((_curMissionID == 100 && _curMissionState > Ring.ready) || _curMissionID > 100);
        }
    }

    #endregion

    #region Check

    /// <summary>
    /// Returns true when a window is in the way and the tip now points at how to close it, or the
    /// window is mid-animation; false when nothing blocks or the top window's name is in the given
    /// list. Each entry must be a string, or the cast below throws.
    /// </summary>
    bool checkCloseUI(params object[] _noCheckGomeObjNames)
    {
        // A message box always blocks: OK-style boxes point at OK, cancel-only boxes at Cancel,
        // and any other style hides the tip but still blocks.
        if (IBaseUI<UIMsgbox>.isSimpleShow())
        {
            if (UIMsgbox.Instance.style == UIMsgbox.MsgboxStyle.ONE_OK_BTN
             || UIMsgbox.Instance.style == UIMsgbox.MsgboxStyle.OK_CANCEL_BTN
             || UIMsgbox.Instance.style == UIMsgbox.MsgboxStyle.CANCEL_OK_BTN)
            {
                attachTip(MonoSingleton<UIMsgbox>.Instance.m_btnOK.GetComponentInChildren<UISprite>(), Global.CLOSE_UI_GUIDE_1, null);
                return true;
            }
            else if (UIMsgbox.Instance.style == UIMsgbox.MsgboxStyle.ONE_CANCEL_BTN)
            {
                attachTip(MonoSingleton<UIMsgbox>.Instance.m_btnCancel.GetComponentInChildren<UISprite>(), Global.CLOSE_UI_GUIDE_2, null);
                return true;
            }
            attachTip(null, string.Empty);
            return true;
        }
        else  if (IBaseUI<UIInputNum>.isSimpleShow())
        {
            // The number input highlights its background while the click area is its OK button.
            attachTip(MonoSingleton<UIInputNum>.Instance.m_btnOK.GetComponentInChildren<UISprite>(), Global.CLOSE_UI_GUIDE_1, null, MonoSingleton<UIInputNum>.Instance.m_back);
            return true;
        }

        // The exemption test looks at all three cached UI objects, not only the top one, so any
        // match lets the caller continue.
        for (int i = 0, max = _noCheckGomeObjNames.Length; i < max; i++)
        {
            string objName = (string)_noCheckGomeObjNames[i];
            if (UIManager.CachedUIPanel != null && !UIManager.CachedUIPanel.Equals(null) && UIManager.CachedUIPanel.name.Equals(objName))
            {
                return false;
            }
            if (UIManager.CachedUIRoot != null && !UIManager.CachedUIRoot.Equals(null) && UIManager.CachedUIRoot.name.Equals(objName))
            {
                return false;
            }
            if (UIManager.CachedUIObject != null && !UIManager.CachedUIObject.Equals(null) && UIManager.CachedUIObject.name.Equals(objName))
            {
                return false;
            }
        }

        // The top window is taken in the order panel, root, object; the first present one is
        // examined.
        GameObject curUIGo = null;
        if (UIManager.CachedUIPanel != null && !UIManager.CachedUIPanel.Equals(null))
        {
            curUIGo = UIManager.CachedUIPanel;
        }
        else if (UIManager.CachedUIRoot != null && !UIManager.CachedUIRoot.Equals(null))
        {
            curUIGo = UIManager.CachedUIRoot;
        }
        else if (UIManager.CachedUIObject != null && !UIManager.CachedUIObject.Equals(null))
        {
            curUIGo = UIManager.CachedUIObject;
        }

        if (curUIGo != null)
        {
            // A window that is animating blocks without changing the tip, so the tip settles once
            // the animation ends.
            if (UIManager.GetTempUIAnimation(curUIGo))
            {
                return true;
            }
            else
            {
                // A window with no close button found does not block.
                var closeBtnTrans = UIManager.GetTempCloseBtnStatic(curUIGo);
                if (closeBtnTrans != null)
                {
                    attachTip(closeBtnTrans.GetComponentInChildren<UISprite>(), Global.CLOSE_UI_GUIDE_3, null);
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Returns false when the item is not in the bag or the scene UI is hidden; otherwise guides
    /// opening the bag, then the right tab or page, then the slot or its use menu, and returns
    /// true.
    /// </summary>
    bool checkBagItemUse(ushort _itemType, string _guide1, string _guide2)
    {
        if (Singleton<BagManager>.Instance.GetItemCount(_itemType) == 0)
        {
            return false;
        }

        if (!IBaseUI<UIScene>.isSimpleShow())
        {
            return false;
        }
        if (checkCloseUI(Global.Achievemend_Show))
        {
            return true;
        }

        if (!IBaseUI<UIBag>.isSimpleShow())
        {
            // Child 0 of the bottom menu row is the bag button pointed at here.
            attachTip(MonoSingleton<UIScene>.Instance.m_groupChainBottom.getChild(0).GetComponentInChildren<UISprite>(), Global.OpenBagGuide, null);
            return true;
        }

        int localIndex;
        Route localBagType;
        Scope localBagPage;
        // False if the bag reports no slot holding this item type.
        if (!Singleton<BagManager>.Instance.TryFindSlot(_itemType, out localIndex, out localBagType, out localBagPage))
        {
            return false;
        }

        return checkBagItemUseByLocalIndex(localIndex, localBagType, localBagPage, _guide1, _guide2);
    }

    /// <summary>
    /// Same as the local-index variant but starts from a bag-wide slot index, failing with false if
    /// it cannot be resolved.
    /// </summary>
    bool checkBagItemUseByGlobalIndex(int globalIndex, string _guide1, string _guide2)
    {
        int localIndex;
        Route localBagType;
        Scope localBagPage;
        if (!Singleton<BagManager>.Instance.TryResolveIndex(globalIndex, out localIndex, out localBagType, out localBagPage))
        {
            return false;
        }

        return checkBagItemUseByLocalIndex(localIndex, localBagType, localBagPage, _guide1, _guide2);
    }

    /// <summary>
    /// Always returns true once reached. It points at the slot when the bag already shows its type
    /// and page, else at the page tab, else at the first tab for equipment or the second tab for
    /// other types.
    /// </summary>
    bool checkBagItemUseByLocalIndex(int localIndex, Route localBagType, Scope localBagPage, string _guide1, string _guide2)
    {
        if (localBagType == MonoSingleton<UIBag>.Instance.m_curBagType)
        {
            if (localBagPage == MonoSingleton<UIBag>.Instance.m_curBagPage)
            {
                var localSlot = MonoSingleton<UIBag>.Instance.m_listItemSlot[localIndex];
                // If the item's popup menu is open for this very slot, the first menu entry is
                // pointed at with the first guide text. The slot check reads the popup's first
                // callback parameter only after confirming it is a boxed byte, since unboxing
                // another type would throw.
                if (IBaseUI<UIShow>.isSimpleShow() && UIShow.Options.listCallbackParam.Count > 0 && UIShow.Options.listCallbackParam[0].GetType() == typeof(byte) && (byte)UIShow.Options.listCallbackParam[0] == localSlot.item.bagSlot)
                {
                    attachTip(MonoSingleton<UIShow>.Instance.m_listMenu[0].iconSprite, _guide1, null);
                }
                else
                {
                    attachTip(localSlot.icon, _guide2, null);
                }
            }
            else
            {
                // The page enum value indexes the bag's page tabs directly.
                attachTip(MonoSingleton<UIBag>.Instance.m_bagPage.m_listItem[(byte)localBagPage].m_background, Global.BagItemUseGuide_4, null);
            }
        }
        else if (localBagType == Route.equip)
        {
            attachTip(MonoSingleton<UIBag>.Instance.m_bagTab.m_listItem[0].m_background, Global.BagItemUseGuide_1, null);
        }
        else
        {
            attachTip(MonoSingleton<UIBag>.Instance.m_bagTab.m_listItem[1].m_background, Global.BagItemUseGuide_3, null);
        }

        return true;
    }

    /// <summary>
    /// Guides equipping a card: false when the card is already worn in the slot for its degree or
    /// the scene UI is hidden. It prefers the quick-equip popup if it offers this card, then falls
    /// back to the bag.
    /// </summary>
    bool checkEquipCard(Player _player, ushort _type, string _guide1, string _guide2)
    {
        ItemTemplate cardInfo = Singleton<TableLoader>.Instance.GetRow<ItemTemplate>(_type);
        if (_player.m_roleInfo.roleData.wearCards[(byte)cardInfo.degree].type == _type)
        {
            return false;
        }

        if (!IBaseUI<UIScene>.isSimpleShow())
        {
            return false;
        }

        if (MonoSingleton<UIShare>.Instance.m_quickEquipRoot.activeSelf
         && MonoSingleton<UIShare>.Instance.m_quickEquipItemSlot.item.type == _type)
        {
            attachTip(MonoSingleton<UIShare>.Instance.m_quickEquipBtn.GetComponentInChildren<UISprite>(), Global.EquipCardGuide_1, null);
            return true;
        }

        // With the bag open and a bag locker present, the only guidance is to close the window; if
        // nothing blocks, it returns false.
        if (IBaseUI<UIBag>.isSimpleShow() && MonoSingleton<UIBag>.Instance.m_bagLocker != null)
        {
            if (checkCloseUI())
            {
                return true;
            }
            return false;
        }

        return checkBagItemUse(_type, Global.EquipCardGuide_1, Global.EquipCardGuide_2);
    }

    /// <summary>
    /// Same flow as checkEquipCard for fashion items, indexed by the item's degree in the worn
    /// fashion slots and without the quick-equip shortcut.
    /// </summary>
    bool checkEquipFashion(Player _player, ushort _type, string _guide1, string _guide2)
    {
        ItemTemplate fashionInfo = Singleton<TableLoader>.Instance.GetRow<ItemTemplate>(_type);
        if (_player.m_roleInfo.wearFashions[(byte)fashionInfo.degree].type == _type)
        {
            return false;
        }

        if (!IBaseUI<UIScene>.isSimpleShow())
        {
            return false;
        }

        if (IBaseUI<UIBag>.isSimpleShow() && MonoSingleton<UIBag>.Instance.m_bagLocker != null)
        {
            if (checkCloseUI())
            {
                return true;
            }
            return false;
        }

        return checkBagItemUse(_type, Global.FashionEquipGuide_1, Global.FashionEquipGuide_2);
    }

    /// <summary>
    /// Always returns true: either a close tip or a tip on the joystick compass.
    /// </summary>
    bool checkJoystickMoving(Player _player)
    {
        if (checkCloseUI())
        {
            return true;
        }
        attachTip(MonoSingleton<UIJoystick>.Instance.m_compass, Global.JoystickMoving_1, Global.JoystickMoving_2);
        return true;
    }

    /// <summary>
    /// Once its flag is set the trace tip never shows again until the mission stops running, which
    /// resets it in Update.
    /// </summary>
    bool checkMissionTrace(Player _player)
    {
        if (m_tempMissionTraceGuide)
        {
            return false;
        }

        if (IBaseUI<UIScene>.isSimpleShow())
        {
            if (checkCloseUI())
            {
                return true;
            }
            // The third argument becomes the click callback, so tapping the trace button calls
            // that method on this object.
            attachTip(MonoSingleton<UIScene>.Instance.m_mainMissionTraceBtn.target, Global.MissionTraceGuide_1, Global.MissionTraceGuide_2);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Guides accepting a mission: false while any mission counts as ready. Inside an NPC talk it
    /// points at the process button when that button shows the get label, or at the menu entry
    /// whose callback is the get function.
    /// </summary>
    bool checkMissionGet(Player _player)
    {
        if (Singleton<MissionManager>.Instance.CountMissionsByKind(Bit.ready) > 0)
        {
            return false;
        }

        if (IBaseUI<UINpcTalk>.isSimpleShow())
        {
            // A nonzero session mission means the talk already concerns a specific mission, so its
            // process button is used instead of the menu.
            if (UINpcTalk.Instance.m_sessionMissionID != 0)
            {
                if (MonoSingleton<UINpcTalk>.Instance.m_missionProcessBtnTrans.gameObject.activeSelf && MonoSingleton<UINpcTalk>.Instance.m_missionProcessBtnLabel.text.Equals(Global.MISSION_GET_NAME))
                {
                    attachTip(MonoSingleton<UINpcTalk>.Instance.m_missionProcessBtnTrans.GetComponentInChildren<UISprite>(), Global.MissionGetGuide_1, null);
                    return true;
                }
            }
            else
            {
                foreach (var kvp in UINpcTalk.Instance.m_listMenu)
                {
                    // The scan stops at the first inactive entry, so only the leading run of
                    // active entries is searched.
                    if (!kvp.gameObject.activeSelf)
                    {
                        break;
                    }
                    if (kvp.callBackFun.Equals(Global.pMISSION_GET_FUN))
                    {
                        attachTip(kvp.back, Global.MissionGetGuide_2, null);
                        return true;
                    }
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Guides handing in a mission: needs at least one ready mission and an open NPC talk on a
    /// mission whose process button shows the submit label.
    /// </summary>
    bool checkMissionSubmit(Player _player)
    {
        if (Singleton<MissionManager>.Instance.CountMissionsByKind(Bit.ready) == 0)
        {
            return false;
        }

        if (IBaseUI<UINpcTalk>.isSimpleShow()
         && UINpcTalk.Instance.m_sessionMissionID != 0
         && MonoSingleton<UINpcTalk>.Instance.m_missionProcessBtnTrans.gameObject.activeSelf
         && MonoSingleton<UINpcTalk>.Instance.m_missionProcessBtnLabel.text.Equals(Global.MISSION_SUBMIT_NAME))
        {
            attachTip(MonoSingleton<UINpcTalk>.Instance.m_missionProcessBtnTrans.GetComponentInChildren<UISprite>(), Global.MissionSubmitGuide_1, null);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Points at a skill-exchange menu entry whose exchange target is a skill item for the player's
    /// current vocation; the entry's parameter must be a ConditionFactory or the cast throws.
    /// </summary>
    bool checkNpcSkillExchange(Player _player)
    {
        if (m_tempSkillExchangeGuide)
        {
            return false;
        }

        if (IBaseUI<UINpcTalk>.isSimpleShow()
         && UINpcTalk.Instance.m_sessionMissionID == 0)
        {
            foreach (var kvp in UINpcTalk.Instance.m_listMenu)
            {
                if (!kvp.gameObject.activeSelf)
                {
                    break;
                }
                if (kvp.callBackFun.Equals(Global.pSKILL_EXCHANGE_FUN))
                {
                    ConditionFactory info = (ConditionFactory)kvp.callBackParam;
                    if (info.icon.Equals(StringTable.GetString87()))
                    {
                        // The first option parameter is converted to a number and used as the
                        // exchange row ID, whose first target parameter gives the item row to
                        // test.
                        var targetID = (ushort)GameTime.CharArrayToNumber(info.optionParam[0]);
                        var targetAttrInfo = Singleton<TableLoader>.Instance.GetRow<ExchangeConfig>(targetID);
                        var skillInfo = Singleton<TableLoader>.Instance.GetRow<ItemTemplate>(targetAttrInfo.targetParam1);
                        if (skillInfo.category == Stage.Skill && skillInfo.vocation == _player.m_roleInfo.roleData.usingCarrer)
                        {
                            attachTip(kvp.back, Global.InsureSkillAvailableGuide, Global.SkillExchangeGuide, null);
                            return true;
                        }
                    }
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Guides learning the vocation skill at index 1: false if that skill is unlocked or its
    /// required item is missing. Otherwise it walks scene menu, attribute panel, skill tab, skill
    /// selection and upgrade button, returning true at each stage.
    /// </summary>
    bool checkSkillLearn(Player _player)
    {
        if (!IBaseUI<UIScene>.isSimpleShow())
        {
            return false;
        }

        FightSkillEntry skillSlot = Singleton<PlayerSkills>.Instance.GetVocationSkillAt(_player.m_roleInfo.roleData.usingCarrer, 1);
        if (skillSlot != null)
        {
            if (Singleton<PlayerSkills>.Instance.IsSkillUnlocked(skillSlot.type))
            {
                return false;
            }
            SkillConfig skillInfo = Singleton<TableLoader>.Instance.GetRow<SkillConfig>(skillSlot.type);
            // A required item type of 0 means no item is needed.
            if (skillInfo.requireItemType != 0)
            {
                if (Singleton<BagManager>.Instance.GetItemCount(skillInfo.requireItemType) == 0)
                {
                    return false;
                }
            }
            if (checkCloseUI(Global.SkillLearnGuide_3))
            {
                return true;
            }

            if (IBaseUI<UIAttribute>.isSimpleShow())
            {
                if (MonoSingleton<UIAttribute>.Instance.isLocalPlayer())
                {
                    // Inside the skill tab the first tap selects skill 1 and the next points at
                    // the upgrade button.
                    if (MonoSingleton<UIAttribute>.Instance.m_curTab == UIAttribute.AttributeTab.eSkill)
                    {
                        if (MonoSingleton<UIAttribute>.Instance.m_curSelectSkillIndex != 1)
                        {
                            attachTip(MonoSingleton<UIAttribute>.Instance.m_skillItems[1].back, Global.SkillLearnGuide_1, null);
                        }
                        else
                        {
                            attachTip(MonoSingleton<UIAttribute>.Instance.m_skillUpgrade.GetComponentInChildren<UISprite>(), Global.SkillLearnGuide_2, null);
                        }
                    }
                    else
                    {
                        attachTip(MonoSingleton<UIAttribute>.Instance.m_groupTab.m_listItem[2].m_background, Global.SkillLearnGuide_4, null);
                    }
                }
                else if (!checkCloseUI())
                {
                    // The attribute panel belongs to another player: the earlier checkCloseUI
                    // exempted the listed name, while this one exempts nothing, so the open panel
                    // itself is pointed at for closing; false if it cannot be.
                    return false;
                }
            }
            else
            {
                // With the scene buttons expanded, the skill entry in the bottom row is pointed
                // at; otherwise the menu switch that expands them.
                if (MonoSingleton<UIManager>.Instance.m_sceneBtnsStretch)
                {
                    attachTip(MonoSingleton<UIScene>.Instance.m_groupChainBottom.getChild(1).GetComponentInChildren<UISprite>(), Global.SkillLearnGuide_5, null);
                }
                else
                {
                    attachTip(MonoSingleton<UIScene>.Instance.m_sceneMenuSwitch.GetComponentInChildren<UISprite>(), Global.SkillLearnGuide_6, null);
                }
            }

            return true;
        }

        return false;
    }

    /// <summary>
    /// Guides upgrading the vocation skill at index 0. Example: if the skill is locked it guides
    /// learning that skill; if it is unlocked it guides its enhancement target. It stops when the
    /// enhancement slot is at least 2, the target is 0, or the target's required item is absent.
    /// </summary>
    bool checkSkillUp(Player _player)
    {
        if (!IBaseUI<UIScene>.isSimpleShow())
        {
            return false;
        }

        FightSkillEntry skillSlot = Singleton<PlayerSkills>.Instance.GetVocationSkillAt(_player.m_roleInfo.roleData.usingCarrer, 0);
        if (skillSlot != null)
        {
            SkillConfig skillInfo = Singleton<TableLoader>.Instance.GetRow<SkillConfig>(skillSlot.type);
            if (skillInfo.enchanceSlot >= 2)
            {
                return false;
            }
            ushort nextType = skillSlot.type;
            if (Singleton<PlayerSkills>.Instance.IsSkillUnlocked(nextType))
            {
                nextType = skillInfo.enchanceTargetType;
            }
            if (nextType == 0)
            {
                return false;
            }
            SkillConfig nextSkillInfo = Singleton<TableLoader>.Instance.GetRow<SkillConfig>(nextType);

            if (Singleton<BagManager>.Instance.GetItemCount(nextSkillInfo.requireItemType) == 0)
            {
                return false;
            }
            if (checkCloseUI(Global.SkillLearnGuide_3))
            {
                return true;
            }

            if (IBaseUI<UIAttribute>.isSimpleShow())
            {
                if (MonoSingleton<UIAttribute>.Instance.isLocalPlayer())
                {
                    if (MonoSingleton<UIAttribute>.Instance.m_curTab == UIAttribute.AttributeTab.eSkill)
                    {
                        if (MonoSingleton<UIAttribute>.Instance.m_curSelectSkillIndex != 0)
                        {
                            // Unlike checkSkillLearn, skill 0 is selected directly so the tip can
                            // go straight to the upgrade button.
                            MonoSingleton<UIAttribute>.Instance.selectSkill(0);
                        }
                        attachTip(MonoSingleton<UIAttribute>.Instance.m_skillUpgrade.GetComponentInChildren<UISprite>(), Global.SkillUpGuide_1, null);
                    }
                    else
                    {
                        attachTip(MonoSingleton<UIAttribute>.Instance.m_groupTab.m_listItem[2].m_background, Global.SkillLearnGuide_4, null);
                    }
                }
                else if (!checkCloseUI())
                {
                    return false;
                }
            }
            else
            {
                if (MonoSingleton<UIManager>.Instance.m_sceneBtnsStretch)
                {
                    attachTip(MonoSingleton<UIScene>.Instance.m_groupChainBottom.getChild(1).GetComponentInChildren<UISprite>(), Global.SkillLearnGuide_5, null);
                }
                else
                {
                    attachTip(MonoSingleton<UIScene>.Instance.m_sceneMenuSwitch.GetComponentInChildren<UISprite>(), Global.SkillLearnGuide_6, null);
                }
            }

            return true;
        }

        return false;
    }

    /// <summary>
    /// Guides the pet transform button: only with a pet card and the seal at its minimum. The share
    /// panel photo opens the role info, whose pet tab then holds the button.
    /// </summary>
    bool checkTransCard(Player _player)
    {
        if (!_player.m_roleInfo.roleData.hasPetCard())
        {
            return false;
        }
        if (_player.m_roleInfo.roleData.curPetSeal != Group.MIN)
        {
            return false;
        }
        if (!IBaseUI<UIScene>.isSimpleShow())
        {
            return false;
        }
        if (checkCloseUI(Global.TransPointGuide_3))
        {
            return true;
        }

        if (IBaseUI<UIRoleInfo>.isSimpleShow())
        {
            if (MonoSingleton<UIRoleInfo>.Instance.isLocalPlayer())
            {
                if (MonoSingleton<UIRoleInfo>.Instance.m_curTab == UIRoleInfo.TabKind.PetView)
                {
                    attachTip(MonoSingleton<UIRoleInfo>.Instance.m_petTransBtn.GetComponentInChildren<UISprite>(), Global.TransPointGuide_1, null);
                }
                else
                {
                    attachTip(MonoSingleton<UIRoleInfo>.Instance.m_groupTab.m_listItem[1].m_background, Global.TransPointGuide_4, null);
                }
            }
            else if (!checkCloseUI())
            {
                return false;
            }
        }
        else
        {
            // The role panel is closed, so the tip points at the player photo that opens it.
            attachTip(MonoSingleton<UIShare>.Instance.m_photo, Global.ShareUIItemGuide, null);
        }

        return true;
    }

    /// <summary>
    /// Guides recruiting the first member: false once the player has any members. In the recruit
    /// panel it points at the second mercenary menu unless a message box is shown; otherwise it
    /// points at the recruit entry or the menu switch.
    /// </summary>
    bool checkRecruit(Player _player)
    {
        if (_player.m_roleInfo.membersCount() > 0)
        {
            return false;
        }
        if (!IBaseUI<UIScene>.isSimpleShow())
        {
            return false;
        }
        if (checkCloseUI(Global.RecruitGuide_3))
        {
            return true;
        }

        if (IBaseUI<UIRecruit>.isSimpleShow())
        {
            if (!IBaseUI<UIMsgbox>.isSimpleShow())
            {
                attachTip(MonoSingleton<UIRecruit>.Instance.m_mercenaryMenu2.GetComponentInChildren<UISprite>(), Global.RecruitGuide_1, null);
                return true;
            }
        }
        else
        {
            if (MonoSingleton<UIManager>.Instance.m_sceneBtnsStretch)
            {
                attachTip(MonoSingleton<UIScene>.Instance.m_groupChainBottom.getChild(4).GetComponentInChildren<UISprite>(), Global.RecruitGuide_4, null);
            }
            else
            {
                attachTip(MonoSingleton<UIScene>.Instance.m_sceneMenuSwitch.GetComponentInChildren<UISprite>(), Global.SkillLearnGuide_6, null);
            }
            return true;
        }

        return false;
    }

    /// <summary>
    /// Guides using a stage scroll: main career only, and only while the first stage is below the
    /// maximum.
    /// </summary>
    bool checkStageScrollUse(Player _player)
    {
        if (!IBaseUI<UIScene>.isSimpleShow())
        {
            return false;
        }
        if (_player.m_roleInfo.roleData.carrerType != Weight.EMain)
        {
            return false;
        }
        if (_player.m_roleInfo.roleData.firstStage >= _player.m_roleInfo.roleData.maxStage())
        {
            return false;
        }

        // Tries scroll types from 60105 down to 60101 and stops at the first whose bag guidance
        // applies; the guide texts are filled with that scroll's amount.
        for (ushort i = 60105; i >= 60101; i--)
        {
            var si = Singleton<TableLoader>.Instance.GetRow<ItemTemplate>(i);
            if (checkBagItemUse(i, string.Format(Global.StageScrollGuide_1, si.amount), string.Format(Global.StageScrollGuide_3, si.amount)))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Guides the stage upgrade: main career only, when an upgrade is possible and item 60115 is
    /// held. It points at the stage tab, then its upgrade button.
    /// </summary>
    bool checkStageUp(Player _player)
    {
        if (!IBaseUI<UIScene>.isSimpleShow())
        {
            return false;
        }
        if (_player.m_roleInfo.roleData.carrerType != Weight.EMain)
        {
            return false;
        }
        if (!_player.m_roleInfo.roleData.canUpgradeStage())
        {
            return false;
        }
        if (Singleton<BagManager>.Instance.GetItemCount(60115) == 0)
        {
            return false;
        }
        if (checkCloseUI(Global.SkillLearnGuide_3))
        {
            return true;
        }

        if (IBaseUI<UIAttribute>.isSimpleShow())
        {
            if (MonoSingleton<UIAttribute>.Instance.isLocalPlayer())
            {
                if (MonoSingleton<UIAttribute>.Instance.m_curTab == UIAttribute.AttributeTab.eStage)
                {
                    attachTip(MonoSingleton<UIAttribute>.Instance.m_stageUpgrade.GetComponentInChildren<UISprite>(), Global.StageUpGuide_1, null);
                }
                else
                {
                    attachTip(MonoSingleton<UIAttribute>.Instance.m_groupTab.m_listItem[1].m_background, Global.StageUpGuide_2, null);
                }
            }
            else if (!checkCloseUI())
            {
                return false;
            }
        }
        else
        {
            attachTip(MonoSingleton<UIShare>.Instance.m_photo, Global.ShareUIItemGuide, null);
        }

        return true;
    }

    /// <summary>
    /// Guides forging card type 11402: returns false if any copy already has a value of 5 or more,
    /// or if the coins cannot cover raising the lowest copy to 5.
    /// </summary>
    bool checkCardForge(Player _player)
    {
        if (!IBaseUI<UIScene>.isSimpleShow())
        {
            return false;
        }

        ItemInstance lowestCardSlot = null;
        // Scans bag slots 0 to 79 for the card, keeping the copy with the lowest value.
        for (int i = 0; i < 80; i++)
        {
            ItemInstance slot = Singleton<BagManager>.Instance.GetSlot(i);
            if (slot != null && slot.type == 11402)
            {
                if (slot.value >= 5)
                {
                    return false;
                }
                if (lowestCardSlot == null || slot.value < lowestCardSlot.value)
                {
                    lowestCardSlot = slot;
                }
            }
        }

        if (lowestCardSlot == null)
        {
            return false;
        }

        var attrInfo = Singleton<TableLoader>.Instance.GetRow<ItemTemplate>(lowestCardSlot.type);
        uint forceCancelCost = 0;
        // Cost sums each level above the current one. Example: value 3 adds the costs for levels 4
        // and 5; value 5 was rejected above.
        for (int forceValue = lowestCardSlot.value + 1; forceValue <= 5; forceValue++)
        {
            forceCancelCost += UICardForge.getForgeCost(attrInfo.resLv, attrInfo.carrerLimit, attrInfo.degree, forceValue).m_cost;
        }

        if (Singleton<BagManager>.Instance.GetCurrency(Priority2.Coin) < forceCancelCost)
        {
            return false;
        }

        // The five card window names are exempt so an open card panel does not count as blocking.
        if (checkCloseUI(Global.CardForgeUI_1, Global.CardForgeUI_2, Global.CardForgeUI_3, Global.CardForgeUI_4, Global.CardForgeUI_5))
        {
            return true;
        }

        if (IBaseUI<UICardForge>.isSimpleShow())
        {
            // With the chosen copy already in the forge slot the OK button is pointed at;
            // otherwise the copy is pointed at in the bag by its bag-wide index.
            if (MonoSingleton<UICardForge>.Instance.m_cardSlot.item != null && MonoSingleton<UICardForge>.Instance.m_cardSlot.item.bagSlot == lowestCardSlot.bagSlot)
            {
                attachTip(MonoSingleton<UICardForge>.Instance.m_btnOK.GetComponentInChildren<UISprite>(), Global.CardForgeGuide_4, null);
            }
            else
            {
                if (checkBagItemUseByGlobalIndex(lowestCardSlot.bagSlot, Global.CardForgeGuide_5, Global.EquipCardGuide_2))
                {
                    return true;
                }
                return false;
            }
        }
        else if (IBaseUI<UICardUpgrade>.isSimpleShow())
        {
            // Other card panels point at their tab index 2 to switch to forging.
            attachTip(MonoSingleton<UICardUpgrade>.Instance.m_groupTabs.m_listItem[2].m_background, Global.CardForgeGuide_6, null);
        }
        else if (IBaseUI<UICardSynthesis>.isSimpleShow())
        {
            attachTip(MonoSingleton<UICardSynthesis>.Instance.m_groupTabs.m_listItem[2].m_background, Global.CardForgeGuide_6, null);
        }
        else if (IBaseUI<UICardInlay>.isSimpleShow())
        {
            attachTip(MonoSingleton<UICardInlay>.Instance.m_groupTabs.m_listItem[2].m_background, Global.CardForgeGuide_6, null);
        }
        else if (IBaseUI<UIModifyPrefix>.isSimpleShow())
        {
            attachTip(MonoSingleton<UIModifyPrefix>.Instance.m_groupTabs.m_listItem[2].m_background, Global.CardForgeGuide_6, null);
        }
        else
        {
            if (MonoSingleton<UIManager>.Instance.m_sceneBtnsStretch)
            {
                // Child 6 of the bottom row is the card entry shared by the card guides.
                attachTip(MonoSingleton<UIScene>.Instance.m_groupChainBottom.getChild(6).GetComponentInChildren<UISprite>(), Global.CardForgeGuide_8, null);
            }
            else
            {
                attachTip(MonoSingleton<UIScene>.Instance.m_sceneMenuSwitch.GetComponentInChildren<UISprite>(), Global.SkillLearnGuide_6, null);
            }
        }

        return true;
    }

    /// <summary>
    /// Guides opening the social panel until its flag is set; once the panel is open it returns
    /// false so Update hides the tip.
    /// </summary>
    bool checkSocial(Player _player)
    {
        if (m_tempSocialGuide)
        {
            return false;
        }

        if (!IBaseUI<UIScene>.isSimpleShow())
        {
            return false;
        }
        if (checkCloseUI(Global.SocialGuide_3))
        {
            return true;
        }

        if (IBaseUI<UISocial>.isSimpleShow())
        {
            return false;
        }
        else
        {
            if (MonoSingleton<UIManager>.Instance.m_sceneBtnsStretch)
            {
                // The extra string is stored as the click callback, invoked when the tap lands on
                // the social entry.
                attachTip(MonoSingleton<UIScene>.Instance.m_groupChainRight.getChild(3).GetComponentInChildren<UISprite>(), Global.SocialGuide_4, Global.SocialGuide_5, null);
            }
            else
            {
                attachTip(MonoSingleton<UIScene>.Instance.m_sceneMenuSwitch.GetComponentInChildren<UISprite>(), Global.SkillLearnGuide_6, null);
            }
        }

        return true;
    }

    /// <summary>
    /// Guides the third role-info tab, with a click callback; outside the role panel it points at
    /// the player photo.
    /// </summary>
    bool checkAngel(Player _player)
    {
        if (m_tempAngelGuide)
        {
            return false;
        }

        if (!IBaseUI<UIScene>.isSimpleShow())
        {
            return false;
        }
        if (checkCloseUI(Global.TransPointGuide_3))
        {
            return true;
        }

        if (IBaseUI<UIRoleInfo>.isSimpleShow())
        {
            if (MonoSingleton<UIRoleInfo>.Instance.isLocalPlayer())
            {
                attachTip(MonoSingleton<UIRoleInfo>.Instance.m_groupTab.m_listItem[2].m_background, Global.AngelGuide_1, Global.AngelGuide_2, null);
            }
            else if (!checkCloseUI())
            {
                return false;
            }
        }
        else
        {
            attachTip(MonoSingleton<UIShare>.Instance.m_photo, Global.ShareUIItemGuide, null);
        }

        return true;
    }

    /// <summary>
    /// Guides the card upgrade tab from any card panel; when the upgrade panel itself is open it
    /// sets the flag and returns true, and the next call returns false.
    /// </summary>
    bool checkCardUpgrade(Player _player)
    {
        if (m_tempCardUpgradeGuide)
        {
            return false;
        }

        if (!IBaseUI<UIScene>.isSimpleShow())
        {
            return false;
        }

        if (checkCloseUI(Global.CardForgeUI_1, Global.CardForgeUI_2, Global.CardForgeUI_3, Global.CardForgeUI_4, Global.CardForgeUI_5))
        {
            return true;
        }

        if (IBaseUI<UICardForge>.isSimpleShow())
        {
            attachTip(MonoSingleton<UICardForge>.Instance.m_groupTabs.m_listItem[0].m_background, Global.CardUpgradeGuide_1, Global.CardUpgradeGuide_2, null);
        }
        else if (IBaseUI<UICardUpgrade>.isSimpleShow())
        {
            markTempCardUpgradeGuide();
        }
        else if (IBaseUI<UICardSynthesis>.isSimpleShow())
        {
            attachTip(MonoSingleton<UICardSynthesis>.Instance.m_groupTabs.m_listItem[0].m_background, Global.CardUpgradeGuide_1, Global.CardUpgradeGuide_2, null);
        }
        else if (IBaseUI<UICardInlay>.isSimpleShow())
        {
            attachTip(MonoSingleton<UICardInlay>.Instance.m_groupTabs.m_listItem[0].m_background, Global.CardUpgradeGuide_1, Global.CardUpgradeGuide_2, null);
        }
        else if (IBaseUI<UIModifyPrefix>.isSimpleShow())
        {
            attachTip(MonoSingleton<UIModifyPrefix>.Instance.m_groupTabs.m_listItem[0].m_background, Global.CardUpgradeGuide_1, Global.CardUpgradeGuide_2, null);
        }
        else
        {
            if (MonoSingleton<UIManager>.Instance.m_sceneBtnsStretch)
            {
                attachTip(MonoSingleton<UIScene>.Instance.m_groupChainBottom.getChild(6).GetComponentInChildren<UISprite>(), Global.CardUpgradeGuide_4, null);
            }
            else
            {
                attachTip(MonoSingleton<UIScene>.Instance.m_sceneMenuSwitch.GetComponentInChildren<UISprite>(), Global.SkillLearnGuide_6, null);
            }
        }

        return true;
    }

    /// <summary>
    /// Guides the third entry of the top menu row, with a click callback, once nothing blocks.
    /// </summary>
    bool checkErnie(Player _player)
    {
        if (m_tempErnieGuide)
        {
            return false;
        }

        if (!IBaseUI<UIScene>.isSimpleShow())
        {
            return false;
        }

        if (checkCloseUI())
        {
            return true;
        }
        else
        {
            attachTip(MonoSingleton<UIScene>.Instance.m_groupChainUp.getChild(2).GetComponentInChildren<UISprite>(), Global.ErnieGuide_1, Global.ErnieGuide_2, null);
        }

        return true;
    }

    /// <summary>
    /// Guides the leaderboard entry; once that panel is open it returns false so the tip is
    /// cleared.
    /// </summary>
    bool checkTop(Player _player)
    {
        if (m_tempTopGuide)
        {
            return false;
        }

        if (!IBaseUI<UIScene>.isSimpleShow())
        {
            return false;
        }

        if (checkCloseUI(Global.TOPGuide_3))
        {
            return true;
        }

        if (IBaseUI<UITop>.isSimpleShow())
        {
            return false;
        }
        else
        {
            attachTip(MonoSingleton<UIScene>.Instance.m_groupChainRight.getChild(0).GetComponentInChildren<UISprite>(), Global.TOPGuide_1, Global.TOPGuide_2, null);
        }

        return true;
    }

    /// <summary>
    /// Guides the natural tab of the player's attribute panel; on that tab it returns true without
    /// changing the tip.
    /// </summary>
    bool checkNatural(Player _player)
    {
        if (m_tempNaturalGuide)
        {
            return false;
        }

        if (!IBaseUI<UIScene>.isSimpleShow())
        {
            return false;
        }
        if (checkCloseUI(Global.SkillLearnGuide_3))
        {
            return true;
        }

        if (IBaseUI<UIAttribute>.isSimpleShow())
        {
            if (MonoSingleton<UIAttribute>.Instance.isLocalPlayer())
            {
                if (MonoSingleton<UIAttribute>.Instance.m_curTab != UIAttribute.AttributeTab.eNatural)
                {
                    attachTip(MonoSingleton<UIAttribute>.Instance.m_groupTab.m_listItem[3].m_background, Global.NatureLearnGuide_1, Global.NatureLearnGuide_2, null);
                }
            }
            else if (!checkCloseUI())
            {
                return false;
            }
        }
        else
        {
            if (MonoSingleton<UIManager>.Instance.m_sceneBtnsStretch)
            {
                attachTip(MonoSingleton<UIScene>.Instance.m_groupChainBottom.getChild(2).GetComponentInChildren<UISprite>(), Global.NatureLearnGuide_1, Global.NatureLearnGuide_2, null);
            }
            else
            {
                attachTip(MonoSingleton<UIScene>.Instance.m_sceneMenuSwitch.GetComponentInChildren<UISprite>(), Global.SkillLearnGuide_6, null);
            }
        }

        return true;
    }

    /// <summary>
    /// Same pattern as checkCardUpgrade with tab index 1, marking its flag once the synthesis panel
    /// is open.
    /// </summary>
    bool checkCardSynthesis(Player _player)
    {
        if (m_tempCardSynthesisGuide)
        {
            return false;
        }

        if (!IBaseUI<UIScene>.isSimpleShow())
        {
            return false;
        }

        if (checkCloseUI(Global.CardForgeUI_1, Global.CardForgeUI_2, Global.CardForgeUI_3, Global.CardForgeUI_4, Global.CardForgeUI_5))
        {
            return true;
        }

        if (IBaseUI<UICardForge>.isSimpleShow())
        {
            attachTip(MonoSingleton<UICardForge>.Instance.m_groupTabs.m_listItem[1].m_background, Global.CardSynthesisGuide_1, Global.CardSynthesisGuide_2, null);
        }
        else if (IBaseUI<UICardUpgrade>.isSimpleShow())
        {
            attachTip(MonoSingleton<UICardUpgrade>.Instance.m_groupTabs.m_listItem[1].m_background, Global.CardSynthesisGuide_1, Global.CardSynthesisGuide_2, null);
        }
        else if (IBaseUI<UICardSynthesis>.isSimpleShow())
        {
            markTempCardSynthesisGuide();
        }
        else if (IBaseUI<UICardInlay>.isSimpleShow())
        {
            attachTip(MonoSingleton<UICardInlay>.Instance.m_groupTabs.m_listItem[1].m_background, Global.CardSynthesisGuide_1, Global.CardSynthesisGuide_2, null);
        }
        else if (IBaseUI<UIModifyPrefix>.isSimpleShow())
        {
            attachTip(MonoSingleton<UIModifyPrefix>.Instance.m_groupTabs.m_listItem[1].m_background, Global.CardSynthesisGuide_1, Global.CardSynthesisGuide_2, null);
        }
        else
        {
            if (MonoSingleton<UIManager>.Instance.m_sceneBtnsStretch)
            {
                attachTip(MonoSingleton<UIScene>.Instance.m_groupChainBottom.getChild(6).GetComponentInChildren<UISprite>(), Global.CardSynthesisGuide_4, null);
            }
            else
            {
                attachTip(MonoSingleton<UIScene>.Instance.m_sceneMenuSwitch.GetComponentInChildren<UISprite>(), Global.SkillLearnGuide_6, null);
            }
        }

        return true;
    }

    /// <summary>
    /// Same pattern with tab index 3, marking its flag once the inlay panel is open.
    /// </summary>
    bool checkCardInlay(Player _player)
    {
        if (m_tempCardInlayGuide)
        {
            return false;
        }

        if (!IBaseUI<UIScene>.isSimpleShow())
        {
            return false;
        }

        if (checkCloseUI(Global.CardForgeUI_1, Global.CardForgeUI_2, Global.CardForgeUI_3, Global.CardForgeUI_4, Global.CardForgeUI_5))
        {
            return true;
        }

        if (IBaseUI<UICardForge>.isSimpleShow())
        {
            attachTip(MonoSingleton<UICardForge>.Instance.m_groupTabs.m_listItem[3].m_background, Global.CardInlayGuide_1, Global.CardInlayGuide_2, null);
        }
        else if (IBaseUI<UICardUpgrade>.isSimpleShow())
        {
            attachTip(MonoSingleton<UICardUpgrade>.Instance.m_groupTabs.m_listItem[3].m_background, Global.CardInlayGuide_1, Global.CardInlayGuide_2, null);
        }
        else if (IBaseUI<UICardSynthesis>.isSimpleShow())
        {
            attachTip(MonoSingleton<UICardSynthesis>.Instance.m_groupTabs.m_listItem[3].m_background, Global.CardInlayGuide_1, Global.CardInlayGuide_2, null);
        }
        else if (IBaseUI<UICardInlay>.isSimpleShow())
        {
            markTempCardInlayGuide();
        }
        else if (IBaseUI<UIModifyPrefix>.isSimpleShow())
        {
            attachTip(MonoSingleton<UIModifyPrefix>.Instance.m_groupTabs.m_listItem[3].m_background, Global.CardInlayGuide_1, Global.CardInlayGuide_2, null);
        }
        else
        {
            if (MonoSingleton<UIManager>.Instance.m_sceneBtnsStretch)
            {
                attachTip(MonoSingleton<UIScene>.Instance.m_groupChainBottom.getChild(6).GetComponentInChildren<UISprite>(), Global.CardInlayGuide_3, null);
            }
            else
            {
                attachTip(MonoSingleton<UIScene>.Instance.m_sceneMenuSwitch.GetComponentInChildren<UISprite>(), Global.SkillLearnGuide_6, null);
            }
        }

        return true;
    }

    #endregion

    #region FuncPointcut

    /// <summary>
    /// Starts the local player's auto-hang with the guide argument.
    /// </summary>
    void callbackTraceMonsterMission(ushort details)
    {
        MonoSingleton<SceneMng>.Instance.m_localPlayer.beginGuaiJi(Global.GUAI_JI_GUIDE);
    }

    #endregion
}
