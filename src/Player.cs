/*
 * Drives the locally controlled role each frame. It turns joystick, tap, drag and scroll input
 * into movement, selection and camera changes, walks auto-paths that can cross scenes, wanders
 * during GuaJi, and reports the role's position to the server. Update is the hub: after a short
 * spawn grace period it applies joystick motion and advances the path and the wander routine while
 * the role can act, then throttles position reports and moves the camera. Path state is split
 * between this object, which holds the current point and its reached flag, and SceneMng, which
 * holds the remaining points, the completion callback and the tip flag. Start registers the object
 * with UIManager and NetMng, and that registration is what delivers input through onLocalProtocol.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using Game;
using App.Net;
using App.PetPlacement;
using App.Codecs;
using StringResources;
using App.Display;

/// <summary>
/// Registered in Start as both a local event handler and a network event handler through
/// IProtocolHandler. Of the two handlers, only onLocalProtocol does any work.
/// </summary>
public class Player : Role, IProtocolHandler
{
    /// <summary>
    /// Serves as the upper bound of the random wander offset on x and z, and as the distance handed
    /// to GameTime.isAbnormalDis when a wander target is accepted.
    /// </summary>
    public const float AutoFindOffset = 10f;
    public const float HalfUnit = 0.5f;

    /// <summary>
    /// The transform that all camera routines move. Awake fills it from Camera.main when it is left
    /// unset.
    /// </summary>
    public Transform m_cameraFollowed;

	/// <summary>
	/// Orbit distance in the normal follow mode. onScreenScroll changes it and clamps it to the min
	/// and max below.
	/// </summary>
	public float m_cameraDis = 7f;
	public float m_cameraDisMin = 2f;
	public float m_cameraDisMax = 10f;

	/// <summary>
	/// Orbit pitch in degrees, clamped on drag to the min and max below. Start passes all three to
	/// SceneMng.setupCameraPitch by reference, with the bounds 0 and 60.
	/// </summary>
	public float m_cameraPitch = 30f;
	public float m_cameraPitchMin = 0f;
	public float m_cameraPitchMax = 60f;

	/// <summary>
	/// Orbit yaw in degrees for the normal mode. Drag input changes it and wraps it into 0 to 360.
	/// </summary>
	public float m_cameraYaw = 180f;

	/// <summary>
	/// When true, the camera sits behind the role instead of orbiting freely. The follow-back yaw
	/// is then recomputed every frame from the role's facing.
	/// </summary>
	public bool m_cameraFollowBack = false;
	public float m_cameraFollowBackDis = 7f;
	public float m_cameraFollowBackPitch = 15f;
	public float m_cameraFollowBackYaw = 180f;

    /// <summary>
    /// Enables the raycast in updateCamera that pulls the camera in front of geometry between it
    /// and the role.
    /// </summary>
    public bool m_cameraCheckHit = true;

    /// <summary>
    /// Per-axis SmoothDamp velocity carried from frame to frame; both camera modes share it.
    /// </summary>
    private Vector3 m_vSmoothLineVelocity;

    /// <summary>
    /// Normalised world direction set by onJoystickChange. While m_bJoystickMoving is true, Update
    /// moves toward the current position plus this vector.
    /// </summary>
    private Vector3 m_vJoystickMoveDir;
    public bool m_bJoystickMoving = false;

    /// <summary>
    /// Position and logic time of the last cache-move report. updateSvnCacheMove measures its
    /// throttle against these.
    /// </summary>
    private Vector3 m_lastSendCacheMovePos = Vector3.zero;
    private float m_lastSendCacheMoveTime = 0;

    /// <summary>
    /// The collider hit on press. A release counts as a selection only when it hits this same
    /// collider.
    /// </summary>
    private Collider m_curPressCollider;
    private float m_pickupDis = 300f;

    /// <summary>
    /// The current selection. It receives OnSelected messages when the selection changes and is
    /// cleared on entering a fight.
    /// </summary>
    private Collider m_curSelectedCollider;

    /// <summary>
    /// The route point being walked, taken from the front of SceneMng.m_listScenePathPoint. ItemId
    /// holds its scene id, Level holds an npc id or 0, and ModelId holds a transport id or 0.
    /// </summary>
    public PetPlacement2 m_curSubPathPoint;
    /// <summary>
    /// Set once the current point is reached; from then on updatePathFind stops steering toward it.
    /// stopPathFind resets it.
    /// </summary>
    public bool m_reachSubPathPoint;

    /// <summary>
    /// False while a fight-loading screen is up, or while the role is dead and not reviving. It
    /// gates movement, pathing, wandering, trigger handling and the movement branch of position
    /// reports.
    /// </summary>
    public bool m_couldOperating
    {
        get
        {
            if (UILoading.instance.isFightLoading)
            {
                return false;
            }
            if (m_roleInfo.IsDieState() && !m_roleInfo.IsRevive())
            {
                return false;
            }
            return true;
        }
    }



    protected override void Awake()
    {
        base.Awake();
        
        gameObject.layer = 17;

        // Unity sends trigger callbacks only when one of the two colliders has a Rigidbody. Making
        // it kinematic without gravity keeps physics from moving the role.
        Rigidbody rigid = gameObject.AddComponent<Rigidbody>();
        rigid.useGravity = false;
        rigid.isKinematic = true;

        if (null == m_cameraFollowed && null != Camera.main)
        {
            m_cameraFollowed = Camera.main.transform;
        }
        // Every camera routine dereferences m_cameraFollowed, so without a camera the component
        // disables itself, which also stops Update.
        if (null == m_cameraFollowed)
        {
            Log.LogInfo(Rate.Base, LanguageBase.lbPlayer0001);
            enabled = false;
        }
    }

    protected override void Start()
    {
        base.Start();

        UIManager.instance.regeditLocalEvent(this);
        NetMng.instance.regeditNetEvent(this);

        // The route lives on SceneMng, so a route started before this player existed is announced
        // again here.
        showScenePathText();

        SceneMng.instance.setupCameraPitch(ref m_cameraPitch, ref m_cameraPitchMin, ref m_cameraPitchMax, 0f, 60f);
    }

    protected override void Update()
    {
        base.Update();

        // For the first half second after m_createTime nothing below runs: no movement, no
        // position reports and no camera follow.
        if (GameTime.time - m_createTime < 0.5f) { return; }

        if (m_couldOperating)
        {
            if (m_bJoystickMoving)
            {
                // The joystick direction is unit length, so each frame targets a point one unit
                // ahead of the role.
                moveToWithNet(m_cachedTransform.position + m_vJoystickMoveDir);
            }

            updatePathFind();
            updateAutoFindMonster();
        }

        // Runs even when the role cannot act. Only the movement branch inside checks
        // m_couldOperating, so the periodic fallback report still goes out.
        updateSvnCacheMove();

        // 角度和距离在播剧情战斗中不允许改变
        if (!UILoading.instance.isFightLoading)
        {
            if (m_cameraFollowBack)
            {
                updateCameraFollowingBack();
            }
            else
            {
                updateCameraFollowing();
            }
        }
    }

    /// <summary>
    /// Cancels ongoing actions selectively; every flag defaults to true. findNpc and findScene pass
    /// false for avoid-enemy, so a running avoid-enemy mode survives and beginAvoidEnemy then sends
    /// nothing.
    /// </summary>
    public void clearCurAction(bool joystickMove = true, bool pathFind = true, bool roleInfoGuaJi = true, bool roleInfoAvoidEnemy = true)
    {
        if (joystickMove) { m_bJoystickMoving = false; }
        if (pathFind) { stopPathFind(); }
        if (roleInfoGuaJi) { stopGuaiJi(); }
        if (roleInfoAvoidEnemy) { stopAvoidEnemy(); }
    }

    /// <summary>
    /// Places the camera directly at its target placement, with no smoothing and no obstacle check,
    /// so it lands at once instead of over several frames.
    /// </summary>
    public void forceResetCamera()
    {
        if (m_cameraFollowBack)
        {
            Vector3 targetPos = m_cachedTransform.position;
            targetPos.y += height;

            // Behind the role is opposite its facing. For example, a role at yaw 270 gives 270 +
            // 180 = 450, which wraps to 90.
            m_cameraFollowBackYaw = Mathf.Repeat(m_cachedTransform.rotation.eulerAngles.y + 180f, 360f);

            m_cameraFollowed.position = targetPos + GameTime.rDir(m_cameraFollowBackYaw, m_cameraFollowBackPitch, m_cameraFollowBackDis);
            m_cameraFollowed.LookAt(targetPos);
        }
        else
        {
            Vector3 targetPos = m_cachedTransform.position;
            targetPos.y += height;
            m_cameraFollowed.position = targetPos + GameTime.rDir(m_cameraYaw, m_cameraPitch, m_cameraDis);
            m_cameraFollowed.LookAt(targetPos);
        }
    }

    /// <summary>
    /// Aims one role height above the feet and offsets by yaw, pitch and distance, then leaves the
    /// actual move to updateCamera.
    /// </summary>
    private void updateCameraFollowing()
    {
        Vector3 targetPos = m_cachedTransform.position;
        targetPos.y += height;

        Vector3 cameraLocalPos = m_cameraFollowed.localPosition;

        Vector3 cameraNewLocalPos = targetPos + GameTime.rDir(m_cameraYaw, m_cameraPitch, m_cameraDis);

        updateCamera(targetPos, cameraLocalPos, cameraNewLocalPos);
    }

    /// <summary>
    /// Differs from updateCameraFollowing only in that the yaw comes from the role's rotation each
    /// frame, so the camera swings round as the role turns.
    /// </summary>
    private void updateCameraFollowingBack()
    {
        Vector3 targetPos = m_cachedTransform.position;
        targetPos.y += height;

        m_cameraFollowBackYaw = Mathf.Repeat(m_cachedTransform.rotation.eulerAngles.y + 180f, 360f);

        Vector3 cameraLocalPos = m_cameraFollowed.localPosition;

        Vector3 cameraNewLocalPos = targetPos + GameTime.rDir(m_cameraFollowBackYaw, m_cameraFollowBackPitch, m_cameraFollowBackDis);

        updateCamera(targetPos, cameraLocalPos, cameraNewLocalPos);
    }

    /// <summary>
    /// Moves the camera one SmoothDamp step toward the wanted position, or toward an obstruction
    /// point if something lies in between, and keeps it looking at the head point. Within 0.01 of
    /// the wanted position nothing changes, including the look direction.
    /// </summary>
    private void updateCamera(Vector3 targetPos, Vector3 cameraLocalPos, Vector3 cameraNewLocalPos)
    {
        if (!GameTime.isSame(cameraNewLocalPos, cameraLocalPos, 0.01f))
        {
            Vector3 target = targetPos;
            // The obstruction ray starts half a role height above the feet, not at the head point.
            target.y -= height * 0.5f;
            Vector3 dir = cameraNewLocalPos - target;
            float dis = Vector3.Distance(cameraNewLocalPos, target);

            RaycastHit hit;
            // The ray length equals the distance to the wanted position, so only geometry between
            // the role and the camera can block it. The numeric mask decides which layers count.
            if (m_cameraCheckHit && Physics.Raycast(target, dir, out hit, dis, 6144))
            {
                // Puts the camera 30 percent of the way back from the hit toward the role. For
                // example, a hit 5 units from the ray start places the camera 3.5 units from it.
                Vector3 hitPoint = Vector3.Lerp(hit.point, target, 0.3f);
                m_cameraFollowed.localPosition = new Vector3(GameTime.SmoothDamp(cameraLocalPos.x, hitPoint.x, ref m_vSmoothLineVelocity.x, GameTime.SmoothTime),
                    GameTime.SmoothDamp(cameraLocalPos.y, hitPoint.y, ref m_vSmoothLineVelocity.y, GameTime.SmoothTime),
                    GameTime.SmoothDamp(cameraLocalPos.z, hitPoint.z, ref m_vSmoothLineVelocity.z, GameTime.SmoothTime));
            }
            else
            {
                m_cameraFollowed.localPosition = new Vector3(GameTime.SmoothDamp(cameraLocalPos.x, cameraNewLocalPos.x, ref m_vSmoothLineVelocity.x, GameTime.SmoothTime),
                    GameTime.SmoothDamp(cameraLocalPos.y, cameraNewLocalPos.y, ref m_vSmoothLineVelocity.y, GameTime.SmoothTime),
                    GameTime.SmoothDamp(cameraLocalPos.z, cameraNewLocalPos.z, ref m_vSmoothLineVelocity.z, GameTime.SmoothTime));
            }
            
            m_cameraFollowed.LookAt(targetPos);
        }
    }

    /// <summary>
    /// Reports position with a two-level throttle. While navigating and able to act, a report goes
    /// out once AOIMng.UpdateDelay has passed and the role has moved beyond AOIMng.MinWeight.
    /// Otherwise one goes out after AOIMng.ReleaseDelay regardless. Each send stores the time and
    /// position, restarting both timers.
    /// </summary>
    private void updateSvnCacheMove()
    {
        float delay = GameTime.logicTime - m_lastSendCacheMoveTime;
        if (delay > AOIMng.UpdateDelay && isNavMoving && m_couldOperating)
        {
            Vector3 myPos = m_cachedTransform.position;
            if (!GameTime.isSame(myPos, m_lastSendCacheMovePos, AOIMng.MinWeight))
            {
                m_lastSendCacheMoveTime = GameTime.logicTime;
                m_lastSendCacheMovePos = myPos;
                NetMng.instance.m_tcpSession.Send(CommandCode.C2GS_RQST_CACHE_MOVE, new object[] { NetMng.instance.CurServerTime32, m_lastSendCacheMovePos.x, m_lastSendCacheMovePos.y, m_lastSendCacheMovePos.z });
                // Returning keeps the fallback branch from sending a second report in the same
                // call.
                return;
            }
        }
        if (delay > AOIMng.ReleaseDelay)
        {
            m_lastSendCacheMoveTime = GameTime.logicTime;
            m_lastSendCacheMovePos = m_cachedTransform.position;
            NetMng.instance.m_tcpSession.Send(CommandCode.C2GS_RQST_CACHE_MOVE, new object[] { NetMng.instance.CurServerTime32, m_lastSendCacheMovePos.x, m_lastSendCacheMovePos.y, m_lastSendCacheMovePos.z });
        }
    }

    /// <summary>
    /// Lets other code trigger the same throttled report outside this object's Update.
    /// </summary>
    public void updateSvnCacheMoveExternal()
    {
        updateSvnCacheMove();
    }



    /// <summary>
    /// GuaJi wander state: the time of the last retarget, the anchor saved when GuaJi starts, and
    /// the position seen on the previous frame.
    /// </summary>
    private float m_autoFindMonsterLastTime = 0;
    public Vector3 m_autoFindMonsterStartPos = Vector3.zero;
    private Vector3 m_autoFindMonsterLastPos = Vector3.zero;


    /// <summary>
    /// While in GuaJi, picks a new target only when the role has not moved since last frame (within
    /// 0.005) and at least half a second has passed since the last pick. So it moves on after
    /// arriving or when stuck.
    /// </summary>
    private void updateAutoFindMonster()
    {
        if (m_roleInfo.IsRoleInfoGuaJiState())
        {
            Vector3 cachedPos = m_cachedTransform.position;
            if (GameTime.isSame(cachedPos, m_autoFindMonsterLastPos, 0.005f) && GameTime.logicTime - m_autoFindMonsterLastTime > 0.5f)
            {
                m_autoFindMonsterLastTime = GameTime.logicTime;

                Vector3 randomPos = new Vector3(0, m_autoFindMonsterStartPos.y, 0);
                // Tries up to 20 random x and z offsets in the range -10 to +10 around the anchor,
                // keeping the anchor's y. The first candidate for which isAbnormalDis returns
                // false is used; if none passes, the last candidate is used anyway.
                for (int i = 0; i < 20; ++i)
                {
                    randomPos.x = m_autoFindMonsterStartPos.x + UnityEngine.Random.Range(-10f, AutoFindOffset);
                    randomPos.z = m_autoFindMonsterStartPos.z + UnityEngine.Random.Range(-10f, AutoFindOffset);
                    if (!GameTime.isAbnormalDis(cachedPos, randomPos, AutoFindOffset))
                    {
                        break;
                    }
                }

                moveToWithNet(randomPos);
            }
            // Updated every GuaJi frame, so the still-check compares consecutive frames.
            m_autoFindMonsterLastPos = cachedPos;
        }
    }

    /// <summary>
    /// Entering GuaJi clears other actions, sets the flag and anchors the wander at the current
    /// position. Calling it while already in GuaJi only shows a tip, with a default text when none
    /// is given. It is refused when the role cannot act, and any active avoid-enemy mode is
    /// stopped.
    /// </summary>
    public bool beginGuaiJi(string text = null)
    {
        if (!m_couldOperating)
        {
            Text2DMng.instance.addText2DTip(LanguageBase.lbPlayer0002, 28f);
            return false;
        }

        if (!m_roleInfo.IsRoleInfoGuaJiState())
        {
            clearCurAction();

            // UpdateFlags takes the flag to set first and the flag to clear second, as the paired
            // start and stop calls in this class show.
            Singleton<SceneRoleManager>.instance.GetRoleEntry(m_roleInfo.roleKey, true).UpdateFlags(Mode2.GuaJi, Mode2.None);
            m_autoFindMonsterStartPos = m_cachedTransform.position;
            m_autoFindMonsterLastPos = m_autoFindMonsterStartPos;
        }
        else if (string.IsNullOrEmpty(text))
        {
            text = LanguageBase.lbPlayer0003;
        }

        if (IBaseUI<UIShare>.isSimpleShow())
        {
            UIShare.instance.refreshCheckGuaiJi();
        }

        if (m_roleInfo.IsRoleInfoAvoidEnemyState())
        {
            stopAvoidEnemy();
        }

        Text2DMng.instance.addText2DTip(text, 32f);

        return true;
    }

    /// <summary>
    /// Clears the flag only if it is set, but unticks the UI checkbox whenever the shared UI is
    /// showing.
    /// </summary>
    public void stopGuaiJi()
    {
        if (m_roleInfo.IsRoleInfoGuaJiState())
        {
            Singleton<SceneRoleManager>.instance.GetRoleEntry(m_roleInfo.roleKey, true).UpdateFlags(Mode2.None, Mode2.GuaJi);
        }

        if (IBaseUI<UIShare>.isSimpleShow())
        {
            UIShare.instance.m_checkGuaiJi.setChecked(false, false);
        }
    }

    /// <summary>
    /// Ends GuaJi once the remaining GuaJi time is exactly zero.
    /// </summary>
    public void checkGuaiJiDue()
    {
        if (m_roleInfo.GuaJiTime() == 0)
        {
            stopGuaiJi();
        }
    }

    /// <summary>
    /// Refused while in GuaJi. Otherwise it sends the start request only if the mode is not already
    /// on. This method does not change the role's state itself.
    /// </summary>
    public bool beginAvoidEnemy()
    {
        if (m_roleInfo.IsRoleInfoGuaJiState())
        {
            Text2DMng.instance.addText2DTip(LanguageBase.lbPlayer0004, 28f);
            return false;
        }

        if (!m_roleInfo.IsRoleInfoAvoidEnemyState())
        {
            NetMng.instance.m_tcpSession.Send(CommandCode.C2GS_QCK_KEY_OPERAT, new object[] { NetMng.instance.CurServerTime32, (byte)5, (byte)3, (UInt16)1 });
        }

        return true;
    }

    public void stopAvoidEnemy()
    {
        if (m_roleInfo.IsRoleInfoAvoidEnemyState())
        {
            // Differs from the start request only in its second field.
            NetMng.instance.m_tcpSession.Send(CommandCode.C2GS_QCK_KEY_OPERAT, new object[] { NetMng.instance.CurServerTime32, (byte)6, (byte)3, (UInt16)1 });
        }
    }



    /// <summary>
    /// Per-frame step of the auto-path. It takes the next point when none is active and drops
    /// everything if that point's scene is not the current one. Otherwise it steers toward the
    /// point and marks it reached, then syncs the XunLu flag.
    /// </summary>
    private void updatePathFind()
    {
        if (null == m_navMeshAgent) 
        {
            Log.LogInfo(Rate.Base, LanguageBase.lbPlayer0005);
            return; 
        }

        // 取自动路径中未完成的路点
        if (null == m_curSubPathPoint && null != SceneMng.instance.m_listScenePathPoint)
        {
            // The list is kept either null or non-empty, because it is nulled as soon as its last
            // entry is taken. So index 0 exists whenever the list is not null.
            m_curSubPathPoint = SceneMng.instance.m_listScenePathPoint[0];
            SceneMng.instance.m_listScenePathPoint.RemoveAt(0);
            if (SceneMng.instance.m_listScenePathPoint.Count == 0)
            {
                SceneMng.instance.m_listScenePathPoint = null;
            }
        }

        // 有未完成的路点走 
        if (m_curSubPathPoint != null && !m_reachSubPathPoint)
        {
            // 路点如果不是当前场景，当前行为全部清空
            if (m_curSubPathPoint.ItemId != SceneMng.instance.m_curSceneID)
            {
                // Through clearCurAction, this drops the route together with GuaJi and
                // avoid-enemy.
                clearCurAction();
            }
            else
            {
                // 路点如果是当前场景了，就可以寻了
                Vector3 curMyPos = m_cachedTransform.position;
                // 目标点是npc
                if (m_curSubPathPoint.Level != 0)
                {
                    NpcEntry npcEntry = Singleton<SceneNpcManager>.instance.GetOrCreateNpc(m_curSubPathPoint.Level, false);
                    if (null != npcEntry)
                    {
                        // Uses the live NPC position when the component exists, otherwise the
                        // spawn position. The role can head there before the NPC is instantiated,
                        // but arrival still requires the component.
                        Vector3 curNpcPos = null != npcEntry.NpcComponent ? npcEntry.NpcComponent.m_cachedTransform.position : npcEntry.SpawnData.fpos;
                        // Transport NPCs need the role within 0.5 units; ordinary NPCs accept 4.
                        if (npcEntry.SpawnData.isTransport())
                        {
                            if (GameTime.isSame(curMyPos, curNpcPos, 0.5f))
                            {
                                if (null != npcEntry.NpcComponent)
                                {
                                    m_reachSubPathPoint = true;
                                    if (m_curSubPathPoint.ModelId != 0)
                                    {
                                        // 需要传送
                                        SceneMng.instance.requestTransScene(m_curSubPathPoint.Level, m_curSubPathPoint.ModelId);
                                    }
                                }
                            }
                            else
                            {
                                // Aims 0.3 units from the NPC on the role's side, flattened to the
                                // ground plane. That distance lies inside the 0.5 arrival radius,
                                // so reaching it counts as arriving.
                                Vector3 dir = curMyPos - curNpcPos;
                                dir.y = 0f;
                                dir.Normalize();
                                moveToWithNet(curNpcPos + dir * 0.3f);
                            }
                        }
                        else if (GameTime.isSame(curMyPos, curNpcPos, 4f))
                        {
                            if (null != npcEntry.NpcComponent)
                            {
                                m_reachSubPathPoint = true;
                                if (m_curSubPathPoint.ModelId != 0)
                                {
                                    // 需要传送
                                    SceneMng.instance.requestTransScene(m_curSubPathPoint.Level, m_curSubPathPoint.ModelId);
                                }
                                else
                                {
                                    // 原地等待对话
                                    faceTo(curNpcPos);
                                    // Role and NPC face each other before the talk window opens
                                    // for that NPC.
                                    npcEntry.NpcComponent.faceTo(curMyPos);
                                    IBaseUI<UINpcTalk>.simpleShow(npcEntry.NpcComponent, (UInt16)0, true);
                                }
                            }
                        }
                        else
                        {
                            Vector3 dir = curMyPos - curNpcPos;
                            dir.y = 0f;
                            dir.Normalize();
                            // The target is 2 units short on the role's side, inside the 4-unit
                            // radius, so the talk opens on a later frame.
                            moveToWithNet(curNpcPos + dir * 2f);
                        }
                    }
                }
                else
                {
                    // 只有坐标点
                    if (GameTime.isSame(curMyPos, m_curSubPathPoint.Position, 2f))
                    {
                        //这个坐标点之前就到达了（可能玩家自己跑到附近了 但是还没有到达NPCTRIGGER，所以导致NPCTRIGGER没散发事件过来）
                        m_reachSubPathPoint = true;
                    }
                    else
                    {
                        // Plain coordinate points count as reached within 2 units.
                        moveToWithNet(m_curSubPathPoint.Position);
                    }
                }

                // 调用整体寻路完成任务
                if (m_reachSubPathPoint && null == SceneMng.instance.m_listScenePathPoint && null != SceneMng.instance.m_pathFindCallBackObj)
                {
                    // The enclosing check requires an unreached point, so this fires only on the
                    // frame the final point is reached. A missing receiver is tolerated.
                    SceneMng.instance.m_pathFindCallBackObj.SendMessage(SceneMng.instance.m_pathFindCallBackFun, SceneMng.instance.m_pathFindCallBackParam, SendMessageOptions.DontRequireReceiver);
                }
            }
        }

        // Touches the XunLu flag only when it disagrees with whether an unreached point exists.
        if (m_curSubPathPoint != null && !m_reachSubPathPoint)
        {
            if (!m_roleInfo.IsRoleInfoXunLuState())
            {
                Singleton<SceneRoleManager>.instance.GetRoleEntry(m_roleInfo.roleKey, true).UpdateFlags(Mode2.XunLu, Mode2.None);
            }
        }
        else
        {
            if (m_roleInfo.IsRoleInfoXunLuState())
            {
                Singleton<SceneRoleManager>.instance.GetRoleEntry(m_roleInfo.roleKey, true).UpdateFlags(Mode2.None, Mode2.XunLu);
            }
        }
    }



    // 寻npcId
    public void findNpc(UInt16 npcId, GameObject resultObj = null, string resultFun = "", object param = null, bool showTip = true)
    {
        // Clears movement, path and GuaJi but leaves avoid-enemy running.
        clearCurAction(true, true, true, false);

        // The row keyed by the npc id supplies the NPC's map and the position to walk to. An
        // unknown id stops here, after the clearing.
        MissionTemplate npcInfo = Singleton<TableLoader>.instance.GetRow<MissionTemplate>(npcId);
        if (null == npcInfo) { return; }

        SceneMng.instance.m_listScenePathPoint = scenePathFind(SceneMng.instance.m_curSceneID, npcInfo.mapId, npcInfo.playerPos);

        if (null != SceneMng.instance.m_listScenePathPoint)
        {
            // The last point is the coordinate point in the target scene. Giving it the npc id
            // makes updatePathFind treat it as an NPC point; with ModelId 0, arrival opens the
            // talk window.
            SceneMng.instance.m_listScenePathPoint[SceneMng.instance.m_listScenePathPoint.Count - 1].Level = npcId;
            SceneMng.instance.m_pathFindCallBackObj = resultObj;
            SceneMng.instance.m_pathFindCallBackFun = resultFun;
            SceneMng.instance.m_pathFindCallBackParam = param;
            SceneMng.instance.m_showPathFindTip = showTip;
            showScenePathText();
            beginAvoidEnemy();
        }
    }

    // 寻sceneId的某个坐标
    public void findScene(UInt16 sceneId, Vector3 pos, GameObject resultObj = null, string resultFun = "", object param = null, bool showTip = true)
    {
        // Same flow as findNpc, but the final point keeps Level 0, so arrival uses the 2-unit
        // radius and opens no talk.
        clearCurAction(true, true, true, false);

        SceneMng.instance.m_listScenePathPoint = scenePathFind(SceneMng.instance.m_curSceneID, sceneId, pos);

        if (null != SceneMng.instance.m_listScenePathPoint)
        {
            SceneMng.instance.m_pathFindCallBackObj = resultObj;
            SceneMng.instance.m_pathFindCallBackFun = resultFun;
            SceneMng.instance.m_pathFindCallBackParam = param;
            SceneMng.instance.m_showPathFindTip = showTip;
            showScenePathText();
            beginAvoidEnemy();
        }
    }

    /// <summary>
    /// Clears the callback object but leaves the method name, parameter and tip flag, which the
    /// next findNpc or findScene overwrites.
    /// </summary>
    public void stopPathFind()
    {
        m_curSubPathPoint = null;
        m_reachSubPathPoint = false;

        SceneMng.instance.m_listScenePathPoint = null;
        SceneMng.instance.m_pathFindCallBackObj = null;
    }

    private void showScenePathText()
    {
        // Shown only for routes with more than one point, that is, routes that cross scenes, and
        // only when tips are on.
        if (SceneMng.instance.m_showPathFindTip && null != SceneMng.instance.m_listScenePathPoint && SceneMng.instance.m_listScenePathPoint.Count > 1)
        {
            UIMsgbox.instance.reset();
            UIMsgbox.instance.style = UIMsgbox.MsgboxStyle.ONE_OK_BTN;
            UIMsgbox.instance.strContent = generateScenePathText();
            UIMsgbox.instance.monopolize = false;
            UIMsgbox.instance.contentLeft = false;
            UIMsgbox.instance.contentLineWidth = 0;
            UIMsgbox.instance.contentFontSize = 22;
            UIMsgbox.instance.destoryWhenLoading = true;
            IBaseUI<UIMsgbox>.simpleShow();
        }
    }

    /// <summary>
    /// The lead line names the first point's NPC. Each later point adds a line chosen by its kind:
    /// NPC with a transport, NPC without one, or plain coordinate with x and z truncated to
    /// integers.
    /// </summary>
    private string generateScenePathText()
    {
        string text = string.Empty;
        PetPlacement2 scenePathPoint = SceneMng.instance.m_listScenePathPoint[0];
        MissionTemplate npcInfo = Singleton<TableLoader>.instance.GetRow<MissionTemplate>(scenePathPoint.Level);
        SceneConfig sceneInfo = Singleton<TableLoader>.instance.GetRow<SceneConfig>(scenePathPoint.ItemId);
        text += string.Format(LanguageBase.lbPlayer0006, npcInfo.name());
        for (int i = 1, iend = SceneMng.instance.m_listScenePathPoint.Count; i < iend; ++i)
        {
            scenePathPoint = SceneMng.instance.m_listScenePathPoint[i];
            sceneInfo = Singleton<TableLoader>.instance.GetRow<SceneConfig>(scenePathPoint.ItemId);
            if (scenePathPoint.Level != 0)
            {
                npcInfo = Singleton<TableLoader>.instance.GetRow<MissionTemplate>(scenePathPoint.Level);
                if (scenePathPoint.ModelId != 0)
                {
                    text += string.Format(LanguageBase.lbPlayer0008, sceneInfo.name, npcInfo.name());
                }
                else
                {
                    text += string.Format(LanguageBase.lbPlayer0007, sceneInfo.name, npcInfo.name());
                }
            }
            else
            {
                text += string.Format(LanguageBase.lbPlayer0009, sceneInfo.name, (int)scenePathPoint.Position.x, (int)scenePathPoint.Position.z);
            }
        }
        return text;
    }

    /// <summary>
    /// Breadth-first search over scenes linked by transport NPCs. Each open entry pairs a scene id
    /// with the points walked so far, and the entry with the fewest points is expanded next. When
    /// an open entry is the target scene, a final coordinate point is appended and that entry's
    /// list is returned.
    /// </summary>
    private List<PetPlacement2> scenePathFind(UInt16 sceneId, UInt16 targetSceneId, Vector3 targetPos)
    {
        List<PlacementGroup> oepnSet = new List<PlacementGroup>();
        List<UInt16> closeSet = new List<UInt16>();

        PetPlacement2 subPathPoint = null;
        PlacementGroup insertClose = new PlacementGroup();
        insertClose.GroupId = sceneId;
        // The start entry has no points, so a target in the current scene yields a single
        // coordinate point.
        oepnSet.Add(insertClose);

        while (oepnSet.Count > 0)
        {
            int shortestCount = 999999;
            PlacementGroup closeSet0 = null;
            foreach(var pc in oepnSet)
            {
                // Example: from scene A to scene C through B, the result is the A-to-B transport
                // point in A, then the B-to-C transport point in B, then targetPos in C.
                if (pc.GroupId == targetSceneId)
                {
                    subPathPoint = new PetPlacement2();
                    subPathPoint.ItemId = pc.GroupId;
                    subPathPoint.Position = targetPos;
                    pc.Placements.Add(subPathPoint);
                    return pc.Placements;
                }
                
                int curCount = pc.Placements.Count;
                if (curCount < shortestCount)
                {
                    shortestCount = curCount;
                    closeSet0 = pc;
                }
            }
            oepnSet.Remove(closeSet0);
            closeSet.Add(closeSet0.GroupId);

            SceneConfig mapInfo = Singleton<TableLoader>.instance.GetRow<SceneConfig>(closeSet0.GroupId);
            foreach(MissionTemplate child in mapInfo.m_transNpcs)
            {
                foreach(UInt16 subChild in child.transIds())
                {
                    TransControl transInfo = Singleton<TableLoader>.instance.GetRow<TransControl>(subChild);
                    // Destinations already expanded are skipped, which stops the search from
                    // cycling between linked scenes. A scene may still be queued more than once
                    // before it is expanded.
                    if (closeSet.Contains(transInfo.target_id))
                    {
                        continue;
                    }
                    else
                    {
                        subPathPoint = new PetPlacement2();
                        subPathPoint.ModelId = subChild;
                        subPathPoint.ItemId = closeSet0.GroupId;
                        subPathPoint.Level = child.npcId;
                        PlacementGroup sePathNode = new PlacementGroup();
                        sePathNode.GroupId = transInfo.target_id;
                        sePathNode.Placements.AddRange(closeSet0.Placements);
                        // Each new entry copies its parent's points, so no two routes share a
                        // list.
                        sePathNode.Placements.Add(subPathPoint);
                        oepnSet.Add(sePathNode);
                    }
                }
            }
        }
        // Reached when every reachable scene has been expanded without meeting the target.
        Text2DMng.instance.addText2DTip(LanguageBase.lbPlayer0010, 28f);
        return null;
    }



    /// <summary>
    /// Buys restore items for HP, then MP, whenever a fraction falls below its threshold; the
    /// default of 1 means any loss. The template in bag slot 0 (HP) or slot 1 (MP) gives a flat
    /// plus percent gain and a gold cost per unit. The count covers the whole missing amount,
    /// capped by gold.
    /// </summary>
    public void autoRestoreHpMp(float hpPercent = 1f, float mpPercent = 1f)
    {
		uint cur_hp = m_roleInfo.curAttrVal.val_hp;
		uint max_hp = m_roleInfo.curAttrVal.val_max_hp();
		uint cur_mp = m_roleInfo.curAttrVal.val_mp;
		uint max_mp = m_roleInfo.curAttrVal.val_max_mp();
		
		uint needHP = max_hp - cur_hp;
		uint needMP = max_mp -cur_mp;
		
		float becomeValBy1;
		int becomeVal0, becomeVal1;
		int needCostCurConsume;
		// Local gold copy; the HP purchase reduces it, so the MP purchase only sees what remains.
		uint curConsume = Singleton<BagManager>.instance.Gold;

        if (GameTime.getFraction(cur_hp, max_hp) < hpPercent)
        {
            ItemInstance trafficInfo00 = Singleton<BagManager>.instance.GetSlot(0);
            if (null != trafficInfo00)
            {
                ItemTemplate mapDataInfo = Singleton<TableLoader>.instance.GetRow<ItemTemplate>(trafficInfo00.templateId);

                mapDataInfo.getEffectAttr(Frame.Hp, out becomeVal0, out becomeVal1);

                // Example: max HP 1000, flat 100 and percent 10 give 100 + 10 * 0.01 * 1000 = 200
                // per unit. Missing 600 HP then needs CeilToInt(600 / 200) = 3 units.
                becomeValBy1 = becomeVal0 + becomeVal1 * 0.01f * max_hp;

                needCostCurConsume = Mathf.CeilToInt(needHP / becomeValBy1);

                if (needCostCurConsume > 0)
                {
                    mapDataInfo.getConsumeAttr(Frame.Quantity, out becomeVal0, out becomeVal1);
                    becomeVal0 = Mathf.Abs(becomeVal0);

                    // Example: 3 units at 50 gold need 150. With only 120 gold, the count drops to
                    // 120 / 50 = 2.
                    if (becomeVal0 * needCostCurConsume > curConsume)
                    {
                        needCostCurConsume = (int)(curConsume / becomeVal0);
                        if (needCostCurConsume <= 0)
                        {
                            Text2DMng.instance.addText2DTip(string.Format(LanguageBase.lbPlayer0011, Singleton<BagManager>.instance.GetCurrencyName(Priority2.Gold)), 28f);
                            // Returning here also skips the MP check.
                            return;
                        }
                    }

					curConsume -= (uint)(needCostCurConsume * becomeVal0);

					// The third field is 0 in this HP branch and 1 in the MP branch; the last
					// field is the unit count.
					NetMng.instance.m_tcpSession.Send(CommandCode.C2GS_QCK_KEY_OPERAT, new object[] { NetMng.instance.CurServerTime32, 
					                               (byte)1, 
					                               (byte)0, 
					                               (UInt16)needCostCurConsume });
                }
            }
        }

        if (GameTime.getFraction(cur_mp, max_mp) < mpPercent)
        {
            ItemInstance trafficInfo01 = Singleton<BagManager>.instance.GetSlot(1);
            if (null != trafficInfo01)
            {
                ItemTemplate mapDataInfo = Singleton<TableLoader>.instance.GetRow<ItemTemplate>(trafficInfo01.templateId);

                mapDataInfo.getEffectAttr(Frame.Mp, out becomeVal0, out becomeVal1);

                becomeValBy1 = becomeVal0 + becomeVal1 * 0.01f * max_mp;

                needCostCurConsume = Mathf.CeilToInt(needMP / becomeValBy1);
                
                if (needCostCurConsume > 0)
                {
                    mapDataInfo.getConsumeAttr(Frame.Quantity, out becomeVal0, out becomeVal1);
                    becomeVal0 = Mathf.Abs(becomeVal0);
                    
                    if (becomeVal0 * needCostCurConsume > curConsume)
                    {
                        needCostCurConsume = (int)(curConsume / becomeVal0);
                        if (needCostCurConsume <= 0)
                        {
                            Text2DMng.instance.addText2DTip(string.Format(LanguageBase.lbPlayer0011, Singleton<BagManager>.instance.GetCurrencyName(Priority2.Gold)), 28f);
                            return;
                        }
                    }
                    
                    curConsume -= (uint)(needCostCurConsume * becomeVal0);
                    
                    NetMng.instance.m_tcpSession.Send(CommandCode.C2GS_QCK_KEY_OPERAT, new object[] { NetMng.instance.CurServerTime32, 
					                               (byte)1, 
					                               (byte)1, 
					                               (UInt16)needCostCurConsume });
                }
            }
        }
    }



    /// <summary>
    /// Handles a completed tap. Triggers and layer 12 are ignored. The previous selection gets
    /// OnSelected(false) when the selection changes, and the new one gets OnSelected(true). Layer
    /// 10 routes to the NPC's findNpc; layer 9 opens the role name menu. Every case except the
    /// layer 10 one ends by clearing current actions. The extra params are not read.
    /// </summary>
    private void selectCollider(Collider collider, params object[] param)
    {
		if (collider != null && collider.isTrigger)
			return; // don't select a trigger by accident

        // -1 means no collider and matches none of the layer checks, so a null tap just deselects
        // and clears.
        int layer = null != collider ? collider.gameObject.layer : -1;

        if (layer == 12) { return; }

        if (collider != m_curSelectedCollider)
        {
            if (null != m_curSelectedCollider)
            {
                m_curSelectedCollider.SendMessage(MethodNameValue.OnSelected, false, SendMessageOptions.DontRequireReceiver);
            }
        }

        // Select the object, otherwise, deselect
        m_curSelectedCollider = collider;
        if (m_curSelectedCollider != null)
        {
            m_curSelectedCollider.SendMessage(MethodNameValue.OnSelected, true, SendMessageOptions.DontRequireReceiver);
        }

        if (layer == 10)
        {
            Npc npc = m_curSelectedCollider.GetComponent<Npc>();
            if (null != npc)
            {
                findNpc(npc.m_npcInfo.npcInfo.npcId, null, string.Empty, null, false);
            }
            else
            {
                Log.LogInfo(Rate.Error, string.Format(LanguageBase.lbPlayer0012, m_curSelectedCollider.name));
            }
            // findNpc has already cleared actions, so the final clearCurAction is skipped.
            return;
        }
        else if (layer == 9)
        {
            Role role = m_curSelectedCollider.GetComponent<Role>();
            if (null != role)
            {
                if (IBaseUI<UIShare>.isSimpleShow())
                {
                    UIShare.instance.popRoleNameMenus(role.m_roleInfo.name, role.m_roleInfo.roleKey);
                }
            }
            else
            {
                Log.LogInfo(Rate.Error, string.Format(LanguageBase.lbPlayer0013, m_curSelectedCollider.name));
            }
        }

        clearCurAction();
    }



    /// <summary>
    /// Sets the fight flag, stops joystick motion, deselects with OnSelected(false) and halts
    /// movement. endFightClear only removes the flag.
    /// </summary>
    public void enterFightClear()
    {
        Singleton<SceneRoleManager>.instance.GetRoleEntry(m_roleInfo.roleKey, true).UpdateFlags(Mode2.InFight, Mode2.None);
        m_bJoystickMoving = false;
        if (null != m_curSelectedCollider)
        {
            m_curSelectedCollider.SendMessage(MethodNameValue.OnSelected, false, SendMessageOptions.DontRequireReceiver);
            m_curSelectedCollider = null;
        }
        stopMove();
    }

    public void endFightClear()
    {
        Singleton<SceneRoleManager>.instance.GetRoleEntry(m_roleInfo.roleKey, true).UpdateFlags(Mode2.None, Mode2.InFight);
    }

    public void onNetProtocol(int operat, CommandCode protocolId, object[] param)
    {

    }

    public void onLocalProtocol(ResultCode msg_id, object[] param)
    {
        // Each param array must hold exactly the types cast here. Scene input is ignored unless
        // SceneMng reports the local player active, while equipment changes always go through.
        switch (msg_id)
        {
            case ResultCode.SCENE_PICK_PRESS:
                if (SceneMng.instance.m_localPlayerActive)
                {
                    onPickPress((Vector2)param[0], (int)param[1]);
                }
                break;
            case ResultCode.SCENE_PICK_RELEASE:
                if (SceneMng.instance.m_localPlayerActive)
                {
                    onPickRelease((Vector2)param[0], (int)param[1]);
                }
                break;
            case ResultCode.SCENE_PICK_SCROLL:
                if (SceneMng.instance.m_localPlayerActive)
                {
                    onScreenScroll((float)param[0]);
                }
                break;
            case ResultCode.SCENE_PINCH_DRAG:
                if (SceneMng.instance.m_localPlayerActive)
                {
                    onScreenDrag((Vector2)param[0]);
                }
                break;
            case ResultCode.PLAYER_EQUIP_CHANGE:
                onEquipChange((byte)param[0]);
                break;
        }
    }



    /// <summary>
    /// Every movement request in this class goes through here and is dropped while the role cannot
    /// act.
    /// </summary>
    private void moveToWithNet(Vector3 tarPos)
    {
        if (m_couldOperating)
        {
            moveTo(tarPos);
        }
    }

    private void stopMoveWithNet()
    {
        if (m_couldOperating)
        {
            stopMove();
            // Zeroing the last report time makes the elapsed time equal the logic clock, so a
            // report follows promptly.
            m_lastSendCacheMoveTime = 0;
        }
    }

    private void jumpWithNet()
    {
        if (m_couldOperating)
        {
            jump(-1f, false);
        }
    }

    private void changeAniWithNet(UInt16 randIndex)
    {
        changeAni(randIndex, -1f, false, -1f);
    }

    // 摇杆

    private void onJoystickChange(Vector2 pointDir)
    {
        // 角度是y轴顺时针 z轴正方向 0度 到 360度, 当x大于0 y小于0时 角度为270 到 360
        // 但是unity中y轴逆时针, z轴正方向为0度 到 180度
        // 如果向左前方向走 y轴旋转是90度
        // 如果向左后方向走 y轴旋转是270度
        // 所以这里反过来
        float curDir = Mathf.Acos(pointDir.x) * Mathf.Rad2Deg;
        if (pointDir.y > 0)
        {
            curDir = 360f - curDir;
        }
        // Turns the stick vector into a yaw offset from the reversed camera forward. For example,
        // (0, 1) gives 90, mirrored to 270, minus 90 = 180, which points forward. (1, 0) gives
        // -90, which points to the camera's right. Acos needs a unit-length stick vector.
        curDir -= 90f;

        Vector3 camForword = m_cameraFollowed.forward;
        camForword.y = 0f;
        // Flattening the camera forward keeps the move direction on the ground plane whatever the
        // pitch.
        m_vJoystickMoveDir = Quaternion.Euler(0f, curDir, 0f) * -camForword;
        m_vJoystickMoveDir.Normalize();
        m_bJoystickMoving = true;

        // Joystick input cancels path, GuaJi and avoid-enemy but not joystick motion.
        clearCurAction(false, true, true, true);
    }

    private void onJoystickRelease()
    {
        stopMoveWithNet();
        m_bJoystickMoving = false;
    }

    // pick特效

    private void onPickPress(Vector2 pt, int index)
    {
        // Only records what the press hit; selection waits for the release.
        RaycastHit hit;
        Ray ray = m_cameraFollowed.camera.ScreenPointToRay(pt);

        int mask = 5632;

        if (Physics.Raycast(ray, out hit, m_pickupDis, mask))
        {
            m_curPressCollider = hit.collider;
        }
        else
        {
            m_curPressCollider = null;
        }
    }

    private void onPickRelease(Vector2 pt, int index)
    {
        RaycastHit hit;
        Ray ray = m_cameraFollowed.camera.ScreenPointToRay(pt);

        int mask = 5632;

        if (Physics.Raycast(ray, out hit, m_pickupDis, mask))
        {
            // A release on a different collider, or on nothing, selects nothing, and the pressed
            // collider is forgotten either way.
            if (m_curPressCollider == hit.collider)
            {
                selectCollider(m_curPressCollider, index, hit.point);
            }
        }

        m_curPressCollider = null;
    }

    private void onScreenDrag(Vector2 vDelta)
    {
        // Angle and distance stay fixed during fight loading, matching the check in Update.
        if (UILoading.instance.isFightLoading) { return; }

        m_cameraYaw += vDelta.x * GameTime.dragYawSpeed * GameTime.deltaTime;
        m_cameraPitch -= vDelta.y * GameTime.dragPitchSpeed * GameTime.deltaTime;

        // Yaw wraps, so 370 becomes 10, while pitch is clamped to its range.
        m_cameraYaw = Mathf.Repeat(m_cameraYaw, 360f);
        m_cameraPitch = Mathf.Clamp(m_cameraPitch, m_cameraPitchMin, m_cameraPitchMax);
    }

    private void onScreenScroll(float amount)
    {
        if (UILoading.instance.isFightLoading) { return; }

        // Positive scroll moves the camera closer, within the distance limits.
        m_cameraDis -= amount * GameTime.scrollSpeed * GameTime.deltaTime;
        m_cameraDis = Mathf.Clamp(m_cameraDis, m_cameraDisMin, m_cameraDisMax);
    }

    private void onEquipChange(byte eq_index)
    {
        // Respawns the player from its current roleInfo; the slot index is not used.
        Singleton<SceneRoleManager>.instance.SpawnRole<Player>(m_roleInfo, 0u, true);
    }

    

    private void OnTriggerEnter(Collider trigger)
    {
        if (m_couldOperating)
        {
            // Handling is deferred to the end of the frame by a coroutine instead of running
            // inside the physics callback.
            StartCoroutine(triggerEnterDelay(trigger));
        }
    }

    IEnumerator triggerEnterDelay(Collider trigger)
    {
        yield return new WaitForEndOfFrame();

        // Unity's overloaded equality makes the Equals(null) checks also skip a collider or Npc
        // destroyed during the wait.
        if (null != trigger && !trigger.Equals(null))
        {
            Npc npc = trigger.GetComponent<Npc>();
            if (null != npc && !npc.Equals(null))
            {
                npc.triggerFun();
            }
        }
    }

    private void OnTriggerExit(Collider trigger)
    {

    }

    private void OnTriggerStay(Collider trigger)
    {
    }

}
