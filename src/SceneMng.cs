/*
 * Keeps the current scene and the local player in one singleton. Awake builds the normal, fight
 * and fight-position roots, Start registers for net protocols, and transScene runs the loadScene
 * coroutine that swaps the scene view, spawns the local player and shows the scene UI. The
 * server's TransScn reply reenters transScene with no role and then places the existing player,
 * and RoleDetailInfo for that player sets m_localPlayerDataReady. clear() tears down the player,
 * path-finding callback state and the scene view and returns to the normal root.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Game;
using App.Codecs;
using App.Display;
using App.Net;
using App.PetPlacement;
//===============================
// 场景管理：当前场景、场景根节点（普通/战斗）、本地玩家、寻路状态、切换场景
//===============================
public class SceneMng : MonoSingleton<SceneMng>, IProtocolHandler
{
    /// <summary>
    /// loadScene skips showing the scene UI while this scene is current.
    /// </summary>
    public const ushort LoginSceneID = 999;

    // 本地玩家
    public Player m_localPlayer;
    public bool m_localPlayerActive;
    public bool m_localPlayerDataReady;

    // 当前场景
    public ushort m_curSceneID;
    public uint m_sceneCloseServerTime;
    public float m_goHomeCDElapseTime;

    // 根节点：普通场景、战斗、战斗站位
    public Transform m_normalRoot;
    public Transform m_fightRoot;
    public Transform m_fightPosSetRoot;
    /// <summary>
    /// Child of m_fightRoot that carries the fight-position set; findNearFightArea moves it onto
    /// the local player.
    /// </summary>
    Transform m_fightArea;
    GameObject m_sceneView;

    // 跨场景寻路
    public List<PetPlacement2> m_listScenePathPoint;
    public GameObject m_pathFindCallBackObj;
    public string m_pathFindCallBackFun;
    public object m_pathFindCallBackParam;
    public bool m_showPathFindTip;

    // 镜头设置：0 为自由俯仰
    public int m_cameraPitchSetting;
    public float m_cameraDisScale = 1f;

    protected override void Awake()
    {
        base.Awake();
        m_normalRoot = new GameObject("NormalRoot").transform;
        m_normalRoot.parent = this.m_cachedTransform;
        m_fightRoot = new GameObject("FightRoot").transform;
        m_fightRoot.parent = this.m_cachedTransform;
        m_fightArea = new GameObject("FightArea").transform;
        m_fightArea.parent = m_fightRoot;
        m_fightPosSetRoot = (Object.Instantiate(Resources.Load("FightPosSet")) as GameObject).transform;
        m_fightPosSetRoot.parent = m_fightArea;
        // The fight root starts hidden; clear() hides it again and shows the normal root.
        m_fightRoot.gameObject.SetActive(false);
    }

    void Start()
    {
        MonoSingleton<NetMng>.Instance.regeditNetEvent(this);
    }

    public void clear()
    {
        // Stops any running loadScene first, so a half-finished load cannot spawn a player or fire
        // its callback after clearing.
        StopAllCoroutines();
        if (m_localPlayer != null)
        {
            Object.Destroy(m_localPlayer.gameObject);
        }
        m_localPlayer = null;
        m_localPlayerActive = false;
        m_localPlayerDataReady = false;
        m_sceneCloseServerTime = 0;
        m_listScenePathPoint = null;
        m_pathFindCallBackObj = null;
        m_pathFindCallBackFun = null;
        m_pathFindCallBackParam = null;
        if (m_sceneView != null)
        {
            Object.Destroy(m_sceneView);
            m_sceneView = null;
        }
        m_fightRoot.gameObject.SetActive(false);
        m_normalRoot.gameObject.SetActive(true);
    }

    //======================切换场景======================
    // sceneID 为 0 时留在当前场景；roleData 不为空时生成本地玩家（sceneID 为 0 时在当前场景，否则在新场景）；完成后 callbackObj.SendMessage(callbackFun, callbackParam)
    public void transScene(int sceneID, RoleData roleData, GameObject callbackObj, string callbackFun = null, object callbackParam = null, float delay = 0f, bool showLoading = true)
    {
        // The load runs as a coroutine, so this returns before the scene is ready; completion is
        // reported only through the callback.
        StartCoroutine(loadScene((ushort)sceneID, roleData, callbackObj, callbackFun, callbackParam, delay));
    }

    IEnumerator loadScene(ushort sceneID, RoleData roleData, GameObject callbackObj, string callbackFun, object callbackParam, float delay)
    {
        if (delay > 0f)
            yield return new WaitForSeconds(delay);

        // sceneID 0 also counts, so returning to the current scene releases the scene UI;
        // requesting the already current non-zero scene skips both release and reload.
        if (sceneID == 0 || sceneID != m_curSceneID)
        {
            // 换场景或回到当前场景（如战斗结束）：释放登记的场景界面（UIFight 等；UIScene 等重新创建，Awake 读场景的名字和小地图），等一帧销毁生效
            MonoSingleton<UIManager>.Instance.releaseRegeditedGameUI();
            if (sceneID != 0 || roleData == null)   // 选角色（留在当前场景）时本地玩家立即生成，服务器随后的 TransScn 能找到它
                yield return null;
        }
        // Reloads only on a real change; with current 3 and request 5, the old view is destroyed,
        // m_curSceneID becomes 5 and the close time is reset before the config is read.
        if (sceneID != 0 && sceneID != m_curSceneID)
        {
            if (m_sceneView != null)
            {
                Object.Destroy(m_sceneView);
                m_sceneView = null;
            }
            m_curSceneID = sceneID;
            m_sceneCloseServerTime = 0;
            SceneConfig sceneCfg = Singleton<TableLoader>.Instance.GetRow<SceneConfig>(sceneID);
            // With no config row there is no view and no NPCs, but m_curSceneID has already
            // changed.
            if (sceneCfg != null)
            {
                Object view = Resources.Load(sceneCfg.ResourceName);
                // A missing resource skips only the view; NPCs still load.
                if (view != null)
                {
                    m_sceneView = Object.Instantiate(view) as GameObject;
                    m_sceneView.transform.parent = m_normalRoot;
                }
                Singleton<SceneNpcManager>.Instance.LoadSceneNpcs(sceneID);
            }
        }

        if (roleData != null)
        {
            // selectedRoleKey is set before spawning, and the spawned Player becomes
            // m_localPlayer.
            Singleton<SceneRoleManager>.Instance.selectedRoleKey = roleData.m_dbid;
            m_localPlayer = Singleton<SceneRoleManager>.Instance.SpawnRole<Player>(roleData, 0u, true);
        }

        // 场景就绪：显示场景主界面、摇杆和头顶文字（战斗开始时关掉）
        if (m_curSceneID != LoginSceneID && m_localPlayer != null)
        {
            MonoSingleton<Text3DMng>.Instance.gameObject.SetActive(true);
            IBaseUI<UIScene>.simpleShow();
            IBaseUI<UIShare>.simpleShow();
            IBaseUI<UIJoystick>.simpleShow();
        }

        // SendMessage with DontRequireReceiver ignores a callback method that callbackObj lacks.
        if (callbackObj != null && !string.IsNullOrEmpty(callbackFun))
        {
            callbackObj.SendMessage(callbackFun, callbackParam, SendMessageOptions.DontRequireReceiver);
        }
    }

    // 请求服务器传送（服务器以 TransScn 回复）
    public void requestTransScene(ushort transID, ushort sceneID)
    {
        MonoSingleton<NetMng>.Instance.m_tcpSession.Send(CommandCode.TransScn, transID, sceneID);
    }

    /// <summary>
    /// Read from SceneConfig on every access; an unknown scene gives default(Nudge).
    /// </summary>
    public Nudge m_curSceneType
    {
        get
        {
            SceneConfig sceneCfg = Singleton<TableLoader>.Instance.GetRow<SceneConfig>(m_curSceneID);
            return sceneCfg != null ? sceneCfg.SceneType : default(Nudge);
        }
    }

    // 战斗区域：本地玩家所在位置
    public Transform findNearFightArea()
    {
        if (m_localPlayer != null)
        {
            // Without a local player the area stays where it was last placed.
            m_fightArea.position = m_localPlayer.m_cachedTransform.position;
        }
        return m_fightArea;
    }

    //======================镜头======================
    public void setupCameraPitch(ref float pitch, ref float pitchMin, ref float pitchMax, float freeMin, float freeMax)
    {
        // Setting 0 gives the free range; any other setting clamps pitch into the free range and
        // locks min and max to it. With free 10..60 and pitch 75 under a fixed setting, pitch, min
        // and max all become 60.
        if (m_cameraPitchSetting == 0)
        {
            pitchMin = freeMin;
            pitchMax = freeMax;
        }
        else
        {
            pitch = Mathf.Clamp(pitch, freeMin, freeMax);
            pitchMin = pitch;
            pitchMax = pitch;
        }
        pitch = Mathf.Clamp(pitch, pitchMin, pitchMax);
    }

    public void setupCameraDisScale(float scale)
    {
        m_cameraDisScale = scale;
    }

    // 省电模式：降低帧率
    public void updateLessPowerMode()
    {
        // Targets 30 frames per second when the account flag tg is set, otherwise 60.
        Application.targetFrameRate = Singleton<AccountStore>.Instance.tg ? 30 : 60;
    }

    //======================小地图======================
    // 场景配置的 OffsetX/OffsetZ 为地图左下角的世界坐标，OffsetY 为地图边长（世界单位）
    public Vector3 worldPosToUIPos(ushort sceneID, Vector3 worldPos, float mapWidth, float mapHeight)
    {
        SceneConfig sceneCfg = Singleton<TableLoader>.Instance.GetRow<SceneConfig>(sceneID);
        // A zero size or missing config returns zero instead of dividing by zero.
        if (sceneCfg == null || sceneCfg.OffsetY == 0f)
            return Vector3.zero;
        // Result is centred on the map: with OffsetX 0, OffsetY 100, mapWidth 200 and worldPos.x
        // 75, x is 75 / 100 * 200 - 100 = 50.
        float x = (worldPos.x - sceneCfg.OffsetX) / sceneCfg.OffsetY * mapWidth - mapWidth * 0.5f;
        float y = (worldPos.z - sceneCfg.OffsetZ) / sceneCfg.OffsetY * mapHeight - mapHeight * 0.5f;
        return new Vector3(x, y, 0f);
    }

    public Quaternion worldDirToUIDir(Quaternion worldDir)
    {
        // Keeps only the yaw, negated, as the z rotation of a UI marker; pitch and roll are
        // dropped.
        return Quaternion.Euler(0f, 0f, -worldDir.eulerAngles.y);
    }

    //======================网络======================
    public void onNetProtocol(int connectionId, CommandCode command, object[] args)
    {
        switch (command)
        {
            case CommandCode.TransScn:
                // args[0] is unboxed as ushort and args[1..3] as float, so the decoder must box
                // exactly those types or the casts throw. No role is passed, so only the scene
                // changes and the existing player is then moved.
                transScene((ushort)args[0], null, null);
                if (m_localPlayer != null)
                {
                    m_localPlayer.m_cachedTransform.position = new Vector3((float)args[1], (float)args[2], (float)args[3]);
                }
                break;
            case CommandCode.RoleDetailInfo:
                // Ready is set only when the detail packet carries the local player's own dbid.
                if (m_localPlayer != null && (PackedDbId)args[0] == m_localPlayer.m_roleInfo.m_dbid)
                {
                    m_localPlayerDataReady = true;
                }
                break;
        }
    }

    public void onLocalProtocol(ResultCode code, object[] args)
    {
    }
}
