/*
 * Acts as the UI hub singleton. It fits the UIRoot height to the screen aspect and publishes
 * screen sizes to GameTime. It also creates UI from Resources and keeps lists of UI objects to
 * release and handlers for local messages. Handlers receive sendLocalMsg broadcasts, which OnPress
 * and OnDrag produce from up to two tracked pointers. returnLoginUI resets many managers, then
 * moves to the login scene, after which registered UI is released.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Game;
using App.Codecs;
using App.PetPlacement;
using App.Display;
using App.Net;
using StringResources;

public class UIManager : MonoSingleton<UIManager>
{
    public static GameObject CachedUIRoot;
    /// <summary>
    /// Holds the pointer IDs of up to two tracked presses, with NoTouchId marking a free slot.
    /// Mouse buttons map to -1, -2 and -3, so -10 never matches a real pointer.
    /// </summary>
    private int[] m_touchsID = new int[]
    {
        NoTouchId,
        NoTouchId
    };
    /// <summary>
    /// Holds the last known screen position for each tracked slot, in step with m_touchsID.
    /// </summary>
    private Vector2[] m_touchsPos = new Vector2[2];
    public static GameObject CachedUIObject;
    public static GameObject CachedUIPanel;
    /// <summary>
    /// Is read back right after a synchronous SendMessage. Each call resets it to null, so a target
    /// with no receiver yields null instead of an earlier result.
    /// </summary>
    public static Transform tempTransform;
    /// <summary>
    /// Holds UI destroyed by releaseRegeditedGameUI and messaged by hideRegeditedGameUI. Entries
    /// are unique, and destroyed ones are pruned by timeClearUp.
    /// </summary>
    private List<GameObject> m_listSceneReleaseUI = new List<GameObject>();
    private List<IProtocolHandler> m_listLocalEventObj = new List<IProtocolHandler>();
    public UIAtlas m_uiAtlas;
    public UIFont m_uiFont;
    public UIRoot m_uiRoot;
    public UICamera m_uiCamera;


    public bool m_achievementEnable;
    public bool m_tradeEnable;
    public bool m_sceneBtnsStretch;
    public static int NoTouchId = -10;
    public static Transform GetTempCloseBtnStatic(GameObject target)
    {
        UIManager.tempTransform = null;
        if (target != null && !target.Equals(null))
        {
            target.SendMessage(StringTable.MG(), SendMessageOptions.DontRequireReceiver);
        }
        return UIManager.tempTransform;
    }
    public static Transform GetTempBgStatic(GameObject target)
    {
        UIManager.tempTransform = null;
        if (target != null && !target.Equals(null))
        {
            target.SendMessage(StringTable.Mg(), SendMessageOptions.DontRequireReceiver);
        }
        return UIManager.tempTransform;
    }
    /// <summary>
    /// Returns true only if a receiver set tempTransform during the message.
    /// </summary>
    public static bool GetTempUIAnimation(GameObject target)
    {
        UIManager.tempTransform = null;
        if (target != null && !target.Equals(null))
        {
            target.SendMessage(StringTable.MH(), SendMessageOptions.DontRequireReceiver);
        }
        return UIManager.tempTransform != null;
    }
    /// <summary>
    /// Sets maximumHeight by two linear pieces through (aspect 1.333, 540), (1.5, 500) and (1.775,
    /// 480). Aspects outside that range are extrapolated. For example, 1920x1080 (aspect about
    /// 1.778) gives about 479.8, rounded up to 480. Width and height are then scaled by
    /// pixelSizeAdjustment into UI units.
    /// </summary>
    public void refreshScreenInfo()
    {
        GameTime.axa = Screen.width;
        GameTime.axb = Screen.height;
        float num = 1.333f;
        float num2 = 540f;
        float num3 = 1.5f;
        float num4 = 500f;
        float num5 = 1.775f;
        float num6 = 480f;
        float num7 = (num2 - num4) / (num - num3);
        float num8 = num2 - num7 * num;
        float num9 = (num4 - num6) / (num3 - num5);
        float num10 = num4 - num9 * num3;
        float num11 = (float)GameTime.axa / (float)GameTime.axb;
        if (num11 <= num3)
        {
            this.m_uiRoot.maximumHeight = (Mathf.CeilToInt(num7 * num11 + num8));
        }
        else
        {
            this.m_uiRoot.maximumHeight = (Mathf.CeilToInt(num9 * num11 + num10));
        }
        GameTime.axc = (MonoSingleton<UIManager>.Instance.m_uiRoot.pixelSizeAdjustment);
        GameTime.axd = ((float)GameTime.axa * GameTime.axc);
        GameTime.axe = ((float)GameTime.axb * GameTime.axc);
    }
    public void timeClearUp()
    {
        // Drops null or destroyed entries, so later loops skip fewer dead objects.
        this.m_listSceneReleaseUI.RemoveAll((GameObject item) => item == null || item.Equals(null));
        this.m_listLocalEventObj.RemoveAll((IProtocolHandler item) => item == null || item.Equals(null));
    }
    public void regeditSceneReleaseUI(GameObject ui)
    {
        if (!this.m_listSceneReleaseUI.Contains(ui))
        {
            this.m_listSceneReleaseUI.Add(ui);
        }
    }
    public void regeditLocalEvent(IProtocolHandler handler)
    {
        if (!this.m_listLocalEventObj.Contains(handler))
        {
            this.m_listLocalEventObj.Add(handler);
        }
    }
    /// <summary>
    /// Returns an inactive instance parented to this manager, with the prefab's local transform,
    /// the manager's layer and the path as its name. hideRegeditedGameUI matches that name. Returns
    /// null with a log when the prefab is missing or fails to instantiate.
    /// </summary>
    public GameObject createUI(string path)
    {
        GameObject gameObject = Resources.Load(path) as GameObject;
        if (gameObject == null)
        {
            Log.LogInfo(Rate.a, StringTable.Mh() + path);
            return null;
        }
        GameObject gameObject2 = UnityEngine.Object.Instantiate(gameObject) as GameObject;
        if (gameObject2 == null)
        {
            Log.LogInfo(Rate.a, StringTable.MI() + path);
            return null;
        }
        Transform transform = gameObject.transform;
        Transform transform2 = gameObject2.transform;
        transform2.parent = base.transform;
        transform2.localPosition = transform.localPosition;
        transform2.localRotation = transform.localRotation;
        transform2.localScale = transform.localScale;
        gameObject2.layer = base.gameObject.layer;
        gameObject2.name = (path);
        gameObject2.SetActive(false);
        return gameObject2;
    }
    /// <summary>
    /// Each live entry is active only while the message is sent, then deactivated and destroyed.
    /// The list is cleared in any case.
    /// </summary>
    public void releaseRegeditedGameUI()
    {
        foreach (GameObject current in this.m_listSceneReleaseUI)
        {
            if (current != null && !current.Equals(null))
            {
                current.SetActive(true);
                current.SendMessage(StringTable.Mi(), SendMessageOptions.DontRequireReceiver);
                current.SetActive(false);
                UnityEngine.Object.Destroy(current);
            }
        }
        this.m_listSceneReleaseUI.Clear();
    }
    /// <summary>
    /// exceptNames is split on ';' and compared with object names. With the default empty string,
    /// only an empty name is excluded, so every live entry gets the message with a one-element
    /// argument array.
    /// </summary>
    public void hideRegeditedGameUI(string exceptNames = "")
    {
        List<string> list = new List<string>();
        list.AddRange(exceptNames.Split(new char[]
        {
            ';'
        }));
        foreach (GameObject current in this.m_listSceneReleaseUI)
        {
            if (current != null && !current.Equals(null))
            {
                if (!list.Contains((current.name)))
                {
                    current.SendMessage(StringTable.gz(), new object[1], SendMessageOptions.DontRequireReceiver);
                }
            }
        }
    }
    /// <summary>
    /// The connection is closed first and manager state is reset next. The transition to scene 999
    /// comes last and carries tab and delay along.
    /// </summary>
    public void returnLoginUI(UIMisc.PageTab tab = UIMisc.PageTab.Login, float delay = 0f)
    {
        MonoSingleton<NetMng>.Instance.closeCurConnect();
        MonoSingleton<SceneMng>.Instance.clear();
        MonoSingleton<FightMng>.Instance.clear();
        Singleton<MissionManager>.Instance.ResetMissions();
        Singleton<BagManager>.Instance.ResetBag();
        Singleton<Stash>.Instance.ResetStash();
        MonoSingleton<TeamMng>.Instance.clear();
        Singleton<ChatMng>.Instance.Clear();
        MonoSingleton<Text2DMng>.Instance.clear();
        MonoSingleton<Text3DMng>.Instance.clear();
        MonoSingleton<SocialMng>.Instance.clear();
        Singleton<EquipRecord>.Instance.c();
        Singleton<StoreController>.Instance.ResetState();
        MonoSingleton<PlatformMng>.Instance.clear();
        Singleton<AccountStore>.Instance.A();
        MonoSingleton<AudioMng>.Instance.clear();
        MonoSingleton<GuideMng>.Instance.clear();
        Singleton<ActivityRewards>.Instance.ResetAllActivities();
        Singleton<MailManager>.Instance.ResetMailState();
        this.m_sceneBtnsStretch = false;
        MonoSingleton<SceneMng>.Instance.transScene(999, null, base.gameObject, StringTable.MJ(), tab, delay, false);
    }
    /// <summary>
    /// Registered UI is released only when UIMisc isn't already shown. Then the loading screen is
    /// hidden and UIMisc is shown on the given tab.
    /// </summary>
    private void callBackLoadLoginSceneDone(UIMisc.PageTab tab)
    {
        if (!IBaseUI<UIMisc>.isSimpleShow())
        {
            this.releaseRegeditedGameUI();
        }
        IBaseUI<UILoading>.simpleHide();
        IBaseUI<UIMisc>.simpleShow(new object[]
        {
            tab
        });
    }
    private void callbackReturnLogin(UIMsgbox.MsgboxResult result)
    {
        if (result.bOK)
        {
            MonoSingleton<PlatformMng>.Instance.LoginOut();
        }
    }
    /// <summary>
    /// atlas is always assigned. On failure it is the default m_uiAtlas, and the miss is logged.
    /// </summary>
    public bool tryGetAtlas(string atlasName, out UIAtlas atlas)
    {
        GameObject gameObject = MonoSingleton<WWWResourceMng>.Instance.getObjFromRes(WWWResourceMng.A, atlasName, typeof(GameObject)) as GameObject;
        if (gameObject != null)
        {
            atlas = gameObject.GetComponent<UIAtlas>();
            if (atlas != null)
            {
                return true;
            }
        }
        atlas = this.m_uiAtlas;
        Log.LogInfo(Rate.a, string.Format(StringTable.Mj(), atlasName));
        return false;
    }
    public void setSpriteFullScreen(UISprite sprite)
    {
        // Uses the UI-space screen size from refreshScreenInfo plus 2 units per axis. Without a
        // prior refresh, those values are unset.
        sprite.cachedTransform.localScale = new Vector3(GameTime.axd + 2f, GameTime.axe + 2f, 1f);
    }
    /// <summary>
    /// Calls handlers in registration order and skips destroyed ones.
    /// </summary>
    public void sendLocalMsg(ResultCode code, params object[] args)
    {
        foreach (var current in this.m_listLocalEventObj)
        {
            if (current != null && !current.Equals(null))
            {
                current.onLocalProtocol(code, args);
            }
        }
    }
    public void clearTouchs()
    {
        this.m_touchsID[0] = UIManager.NoTouchId;
        this.m_touchsID[1] = UIManager.NoTouchId;
        UICamera.clearInputs(this.m_uiCamera);
    }
    /// <summary>
    /// A press first frees any slot whose ID is no longer among the current touches or held mouse
    /// buttons. The new pointer UICamera.se then takes slot 0 if free, else slot 1, and a third
    /// pointer is ignored. Press and release both send the slot's stored position and ID.
    /// </summary>
    private void OnPress(bool pressed)
    {
        if (pressed)
        {
            bool flag = true;
            bool flag2 = true;
            for (int i = 0; i < Input.touchCount; i++)
            {
                Touch touch = Input.GetTouch(i);
                if (touch.fingerId == this.m_touchsID[0])
                {
                    flag = false;
                }
                if (touch.fingerId == this.m_touchsID[1])
                {
                    flag2 = false;
                }
            }
            for (int j = 0; j < 3; j++)
            {
                if (Input.GetMouseButton(j))
                {
                    // Mouse button j maps to ID -1 - j, so button 0 is -1.
                    int num = -1 - j;
                    if (num == this.m_touchsID[0])
                    {
                        flag = false;
                    }
                    if (num == this.m_touchsID[1])
                    {
                        flag2 = false;
                    }
                }
            }
            if (flag)
            {
                this.m_touchsID[0] = UIManager.NoTouchId;
            }
            if (flag2)
            {
                this.m_touchsID[1] = UIManager.NoTouchId;
            }
            if (this.m_touchsID[0] == UIManager.NoTouchId)
            {
                this.m_touchsID[0] = UICamera.se;
                this.m_touchsPos[0] = UICamera.sf.pos;
                this.sendLocalMsg(ResultCode.SCENE_PICK_PRESS, new object[]
                {
                    this.m_touchsPos[0],
                    this.m_touchsID[0]
                });
            }
            else
            {
                if (this.m_touchsID[1] == UIManager.NoTouchId)
                {
                    this.m_touchsID[1] = UICamera.se;
                    this.m_touchsPos[1] = UICamera.sf.pos;
                    this.sendLocalMsg(ResultCode.SCENE_PICK_PRESS, new object[]
                    {
                        this.m_touchsPos[1],
                        this.m_touchsID[1]
                    });
                }
            }
        }
        else
        {
            // A release matches slot 0 before slot 1. Only the slot holding this pointer is freed.
            if (this.m_touchsID[0] == UICamera.se)
            {
                this.sendLocalMsg(ResultCode.SCENE_PICK_RELEASE, new object[]
                {
                    this.m_touchsPos[0],
                    this.m_touchsID[0]
                });
                this.m_touchsID[0] = UIManager.NoTouchId;
            }
            else
            {
                if (this.m_touchsID[1] == UICamera.se)
                {
                    this.sendLocalMsg(ResultCode.SCENE_PICK_RELEASE, new object[]
                    {
                        this.m_touchsPos[1],
                        this.m_touchsID[1]
                    });
                    this.m_touchsID[1] = UIManager.NoTouchId;
                }
            }
        }
    }
    /// <summary>
    /// Acts only when the dragged pointer is tracked. With both slots filled, the drag sends a
    /// SCROLL of length |delta| * 0.01, made negative when the moving pointer ends closer to the
    /// other one. For example, delta (30, 40) gives 0.5. With one slot filled, it forwards the raw
    /// delta as SCENE_PINCH_DRAG. In both cases the stored position is updated afterward, so the
    /// next drag compares against this one.
    /// </summary>
    private void OnDrag(Vector2 delta)
    {
        if (this.m_touchsID[0] == UICamera.se || this.m_touchsID[1] == UICamera.se)
        {
            if (this.m_touchsID[0] != UIManager.NoTouchId && this.m_touchsID[1] != UIManager.NoTouchId)
            {
                float num = Mathf.Sqrt(delta.SqrMagnitude()) * 0.01f;
                if (this.m_touchsID[0] == UICamera.se)
                {
                    if ((this.m_touchsPos[0] - this.m_touchsPos[1]).SqrMagnitude() > (UICamera.sf.pos - this.m_touchsPos[1]).SqrMagnitude())
                    {
                        num = -num;
                    }
                }
                else
                {
                    if ((this.m_touchsPos[0] - this.m_touchsPos[1]).SqrMagnitude() > (UICamera.sf.pos - this.m_touchsPos[0]).SqrMagnitude())
                    {
                        num = -num;
                    }
                }
                this.sendLocalMsg(ResultCode.SCENE_PICK_SCROLL, new object[]
                {
                    num
                });
                this.m_touchsPos[this.m_touchsID[0] == UICamera.se ? 0 : 1] = UICamera.sf.pos;
                return;
            }
            this.sendLocalMsg(ResultCode.SCENE_PINCH_DRAG, new object[]
            {
                delta
            });
            if (this.m_touchsID[0] == UICamera.se)
            {
                this.m_touchsPos[0] = UICamera.sf.pos;
                return;
            }
            this.m_touchsPos[1] = UICamera.sf.pos;
        }
    }
    private void onClickExit()
    {
        Application.Quit();
    }
    private void onActivateHDR(bool enabled)
    {
    }
    private void onHDRChange(float value)
    {
    }
    private void onActivateFog(bool enabled)
    {
        RenderSettings.fog = (enabled);
    }
    private void onTerrainChange(float value)
    {
        // The base map distance scales linearly, so value 0.5 gives 1000. The call does nothing
        // when there is no active terrain.
        if (Terrain.activeTerrain != null)
        {
            Terrain.activeTerrain.basemapDistance = (2000f * value);
        }
    }
}
