/*
 * Runs the client side of a turn-based fight. Server messages about the fight's stage, its
 * members, pre-round buffs and actions arrive through onNetProtocol; callbackReadyToFight then
 * places a fighter object for each member, and each frame Update acts on the phase that
 * CurFightStage derives from the shared state. The usual order is: recvFightStage, then
 * requestFightData, then recvFightMemberInfo, then callbackReadyToFight, then the frame loop, then
 * endCurFight. m_curListFightActionSet is shared between the two sides: network handlers add a
 * snapshot when the stage is ServerOK and fill the newest one, while updateActionLaunch plays the
 * oldest one and removes it. During the countdown the local player's skill or item choice is sent
 * to the server as a FightSelfAction.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Game;
using App.Codecs;
using App.Net;
using App.PetPlacement;
using App.Display;

public class FightMng : MonoSingleton<FightMng>, IProtocolHandler
{
	/// <summary>
	/// Fighter slots are indexed by server fight index, and the team is index / 10. So indices 0–9
	/// are team 0 and 10–19 are team 1.
	/// </summary>
	public const int MaxMemberCount = 20;
	/// <summary>
	/// Seconds the local player has to choose an action each round.
	/// </summary>
	public const float ReadyTimeLimit = 10f;
	/// <summary>
	/// Seconds between buff steps during playback. Each step applies one buff to every unit that
	/// still has one queued.
	/// </summary>
	public const float BuffApplyInterval = 0.5f;
	/// <summary>
	/// Seconds of countdown that must pass before auto fight picks a skill.
	/// </summary>
	public static float AutoFightDelay = 1.5f;

	/// <summary>
	/// Replaced by Camera.main's transform in callbackReadyToFight.
	/// </summary>
	public Transform m_cameraFight;
	/// <summary>
	/// Per-axis velocity carried between frames by the smoothStep easing in updateFightCamera.
	/// </summary>
	private Vector3 m_vSmoothLineVelocity;

	/// <summary>
	/// onScreenScroll clamps the distance to the min..max range, and clearCurFight resets it to 7
	/// within that range.
	/// </summary>
	public float m_cameraDis = 7.0f,
		m_cameraDisMin = 5.0f,
		m_cameraDisMax = 10.0f;
	/// <summary>
	/// Start passes these by ref to setupCameraPitch, so the bounds may change there.
	/// </summary>
	public float m_cameraPitch = 20.0f,
		m_cameraPitchMin = 15.0f,
		m_cameraPitchMax = 60.0f;
	/// <summary>
	/// onScreenDrag wraps the yaw into [0, 360).
	/// </summary>
	public float m_cameraYaw = 220.0f;

	/// <summary>
	/// Maximum raycast length used for picking fighters.
	/// </summary>
	private float m_pickupDis = 300f;
	/// <summary>
	/// Collider hit on press. A selection happens only if the release hits this same collider.
	/// </summary>
	private Collider m_curPressCollider;
	private Collider m_curSelectedCollider;
	/// <summary>
	/// The FightObj on the selected collider, or null when nothing is selected.
	/// </summary>
	public FightObj CurSelectedFighter {
		get {
			if(m_curSelectedCollider != null)
			{
				return m_curSelectedCollider.GetComponent<FightObj>();
			}
			return null;
		}
	}

	/// <summary>
	/// Starts at -999 so the first requestFightData is never throttled.
	/// </summary>
	protected float m_lastRequestDataTime = -999.0f;
	/// <summary>
	/// The "cur" fields describe the fight being shown. The "next" fields hold stage info for a
	/// different fight id, and endCurFight promotes them when the current fight ends.
	/// </summary>
	protected ushort m_curFightID;
	protected Option m_curFightType;
	protected Grade m_curFightStageServer;
	protected ushort m_curFightRounds;
	protected ushort m_nextFightID;
	protected Grade m_nextFightStageServer;
	protected ushort m_nextFightRounds;
	/// <summary>
	/// Slot i holds the member whose StageInfo.level equals i. Slots with no member are null.
	/// </summary>
	public FightObj[] m_arrMembers = new FightObj[MaxMemberCount];
	protected List<FightObj> m_listFriends = new List<FightObj>();
	protected List<FightObj> m_listEnemys = new List<FightObj>();
	/// <summary>
	/// 0xFF means no local fighter. Any value of 20 or more makes LocalPlayerFighter null and
	/// HasData false.
	/// </summary>
	protected byte m_localPlayerFightIndex = (byte)0xFF;
	/// <summary>
	/// A byte is never negative, so only the upper bound matters. Index 13 gives team 1, and 0xFF
	/// gives -1.
	/// </summary>
	public int LocalPlayerTeam {
		get {
			if(m_localPlayerFightIndex >= 0 && m_localPlayerFightIndex < MaxMemberCount)
			{
				return m_localPlayerFightIndex / 10;
			}
			return -1;
		}
	}
	public FightObj LocalPlayerFighter {
		get {
			if(m_localPlayerFightIndex < MaxMemberCount)
			{
				return m_arrMembers[m_localPlayerFightIndex];
			}
			return null;
		}
	}
	/// <summary>
	/// Returns the first non-null living friend in list order. callbackReadyToFight fills the list
	/// in index order, so this is the lowest-index living friend.
	/// </summary>
	public FightObj FirstActiveFriend {
		get {
			foreach(FightObj temp in m_listFriends)
			{
				if(temp != null && !temp.isDead())
				{
					return temp;
				}
			}
			return null;
		}
	}
	/// <summary>
	/// Same rule as FirstActiveFriend, applied to the enemy list.
	/// </summary>
	public FightObj FirstActiveEnemy {
		get {
			foreach(FightObj temp in m_listEnemys)
			{
				if(temp != null && !temp.isDead())
				{
					return temp;
				}
			}
			return null;
		}
	}
	/// <summary>
	/// Counts non-null living friends. The skill and item fallback rules use this count.
	/// </summary>
	public byte ActiveFriendCount {
		get {
			byte count = 0;
			foreach(FightObj temp in m_listFriends)
			{
				if(temp != null && !temp.isDead())
				{
					count++;
				}
			}
			return count;
		}
	}
	public byte ActiveEnemyCount {
		get {
			byte count = 0;
			foreach(FightObj temp in m_listEnemys)
			{
				if(temp != null && !temp.isDead())
				{
					count++;
				}
			}
			return count;
		}
	}

	/// <summary>
	/// FightEnd_Attack1 counts as a win only when the local team is 0, and FightEnd_Attack2 only
	/// when it is 1; any other end gives Fail. A missing local fighter (team -1) therefore gets
	/// Fail at either end. Every other stage gives None.
	/// </summary>
	public Zone CurFightResult {
		get {
			if(m_curFightStageServer == Grade.FightEnd_Attack1)
			{
				if(LocalPlayerTeam == 0)
				{
					return Zone.Win_FirstTry;
				}
				else
				{
					return Zone.Fail;
				}
			}
			else if(m_curFightStageServer == Grade.FightEnd_Attack2)
			{
				if(LocalPlayerTeam == 1)
				{
					return Zone.Win_FirstTry;
				}
				else
				{
					return Zone.Fail;
				}
			}
			else
			{
				return Zone.None;
			}
		}
	}

	/// <summary>
	/// The local player's choice for this round. Any value other than None makes CurFightStage
	/// report Action_Ready_Self_OK, which stops the countdown logic.
	/// </summary>
	protected BattleAction.ActionKind m_curReadyActionType;
	protected ushort m_curReadyActionParam;
	/// <summary>
	/// A queue of per-round snapshots, each holding buff states and actions. Network handlers
	/// append to the last entry, and playback consumes from index 0.
	/// </summary>
	protected List<BattleSnapshot> m_curListFightActionSet = new List<BattleSnapshot>();

	/// <summary>
	/// A negative value marks the countdown as not yet started for this round.
	/// </summary>
	protected float m_beginReadyTime = -999.0f;
	/// <summary>
	/// With no pending next fight, the scale is 1 / queued snapshot count, so 4 queued sets give
	/// 0.25. With a next fight pending it is fixed at 0.1.
	/// </summary>
	public float FightTimeScale {
		get {
			return m_nextFightID == 0 ? 1.0f / (float)m_curListFightActionSet.Count : 0.1f;
		}
	}
	/// <summary>
	/// True only while the fight root exists and is active. Update and onLocalProtocol both branch
	/// on this.
	/// </summary>
	public bool IsFighting {
		get {
			return MonoSingleton<SceneMng>.Instance.m_fightRoot != null && MonoSingleton<SceneMng>.Instance.m_fightRoot.gameObject.activeSelf;
		}
	}
	public bool HasData {
		get {
			return LocalPlayerFighter != null;
		}
	}
	/// <summary>
	/// Example: countdown started at 100 and the time is now 103.5, so 10 - 3.5 = 6.5 seconds
	/// remain.
	/// </summary>
	public float RemainReadyTime {
		get {
			return ReadyTimeLimit - (GameTime.curtime - m_beginReadyTime);
		}
	}
	/// <summary>
	/// The last skill chosen with autoRecord. Auto fight and timeouts try it first.
	/// </summary>
	protected ushort m_preUsedSkillID;
	public bool m_autoFight;
	/// <summary>
	/// Counts timeouts without a player choice. A recorded skill choice resets it, and it turns on
	/// auto fight on reaching 2.
	/// </summary>
	public int m_readyTimeOutCount;

	/// <summary>
	/// The checks run in priority order and the first match wins. Queued snapshots come before the
	/// end stage, so a finished fight waits until playback drains. The end stage also comes before
	/// the dead-player check. Reaching either countdown phase guarantees LocalPlayerFighter is
	/// non-null and alive.
	/// </summary>
	public Block CurFightStage {
		get {
			if(m_curFightStageServer == Grade.None)
			{
				return Block.None;
			}
			else if(m_curListFightActionSet.Count > 0)
			{
				return Block.Action_Launch;
			}
			else if(m_curFightStageServer == Grade.FightEnd_Attack1
				|| m_curFightStageServer == Grade.FightEnd_Attack2)
			{
				return Block.End_CurFight;
			}
			else if(!MonoSingleton<SceneMng>.Instance.m_localPlayer.m_roleInfo.isAlive())
			{
				return Block.Force_End_CurFight;
			}
			else if(m_curFightStageServer == Grade.ServerOK)
			{
				return Block.Action_Server_Ready_OK;
			}
			else if(LocalPlayerFighter == null)
			{
				return Block.Action_Wait_Data;
			}
			else if(LocalPlayerFighter.isDead())
			{
				return Block.Action_Self_Is_Dead;
			}
			else if(m_curReadyActionType != BattleAction.ActionKind.None)
			{
				return Block.Action_Ready_Self_OK;
			}
			else if(m_beginReadyTime < 0f)
			{
				return Block.Action_Ready_Countdown_Start;
			}
			else if(RemainReadyTime > 0f)
			{
				return Block.Action_Ready_Countdown;
			}
			else
			{
				return Block.Action_Ready_Countdown_Timeout;
			}
		}
	}
	/// <summary>
	/// During playback or the end stage, this reports one less than the server count. For example,
	/// the server says 5 while round 4's actions are still playing, so 4 is shown.
	/// </summary>
	public ushort CurFightRounds {
		get {
			if(CurFightStage == Block.Action_Launch)
			{
				return (ushort)(m_curFightRounds - 1);
			}
			else if(CurFightStage == Block.End_CurFight)
			{
				return (ushort)(m_curFightRounds - 1);
			}
			else
			{
				return m_curFightRounds;
			}
		}
	}

	/// <summary>
	/// Skills allowed in this fight. getCurFightSkill accepts only ids found here.
	/// </summary>
	public List<FightSkillEntry> m_fightSkillList = new List<FightSkillEntry>();
	public ushort m_defaultFightSkillID = 1;

	/// <summary>
	/// Items are refused only in UpgradeWeapon fights.
	/// </summary>
	public bool isCouldUseItem {
		get {
			if(m_curFightType == Option.UpgradeWeapon)
			{
				return false;
			}
			return true;
		}
	}

    /// <summary>
    /// Time of the last buff step. -999 makes the first step apply at once.
    /// </summary>
    protected float m_lastPreBuffRoundTime = -999.0f;

	// Use this for initialization
	void Start()
	{
		// The component stays disabled until callbackReadyToFight enables it, so Update does not
		// run before a fight is set up. Registering with both managers routes calls to
		// onLocalProtocol and onNetProtocol.
		this.enabled = false;

		MonoSingleton<UIManager>.Instance.regeditLocalEvent(this);
		MonoSingleton<NetMng>.Instance.regeditNetEvent(this);

		MonoSingleton<SceneMng>.Instance.setupCameraPitch(ref m_cameraPitch, ref m_cameraPitchMin, ref m_cameraPitchMax, 15.0f, 60.0f);
	}
	
	// Update is called once per frame
	void Update()
	{
		// Nothing runs while the fight root is inactive, including the camera and the phase
		// switch.
		if(!IsFighting)
		{
			return;
		}

		updateFightCamera();

		switch(CurFightStage)
		{
			case Block.Action_Ready_Countdown_Start:
			{
				updateReadyCountdownStart();
				break;
			}
			case Block.Action_Ready_Countdown:
			{
				updateReadyCountdown();
				break;
			}
			case Block.Action_Ready_Self_OK:
			{
				updateReadyOK();
				break;
			}
			case Block.Action_Ready_Countdown_Timeout:
			{
				updateReadyTimeOut();
				break;
			}
			case Block.Action_Launch:
			{
				updateActionLaunch();
				break;
			}
			case Block.End_CurFight:
			{
				updateEndCurFight();
				break;
			}
			case Block.Force_End_CurFight:
			{
				updateForceEndCurFight();
				break;
			}
		}

		// Runs on every fighting frame, whatever the phase.
		MonoSingleton<SceneMng>.Instance.m_localPlayer.updateSvnCacheMoveExternal();
	}

	/// <summary>
	/// Computes a target offset from yaw, pitch and distance, and eases each axis toward it. The
	/// camera is only moved and re-aimed while it is more than 0.01 away from the target.
	/// </summary>
	private void updateFightCamera()
	{
		Vector3 vOffset = new Vector3(0f, 0.5f, 0f);
		
		Vector3 vFightLookAt = MonoSingleton<SceneMng>.Instance.m_fightPosSetRoot.position + vOffset;
		
		Vector3 vPosition = m_cameraFight.localPosition;
		Vector3 vPositionEnd = vOffset + GameTime.vectMultiplyScalar(m_cameraYaw, m_cameraPitch, m_cameraDis);
		if(!vPositionEnd.isEqual(vPosition, 0.01f))
		{
			m_cameraFight.localPosition = new Vector3(
				GameTime.smoothStep(vPosition.x, vPositionEnd.x, ref m_vSmoothLineVelocity.x, GameTime.updateGameTime)
				, GameTime.smoothStep(vPosition.y, vPositionEnd.y, ref m_vSmoothLineVelocity.y, GameTime.updateGameTime)
				, GameTime.smoothStep(vPosition.z, vPositionEnd.z, ref m_vSmoothLineVelocity.z, GameTime.updateGameTime));
			
			m_cameraFight.LookAt(vFightLookAt);
		}
	}

	/// <summary>
	/// Setting m_beginReadyTime flips CurFightStage to Action_Ready_Countdown, so this runs once
	/// per round. It marks all fighters as readying, auto-targets the first living enemy when
	/// nothing is selected, and resets both shortcut bars.
	/// </summary>
	private void updateReadyCountdownStart()
	{
		m_beginReadyTime = GameTime.curtime;
		
		foreach(FightObj temp in m_arrMembers)
		{
			// Equals(null) also catches Unity objects that were destroyed while the C# reference
			// remains.
			if(temp != null && !temp.Equals(null))
			{
				temp.m_actionReadying = true;
			}
		}

		if(m_curSelectedCollider == null || m_curSelectedCollider.Equals(null))
		{
			FightObj enemy = FirstActiveEnemy;
			if(enemy != null)
			{
				selectCollider(enemy.m_collider);
			}
		}
		
		MonoSingleton<UIFight>.Instance.resetSkillShortcuts(false);
		MonoSingleton<UIFight>.Instance.resetItemShortcuts(false);
	}

	/// <summary>
	/// The label shows whole seconds rounded up, so 6.2 shows 7. Auto fight acts once more than 1.5
	/// s have passed; for example, 8.4 remaining means 1.6 elapsed.
	/// </summary>
	private void updateReadyCountdown()
	{
		float countSecond = RemainReadyTime;

		MonoSingleton<UIFight>.Instance.m_labelReadyTime.text = NumberFormatter.FormatNumber(Mathf.CeilToInt(countSecond), NumberFormatter.NumberWordsPrimary);

		if(m_autoFight && ReadyTimeLimit - countSecond > AutoFightDelay)
		{
			FightObj enemy = FirstActiveEnemy;
			if(enemy != null)
			{
				// The fallback order is the previous skill (unless its id is 0 or 3), then the
				// default skill, then skill 1. getCurFightSkill returns 0 for skills not in this
				// fight, and useSkillToSelectedFighter rejects 0. The first success sets the ready
				// action, which ends this phase.
				if(m_preUsedSkillID == 0 || m_preUsedSkillID == 3 ||
				   !useSkillToSelectedFighter(getCurFightSkill(m_preUsedSkillID), enemy, false))
				{
					if(!useSkillToSelectedFighter(m_defaultFightSkillID, enemy, false))
					{
						useSkillToSelectedFighter(1, enemy, false);
					}
				}
			}
		}
	}

	private void updateReadyOK()
	{
		MonoSingleton<UIFight>.Instance.m_labelReadyTime.text = LocalizationManager.getInstance().getString("Txt_Progress_ReadyOK");
	}

	/// <summary>
	/// Uses the same fallback as the countdown, but with autoRecord false, so these picks leave
	/// m_readyTimeOutCount alone. While no pick succeeds, this phase repeats every frame and the
	/// counter keeps rising.
	/// </summary>
	private void updateReadyTimeOut()
	{
		MonoSingleton<UIFight>.Instance.m_labelReadyTime.text = NumberFormatter.FormatNumber(0, NumberFormatter.NumberWordsPrimary);

		FightObj enemy = FirstActiveEnemy;
		if(enemy != null)
		{
			if(m_preUsedSkillID == 0 || m_preUsedSkillID == 3 ||
			   !useSkillToSelectedFighter(getCurFightSkill(m_preUsedSkillID), enemy, false))
			{
				if(!useSkillToSelectedFighter(m_defaultFightSkillID, enemy, false))
				{
                    useSkillToSelectedFighter(1, enemy, false);
				}
			}

			m_readyTimeOutCount++;
			// After two counted timeouts, auto fight is switched on. The checkbox is ticked only
			// if the fight UI is showing.
			if(m_readyTimeOutCount >= 2)
			{
				MonoSingleton<FightMng>.Instance.m_autoFight = true;
				if(IBaseUI<UIFight>.isSimpleShow())
				{
					MonoSingleton<UIFight>.Instance.m_checkAutoFight.setChecked(true, false);
				}
			}
		}
	}

	/// <summary>
	/// Clears the ready state so the next round starts a fresh countdown, then plays the oldest
	/// snapshot. All buff states are played first, then the actions one at a time.
	/// </summary>
	private void updateActionLaunch()
	{
		MonoSingleton<UIFight>.Instance.m_labelReadyTime.text = NumberFormatter.FormatNumber(0, NumberFormatter.NumberWordsPrimary);
		
		m_curReadyActionType = BattleAction.ActionKind.None;
		m_curReadyActionParam = 0;
		m_beginReadyTime = -999.0f;
		m_overWaitTimeStart = -999.0f;

		foreach(FightObj temp in m_arrMembers)
		{
			if(temp != null && !temp.Equals(null))
			{
				temp.m_actionReadying = false;
			}
		}

		BattleSnapshot launchingActionSet = m_curListFightActionSet[0];

		if(launchingActionSet.states.Count > 0)
		{
			// Every 0.5 s, applies the first remaining buff of every unit at once, so a unit with
			// 3 buffs needs 3 steps. A pass that finds no buffs clears the states and resets the
			// timer, which costs one more interval.
			if(GameTime.curtime - m_lastPreBuffRoundTime >= BuffApplyInterval)
			{
				m_lastPreBuffRoundTime = GameTime.curtime;

				bool endOK = true;
				foreach(BuffStatus temp in launchingActionSet.states)
				{
					if(temp.buffs.Count > 0)
					{
						endOK = false;
						
						FightObj targetFighter = m_arrMembers[temp.unitIndex];
						
						BuffStatus.BuffEntry buffInfo = temp.buffs[0];
						
						targetFighter.setNewHPMP(buffInfo.hp, buffInfo.mp, BattleAction.ResultFlag.AppendBuff, buffInfo.buffID);
						targetFighter.appendBuff(buffInfo.buffID, buffInfo.remainRound);
						
						temp.buffs.RemoveAt(0);
					}
				}
				if(endOK)
				{
					launchingActionSet.states.Clear();

					m_lastPreBuffRoundTime = -999.0f;
				}
			}
		}
		else if(launchingActionSet.actions.Count > 0)
		{
			BattleAction launchingAction = launchingActionSet.actions[0];
			
			FightObj sourceFighter = m_arrMembers[launchingAction.sourceIndex];

			// Actions of kind None, or whose source slot is empty, are dropped without being
			// played.
			if(launchingAction.kind == BattleAction.ActionKind.None || sourceFighter == null)
			{
				launchingActionSet.actions.RemoveAt(0);
			}
			else
			{
				// An idle source (stage None) is started. Once it reports End, it is set to Idle
				// and the action is removed. Any other stage means waiting for the animation.
				if(sourceFighter.m_curActionStage == Bank.None)
				{
					sourceFighter.launchAction(launchingAction);
				}
				else if(sourceFighter.m_curActionStage == Bank.End)
				{
					sourceFighter.m_curActionStage = Bank.Idle;
					launchingActionSet.actions.RemoveAt(0);
				}
			}
		}

		if(launchingActionSet.IsEmpty())
		{
			// The last snapshot is kept while the server is still ServerOK, because
			// recvFightActionPreBuff and recvFightActions append to the last entry. Removing a
			// finished snapshot advances every fighter one round.
			if(m_curListFightActionSet.Count > 1 || m_curFightStageServer != Grade.ServerOK)
			{
				m_curListFightActionSet.RemoveAt(0);
				
				advanceOneRoundProcess();
			}
		}
	}

	/// <summary>
	/// Delay in seconds between the fight ending and the teardown. clearCurFight resets it to 2.
	/// </summary>
	public float m_overWaitTime = 2f;
	protected float m_overWaitTimeStart = -999f;
	/// <summary>
	/// The first call only records the start time. Later calls end the fight once the delay has
	/// passed; for example, a start at 50 ends at 52.
	/// </summary>
	private void updateEndCurFight()
	{
		if(m_overWaitTimeStart < 0f)
		{
			m_overWaitTimeStart = GameTime.curtime;
			return;
		}
		if(RemainOverWaitTime <= 0f)
		{
			endCurFight();
		}
	}

	/// <summary>
	/// When the local role is dead, the fight ends immediately, with no wait.
	/// </summary>
	private void updateForceEndCurFight()
	{
		endCurFight();
	}

	public float RemainOverWaitTime {
		get {
			return m_overWaitTime - (GameTime.curtime - m_overWaitTimeStart);
		}
	}

	private void advanceOneRoundProcess()
	{
		foreach(FightObj temp in m_arrMembers)
		{
			if(temp != null && !temp.Equals(null))
			{
				temp.advanceOneRoundProcess();
			}
		}
	}
	
	/// <summary>
	/// Sends the current UI event name with false to the previously selected collider and with true
	/// to the new one. DontRequireReceiver avoids errors when a collider has no handler. The target
	/// info panel is then refreshed.
	/// </summary>
	private void selectCollider(Collider c, params object[] args)
	{
		if(c != m_curSelectedCollider
		   && m_curSelectedCollider != null)
		{
			m_curSelectedCollider.SendMessage(UIEvent.m_curEventName, false, SendMessageOptions.DontRequireReceiver);
		}
		m_curSelectedCollider = c;
		if(m_curSelectedCollider != null)
		{
			m_curSelectedCollider.SendMessage(UIEvent.m_curEventName, true, SendMessageOptions.DontRequireReceiver);
		}
		IBaseUI<UITargetSceneInfo>.simpleShow(UITargetSceneInfo.TargetKind.SceneCollider
		                                      , this.m_curSelectedCollider, true, false);
	}

	/// <summary>
	/// Maps the id through GetBestSkillId, then returns it only if the mapped id is in
	/// m_fightSkillList. Otherwise it returns 0, which callers treat as invalid.
	/// </summary>
	public ushort getCurFightSkill(ushort skillID)
	{
		skillID = Singleton<PlayerSkills>.Instance.GetBestSkillId(skillID);
		foreach(FightSkillEntry temp in m_fightSkillList)
		{
			if(temp.skillID == skillID)
			{
				return skillID;
			}
		}
		return 0;
	}

	/// <summary>
	/// Only acts during the countdown or timeout phases. Self skills always go through. Friend
	/// skills need a same-team target, and any other target type needs a target from the other
	/// team. Otherwise the first living unit of that side is used, but only when
	/// m_selectFighterNumberMin &gt;= that side's living count. Success records the choice and
	/// sends it to the server.
	/// </summary>
	public bool useSkillToSelectedFighter(ushort skillID, FightObj fightObj = null, bool autoRecord = true)
	{
		if(CurFightStage == Block.Action_Ready_Countdown || CurFightStage == Block.Action_Ready_Countdown_Timeout)
		{
			if(skillID == 0)
			{
				return false;
			}

			SkillConfig skillConfig = Singleton<TableLoader>.Instance.GetRow<SkillConfig>(skillID);
			if(skillConfig != null)
			{
				// Non-null here, because the countdown phases are only reached with a living local
				// fighter.
				FightObj srcFighter = LocalPlayerFighter;
				if(fightObj == null)
				{
					fightObj = CurSelectedFighter;
				}
				// The availability check uses the local fighter's stats and the gold, silver and
				// gem amounts. A failure shows a tip and picks nothing.
				if(!skillConfig.isAvailable(
					srcFighter.m_fightObjInfo.seed
					, srcFighter.m_fightObjInfo.scale
					, srcFighter.m_fightObjInfo.offset
					, srcFighter.m_fightObjInfo.rate
					, Singleton<BagManager>.Instance.Gold
					, Singleton<BagManager>.Instance.Silver
					, Singleton<BagManager>.Instance.Gem))
				{
					MonoSingleton<Text2DMng>.Instance.addText2DTip(LocalizationManager.getInstance().getString("Txt_SkillCDNotEnough"), 28.0f);
					return false;
				}
				if(skillConfig.m_targetType == Sort.self)
				{
					m_curReadyActionType = BattleAction.ActionKind.UseSkill;
					m_curReadyActionParam = skillID;
					
					if(autoRecord)
					{
						m_preUsedSkillID = skillID;
						m_readyTimeOutCount = 0;
					}
					
					// Payload: server time, action kind 1 for a skill (items send 2), the target's
					// fight index, and the skill id.
					MonoSingleton<NetMng>.Instance.m_tcpSession.Send(CommandCode.FightSelfAction,
					   new object[]{
							MonoSingleton<NetMng>.Instance.CurServerTime32, 
							(byte)1,
							srcFighter.m_fightObjInfo.level, 
							skillID
						});

					MonoSingleton<UIFight>.Instance.addSkillSelectEffect(skillID);
					
					return true;
				}
				else if(skillConfig.m_targetType == Sort.friend)
				{
                    // GetStage is compared as the team. A friend target must share the local
                    // fighter's team.
                    if (fightObj != null && fightObj.m_fightObjInfo.GetStage() == srcFighter.m_fightObjInfo.GetStage())
					{
						m_curReadyActionType = BattleAction.ActionKind.UseSkill;
						m_curReadyActionParam = skillID;
						
						if(autoRecord)
						{
							m_preUsedSkillID = skillID;
							m_readyTimeOutCount = 0;
						}
						
						MonoSingleton<NetMng>.Instance.m_tcpSession.Send(CommandCode.FightSelfAction,
						   new object[]{
								MonoSingleton<NetMng>.Instance.CurServerTime32, 
								(byte)1,
								fightObj.m_fightObjInfo.level, 
								skillID
							});

						MonoSingleton<UIFight>.Instance.addSkillSelectEffect(skillID);
						
						return true;
					}
					else if(skillConfig.m_selectFighterNumberMin
					   >= ActiveFriendCount)
					{
						FightObj friend = FirstActiveFriend;
						if (friend != null)
						{
							m_curReadyActionType = BattleAction.ActionKind.UseSkill;
							m_curReadyActionParam = skillID;
							
							if(autoRecord)
							{
								m_preUsedSkillID = skillID;
								m_readyTimeOutCount = 0;
							}
							
							MonoSingleton<NetMng>.Instance.m_tcpSession.Send(CommandCode.FightSelfAction,
							   new object[]{
									MonoSingleton<NetMng>.Instance.CurServerTime32, 
									(byte)1,
									friend.m_fightObjInfo.level, 
									skillID
								});

							MonoSingleton<UIFight>.Instance.addSkillSelectEffect(skillID);
							
							return true;
						}
					}
					else
					{
						MonoSingleton<Text2DMng>.Instance.addText2DTip(LocalizationManager.getInstance().getString("Txt_SkillTargetNumberMin"), 28.0f);
					}
				}
				else
				{
					// Covers every target type other than self and friend: the target must be on
					// the other team.
					if(fightObj != null && fightObj.m_fightObjInfo.GetStage() != srcFighter.m_fightObjInfo.GetStage())
					{
						m_curReadyActionType = BattleAction.ActionKind.UseSkill;
						m_curReadyActionParam = skillID;
						
						if(autoRecord)
						{
							m_preUsedSkillID = skillID;
							m_readyTimeOutCount = 0;
						}
						
						MonoSingleton<NetMng>.Instance.m_tcpSession.Send(CommandCode.FightSelfAction,
						   new object[]{
								MonoSingleton<NetMng>.Instance.CurServerTime32, 
								(byte)1,
								fightObj.m_fightObjInfo.level, 
								skillID
							});

						MonoSingleton<UIFight>.Instance.addSkillSelectEffect(skillID);
						
						return true;
					}
					else if(skillConfig.m_selectFighterNumberMin
					   >= ActiveEnemyCount)
					{
						FightObj enemy = FirstActiveEnemy;
                        if (enemy != null)
						{
							m_curReadyActionType = BattleAction.ActionKind.UseSkill;
							m_curReadyActionParam = skillID;

							if(autoRecord)
							{
								m_preUsedSkillID = skillID;
								m_readyTimeOutCount = 0;
							}
							
							MonoSingleton<NetMng>.Instance.m_tcpSession.Send(CommandCode.FightSelfAction,
							   new object[]{
									MonoSingleton<NetMng>.Instance.CurServerTime32, 
									(byte)1,
									enemy.m_fightObjInfo.level, 
									skillID
								});


							MonoSingleton<UIFight>.Instance.addSkillSelectEffect(skillID);
							
							return true;
						}
					}
					else
					{
						MonoSingleton<Text2DMng>.Instance.addText2DTip(LocalizationManager.getInstance().getString("Txt_SkillTargetNumberMin"), 28.0f);
					}
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Same targeting as skills, with these differences: kind 2, no availability check, and the
	/// choice is never recorded for reuse. The fallback threshold is fixed at 1, so the first
	/// living friend or enemy is used only when at most one is alive.
	/// </summary>
	public bool useItemToSelectedFighter(ushort itemID, FightObj fightObj = null)
	{
		if(CurFightStage == Block.Action_Ready_Countdown || CurFightStage == Block.Action_Ready_Countdown_Timeout)
		{
			ItemTemplate itemConfig = Singleton<TableLoader>.Instance.GetRow<ItemTemplate>(itemID);
			if(itemConfig != null)
			{
				FightObj srcFighter = LocalPlayerFighter;
				if(fightObj == null)
				{
					fightObj = CurSelectedFighter;
				}
				if(itemConfig.param_TargetType == Sort.self)
				{
					m_curReadyActionType = BattleAction.ActionKind.UseItem;
					m_curReadyActionParam = itemID;
					
					MonoSingleton<NetMng>.Instance.m_tcpSession.Send(CommandCode.FightSelfAction,
					   new object[]{
							MonoSingleton<NetMng>.Instance.CurServerTime32, 
							(byte)2,
							srcFighter.m_fightObjInfo.level, 
							itemID
						});

					MonoSingleton<UIFight>.Instance.addItemSelectEffect(itemID);
					
					return true;
				}
				else if(itemConfig.param_TargetType == Sort.friend)
				{
					if(fightObj != null && fightObj.m_fightObjInfo.GetStage() == srcFighter.m_fightObjInfo.GetStage())
					{
						m_curReadyActionType = BattleAction.ActionKind.UseItem;
						m_curReadyActionParam = itemID;
						
						MonoSingleton<NetMng>.Instance.m_tcpSession.Send(CommandCode.FightSelfAction,
						   new object[]{
								MonoSingleton<NetMng>.Instance.CurServerTime32, 
								(byte)2,
								fightObj.m_fightObjInfo.level, 
								itemID
							});

						MonoSingleton<UIFight>.Instance.addItemSelectEffect(itemID);
						
						return true;
					}
					else if(1
					   >= ActiveFriendCount)
					{
						FightObj friend = FirstActiveFriend;
						if (friend != null)
						{
							m_curReadyActionType = BattleAction.ActionKind.UseItem;
							m_curReadyActionParam = itemID;
							
							MonoSingleton<NetMng>.Instance.m_tcpSession.Send(CommandCode.FightSelfAction,
							   new object[]{
									MonoSingleton<NetMng>.Instance.CurServerTime32, 
									(byte)2,
									friend.m_fightObjInfo.level, 
									itemID
								});
							
							MonoSingleton<UIFight>.Instance.addItemSelectEffect(itemID);
							
							return true;
						}
					}
					else
					{
						MonoSingleton<Text2DMng>.Instance.addText2DTip(LocalizationManager.getInstance().getString("Txt_SkillTargetNumberMin"), 28.0f);
					}
				}
				else
				{
					if(fightObj != null && fightObj.m_fightObjInfo.GetStage() != srcFighter.m_fightObjInfo.GetStage())
					{
						m_curReadyActionType = BattleAction.ActionKind.UseItem;
						m_curReadyActionParam = itemID;
						
						MonoSingleton<NetMng>.Instance.m_tcpSession.Send(CommandCode.FightSelfAction,
						   new object[]{
								MonoSingleton<NetMng>.Instance.CurServerTime32, 
								(byte)2,
								fightObj.m_fightObjInfo.level, 
								itemID
							});

						MonoSingleton<UIFight>.Instance.addItemSelectEffect(itemID);
						
						return true;
					}
					else if(1
					   >= ActiveEnemyCount)
					{
						FightObj enemy = FirstActiveEnemy;
						if (enemy != null)
						{
							m_curReadyActionType = BattleAction.ActionKind.UseItem;
							m_curReadyActionParam = itemID;
							
							MonoSingleton<NetMng>.Instance.m_tcpSession.Send(CommandCode.FightSelfAction,
							   new object[]{
									MonoSingleton<NetMng>.Instance.CurServerTime32, 
									(byte)2,
									enemy.m_fightObjInfo.level, 
									itemID
								});


							MonoSingleton<UIFight>.Instance.addItemSelectEffect(itemID);
							
							return true;
						}
					}
					else
					{
						MonoSingleton<Text2DMng>.Instance.addText2DTip(LocalizationManager.getInstance().getString("Txt_SkillTargetNumberMin"), 28.0f);
					}
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Resets the current fight, the pending next fight and the remembered choices.
	/// </summary>
	public void clear()
	{
		clearCurFight();
		clearNextFight();
		clearActionRecord();
	}

	/// <summary>
	/// Disables Update and destroys every fighter object. The camera returns to its defaults only
	/// when no next fight is pending, so a chained fight keeps the view. The next-fight fields are
	/// left alone so endCurFight can promote them.
	/// </summary>
	private void clearCurFight()
	{
		this.enabled = false;

		if(m_nextFightID == 0)
		{
			m_cameraDis = Mathf.Clamp(7.0f, m_cameraDisMin, m_cameraDisMax);
			m_cameraPitch = Mathf.Clamp(20.0f, m_cameraPitchMin, m_cameraPitchMax);
			m_cameraYaw = 220.0f;
		}

		m_lastRequestDataTime = -999.0f;
		m_localPlayerFightIndex = (byte)0xFF;

		for(int i = 0; i < MaxMemberCount; ++i)
		{
			FightObj temp = m_arrMembers[i];
			if(temp != null && !temp.Equals(null))
			{
				Destroy(temp.gameObject);
			}
			m_arrMembers[i] = null;
		}
		m_listFriends.Clear();
		m_listEnemys.Clear();
		
		m_curFightID = 0;
		m_curFightType = Option.None;
		m_curFightStageServer = Grade.None;
		m_curFightRounds = 0;
		
		m_curListFightActionSet.Clear();
		m_curReadyActionType = BattleAction.ActionKind.None;
		m_curReadyActionParam = 0;
		
		m_beginReadyTime = -999.0f;

		m_overWaitTimeStart = -999.0f;
		m_overWaitTime = 2.0f;
	}

	private void clearNextFight()
	{
		m_nextFightID = 0;
		m_nextFightStageServer = Grade.None;
		m_nextFightRounds = 0;
	}

	private void clearActionRecord()
	{
		m_curReadyActionType = BattleAction.ActionKind.None;
		m_curReadyActionParam = 0;
		m_preUsedSkillID = 0;
	}

	/// <summary>
	/// The fight type and result are read before clearCurFight wipes the stage and local index. If
	/// a next fight is pending, it becomes current and its data is requested. Otherwise the scene
	/// switches back to normal, a fight-type panel or fail tip may appear, and items are auto-used.
	/// </summary>
	public void endCurFight()
	{
		Option curFightType = m_curFightType;
		
		Zone result = CurFightResult;
		
		clearCurFight();

		if(m_nextFightID != 0)
		{
			m_curFightID = m_nextFightID;
			m_curFightStageServer = m_nextFightStageServer;
			m_curFightRounds = m_nextFightRounds;
			
			clearNextFight();

			// clearCurFight reset the request time to -999, so this request is not throttled.
			requestFightData();
		}
		else
		{
			UILoading.m_instance.isFightLoading = false;

			MonoSingleton<SceneMng>.Instance.m_localPlayer.endFightClear();

			MonoSingleton<SceneMng>.Instance.m_fightRoot.gameObject.SetActive(false);
			MonoSingleton<SceneMng>.Instance.m_normalRoot.gameObject.SetActive(true);
			
			MonoSingleton<SceneMng>.Instance.transScene(0, null, null);
			
			if(curFightType == Option.UpgradeWeapon)
			{
				IBaseUI<UIChallengePower>.simpleShow();
			}

			if(result == Zone.Fail)
			{
				Singleton<ActivityRewards>.Instance.ShowFailedTip();
			}

			Singleton<BagManager>.Instance.AutoUseItems();
		}
	}

	/// <summary>
	/// Sends at most one request per 10 s of real time. For example, a request at 30 means 35 is
	/// ignored and 41 is sent. Receiving member info resets the throttle.
	/// </summary>
	private void requestFightData()
	{
		if(GameTime.realtime - m_lastRequestDataTime < 10.0f)
		{
			return;
		}
		m_lastRequestDataTime = GameTime.realtime;
		
		MonoSingleton<NetMng>.Instance.m_tcpSession.Send(CommandCode.FightMemberInfo);
	}

	/// <summary>
	/// Places the position root at the nearest fight area, snaps the camera, and finds the local
	/// fight index by matching role ids; the team is that index / 10. Friends and enemies are
	/// counted by comparing GetStage with the local team. Each slot is filled, or its object
	/// destroyed, and open panels are refreshed.
	/// </summary>
	private void callbackReadyToFight(StageInfo[] arrFightMemberInfo)
	{
		this.enabled = true;

		IBaseUI<UILoading>.simpleHide();
		
		MonoSingleton<UIManager>.Instance.hideRegeditedGameUI(GameUIType.Fight);

		MonoSingleton<SceneMng>.Instance.m_normalRoot.gameObject.SetActive(false);
		MonoSingleton<SceneMng>.Instance.m_fightRoot.gameObject.SetActive(true);
		
		MonoSingleton<Text3DMng>.Instance.gameObject.SetActive(false);
		
		MonoSingleton<SceneMng>.Instance.m_fightPosSetRoot.parent = MonoSingleton<SceneMng>.Instance.findNearFightArea();
		MonoSingleton<SceneMng>.Instance.m_fightPosSetRoot.localPosition = Vector3.zero;
		MonoSingleton<SceneMng>.Instance.m_fightPosSetRoot.localRotation = Quaternion.identity;
		MonoSingleton<SceneMng>.Instance.m_fightPosSetRoot.localScale = Vector3.one;
		
		Vector3 vOffset = new Vector3(0f, 0.5f, 0f);
		
		Vector3 vFightLookAt = MonoSingleton<SceneMng>.Instance.m_fightPosSetRoot.position + vOffset;
		
		m_cameraFight = Camera.main.transform;
		m_cameraFight.localPosition = vOffset + GameTime.vectMultiplyScalar(m_cameraYaw, m_cameraPitch, m_cameraDis);
		m_cameraFight.LookAt(vFightLookAt);

		int count = arrFightMemberInfo.Length;
		// Stays 0 if no member matches the local role, and the local index keeps its earlier
		// value.
		byte localPlayerTeam = 0;
		for(int i = 0; i < count; ++i)
		{
			if(arrFightMemberInfo[i].Config == MonoSingleton<SceneMng>.Instance.m_localPlayer.m_roleInfo.roleCharID)
			{
				m_localPlayerFightIndex = arrFightMemberInfo[i].level;
				localPlayerTeam = (byte)(m_localPlayerFightIndex / 10);
				break;
			}
		}

		byte friendCount = 0;
		byte enemyCount = 0;
		
		// These counts choose the spawn layout. For example, 3 friends with step 0 use
		// fightpos_friend_3/fightpos_friend_1.
		for(int i = 0; i < count; ++i)
		{
			if(arrFightMemberInfo[i].GetStage() == localPlayerTeam)
			{
				friendCount++;
			}
			else
			{
				enemyCount++;
			}
		}
		
		m_listFriends.Clear();
		m_listEnemys.Clear();
		for(int i = 0; i < MaxMemberCount; ++i)
		{
			StageInfo tempFightMemberInfo = null;
			for(int j = 0; j < count; ++j)
			{
				if(i == arrFightMemberInfo[j].level)
				{
					tempFightMemberInfo = arrFightMemberInfo[j];
					break;
				}
			}
			if(tempFightMemberInfo != null)
			{
				// Existing fighter objects are reused, so a repeat call updates slots in place.
				if(m_arrMembers[i] == null)
				{
					m_arrMembers[i] = (new GameObject("FightObj")).AddComponent<FightObj>();
				}
				
				m_arrMembers[i].setFightObjInfo(tempFightMemberInfo);
				
				if(tempFightMemberInfo.Config.getType() == Stack.Player
					|| tempFightMemberInfo.Config.getType() == Stack.Robot)
				{
					Singleton<SceneRoleManager>.Instance.GetRoleEntry(tempFightMemberInfo.Config, true);
				}
				
				if(tempFightMemberInfo.GetStage() == localPlayerTeam)
				{
					Transform friendTransform = MonoSingleton<SceneMng>.Instance.m_fightPosSetRoot.FindChild
						(string.Format("fightpos_friend_{0}/fightpos_friend_{1}", friendCount, tempFightMemberInfo.GetStep() + 1));
					
					m_arrMembers[i].m_cachedTransform.parent = MonoSingleton<SceneMng>.Instance.m_fightRoot;
					m_arrMembers[i].m_cachedTransform.position = friendTransform.position;
					m_arrMembers[i].m_cachedTransform.rotation = friendTransform.rotation;
					// Layer 16 matches the 1 << 16 mask used by the pick raycasts.
					m_arrMembers[i].gameObject.layer = 16;
					m_arrMembers[i].m_showHP = true;
					// Only the local player's own fighter shows MP.
					m_arrMembers[i].m_showMP = (tempFightMemberInfo.level == this.m_localPlayerFightIndex);
					m_listFriends.Add(m_arrMembers[i]);
				}
				else
				{
					Transform enemyTransform = MonoSingleton<SceneMng>.Instance.m_fightPosSetRoot.FindChild
						(string.Format("fightpos_enemy_{0}/fightpos_enemy_{1}", enemyCount, tempFightMemberInfo.GetStep() + 1));
					
					m_arrMembers[i].m_cachedTransform.parent = MonoSingleton<SceneMng>.Instance.m_fightRoot;
					m_arrMembers[i].m_cachedTransform.position = enemyTransform.position;
					m_arrMembers[i].m_cachedTransform.rotation = enemyTransform.rotation;
					m_arrMembers[i].gameObject.layer = 16;
					m_arrMembers[i].m_showHP = true;
					m_arrMembers[i].m_showMP = false;
					m_listEnemys.Add(m_arrMembers[i]);
				}
			}
			else
			{
				if(m_arrMembers[i] != null
				   && !m_arrMembers[i].Equals(null))
				{
					Destroy(m_arrMembers[i].gameObject);
				}
				m_arrMembers[i] = null;
			}
		}

		IBaseUI<UIFight>.simpleShow();
		
		IBaseUI<UIShare>.simpleShow();
		
		MonoSingleton<UIManager>.Instance.clearTouchs();
		
		if(IBaseUI<UIBag>.isSimpleShow())
		{
			MonoSingleton<UIBag>.Instance.reset(MonoSingleton<UIBag>.Instance.m_curBagType, 
			                                    MonoSingleton<UIBag>.Instance.m_curBagPage);
		}
		if(IBaseUI<UIRoleInfo>.isSimpleShow())
		{
			MonoSingleton<UIRoleInfo>.Instance.reset(MonoSingleton<UIRoleInfo>.Instance.m_roleInfo
			                                         , MonoSingleton<UIRoleInfo>.Instance.m_curTab
			                                         , !IBaseUI<UIAttribute>.isSimpleShow());
		}
		if(IBaseUI<UITeam>.isSimpleShow())
		{
			MonoSingleton<UITeam>.Instance.reset();
		}
	}

	// Get Network Message \\
	public void onNetProtocol(int _socketID, CommandCode _type, object[] _args)
	{
		// Fight messages are ignored until a local player exists.
		if(MonoSingleton<SceneMng>.Instance.m_localPlayer == null)
		{
			return;
		}
		
		switch(_type)
		{
			case CommandCode.FightStage:
			{
				recvFightStage(_args);
				break;
			}
			case CommandCode.FightMemberInfo:
			{
				recvFightMemberInfo(_args);
				break;
			}
			case CommandCode.FightOtherAction:
			{
				recvFightActionReady(_args);
				break;
			}
			case CommandCode.FightRoundPreBuff:
			{
				recvFightActionPreBuff(_args);
				break;
			}
			case CommandCode.FightOtherActionRslt:
			{
				recvFightActions(_args);
				break;
			}
		}
	}

	// 本地消息 \\
	public void onLocalProtocol(ResultCode _type, object[] _args)
	{
		if(IsFighting)
		{
			switch(_type)
			{
				case ResultCode.SCENE_PICK_PRESS:
				{
					this.onPickPress((Vector2)_args[0], (int)_args[1]);
					break;
				}
				case ResultCode.SCENE_PICK_RELEASE:
				{
					this.onPickRelease((Vector2)_args[0], (int)_args[1]);
					break;
				}
				case ResultCode.SCENE_PICK_SCROLL:
				{
					this.onScreenScroll((float)_args[0]);
					break;
				}
				case ResultCode.SCENE_PINCH_DRAG:
				{
					this.onScreenDrag((Vector2)_args[0]);
					break;
				}
				case ResultCode.autoCheckLocalName:
				{
					if(!MonoSingleton<SceneMng>.Instance.m_localPlayer.m_roleInfo.isAlive())
					{
						if(this.LocalPlayerTeam == 0)
						{
							m_curFightStageServer = Grade.FightEnd_Attack1;
						}
						else
						{
							m_curFightStageServer = Grade.FightEnd_Attack2;
						}
					}
					break;
				}
			}
		}
		else
		{
			switch(_type)
			{
				case ResultCode.autoCheckLocalName:
				{
					if(MonoSingleton<SceneMng>.Instance.m_localPlayer.m_roleInfo.isAlive())
					{
						requestFightData();
					}
					break;
				}
			}
		}
	}

	/// <summary>
	/// Args are fight id, stage byte and rounds. The message is adopted when no fight is current or
	/// the id matches. For any other id, it is stored as the next fight, and an end stage for that
	/// other fight clears the stored next fight.
	/// </summary>
	private void recvFightStage(object[] recvArgs)
	{
		ushort fightID = (ushort)recvArgs[0];
		Grade fightStageServer = (Grade)(byte)recvArgs[1];
		ushort fightRounds = (ushort)recvArgs[2];
		
		if(m_curFightID == 0
		   || m_curFightID == fightID)
		{
			m_curFightID = fightID;
			m_curFightStageServer = fightStageServer;
			m_curFightRounds = fightRounds;

			if(m_curFightStageServer == Grade.FightEnd_Attack1
			   || m_curFightStageServer == Grade.FightEnd_Attack2)
			{
				// An end stage arriving while the fight is shown with data is left to Update,
				// which ends the fight after playback and the wait.
				if(!IsFighting)
				{
					endCurFight();
					Log.LogInfo(Rate.Error, "FightStage-->Object is fighting，Ready Overed, CurFightID:");
				}
				else if(!HasData)
				{
					endCurFight();
					Log.LogInfo(Rate.Error, "FightStage-->Object has no fight data，Ready Overed, CurFightID:");
				}
			}
			else
			{
				if(!IsFighting)
				{
					requestFightData();
				}
				else
				{
					if(m_curFightStageServer == Grade.ServerOK)
					{
						// A ServerOK stage opens a new empty snapshot. The buff and action
						// messages that follow fill it.
						m_curListFightActionSet.Add(new BattleSnapshot());
					}
				}
			}
		}
		else
		{
			if(fightStageServer == Grade.FightEnd_Attack1
			   || fightStageServer == Grade.FightEnd_Attack2)
			{
				clearNextFight();
			}
			else
			{
				m_nextFightID = fightID;
				m_nextFightStageServer = fightStageServer;
				m_nextFightRounds = fightRounds;
			}
		}
	}

	/// <summary>
	/// Clears the request throttle. A fight id that differs from the current one drops all queued
	/// snapshots. If the fight is not yet shown, the loading screen is given this object, the
	/// callback name and the members for a later setup; otherwise setup runs now.
	/// </summary>
	private void recvFightMemberInfo(object[] recvArgs)
	{
		m_lastRequestDataTime = -999.0f;

		MonoSingleton<SceneMng>.Instance.m_localPlayer.enterFightClear();

		ushort fightID = m_curFightID;
		m_curFightID = (ushort)recvArgs[0];
		m_curFightType = (Option)(byte)recvArgs[1];
		if(fightID != 0
		   && m_curFightID != fightID)
		{
			Log.LogInfo(Rate.Error, string.Format("CurFightID {0} not equal MemberInfo fightID: {1}", fightID, m_curFightID));
			m_curListFightActionSet.Clear();
		}
		
		if(!IsFighting)
		{
			UILoading.m_instance.reset(true);
			UILoading.m_instance.callbackObj = this.gameObject;
			UILoading.m_instance.callbackFun = "callbackReadyToFight";
			UILoading.m_instance.callbackParam = (StageInfo[])recvArgs[2];
			UILoading.m_instance.isFightLoading = true;

			IBaseUI<UILoading>.simpleShow();
		}
		else
		{
			callbackReadyToFight((StageInfo[])recvArgs[2]);
		}
	}

	/// <summary>
	/// Marks the given fighter as done choosing, unless playback is running.
	/// </summary>
	private void recvFightActionReady(object[] recvArgs)
	{
		if(!HasData)
		{
			return;
		}

		ushort fightID = (ushort)recvArgs[0];
		if(fightID != m_curFightID)
		{
			return;
		}

		byte fightIndex = (byte)recvArgs[1];

		if(CurFightStage != Block.Action_Launch)
		{
			m_arrMembers[fightIndex].m_actionReadying = false;
		}
	}

	/// <summary>
	/// Appends buff states to the newest snapshot, which the preceding ServerOK stage message
	/// created.
	/// </summary>
	private void recvFightActionPreBuff(object[] recvArgs)
	{
		if(!HasData)
		{
			return;
		}
		
		ushort fightID = (ushort)recvArgs[0];
		if(fightID != m_curFightID)
		{
			return;
		}
		
		m_curListFightActionSet[m_curListFightActionSet.Count - 1].states.AddRange((BuffStatus[])recvArgs[1]);
	}

	/// <summary>
	/// Appends one action to the newest snapshot. Playback runs the actions in arrival order.
	/// </summary>
	private void recvFightActions(object[] recvArgs)
	{
		if(!HasData)
		{
			return;
		}
		
		ushort fightID = (ushort)recvArgs[0];
		if(fightID != m_curFightID)
		{
			return;
		}
		
		m_curListFightActionSet[m_curListFightActionSet.Count - 1].actions.Add((BattleAction)recvArgs[1]);
	}

	/// <summary>
	/// Remembers which fighter collider, if any, is under the press point, within 300 units on
	/// layer 16.
	/// </summary>
	private void onPickPress(Vector2 _op, int _btnIdx)
	{
		RaycastHit rayHit;
		Ray ray = m_cameraFight.camera.ScreenPointToRay(_op);
		LayerMask mask = 1 << 16;
		if(Physics.Raycast(ray, out rayHit, m_pickupDis, mask))
		{
			m_curPressCollider = rayHit.collider;
		}
		else
		{
			m_curPressCollider = null;
		}
	}

	/// <summary>
	/// Selects only when release hits the same collider as the press. The press is cleared either
	/// way.
	/// </summary>
	private void onPickRelease(Vector2 _op, int _btnIdx)
	{
		RaycastHit rayHit;
		Ray ray = m_cameraFight.camera.ScreenPointToRay(_op);
		LayerMask mask = 1 << 16;
		if(Physics.Raycast(ray, out rayHit, m_pickupDis, mask))
		{
			if(m_curPressCollider == rayHit.collider)
			{
				selectCollider(m_curPressCollider, _btnIdx, rayHit.point);
			}
		}
		m_curPressCollider = null;
	}

	/// <summary>
	/// Yaw wraps around, so 365 becomes 5. Pitch is clamped to its range.
	/// </summary>
	private void onScreenDrag(Vector2 _od)
	{
		m_cameraYaw += _od.x * GameTime.screenToViewAngleXMulti * GameTime.updateSmoothDeltaTime;
		m_cameraPitch -= _od.y * GameTime.screenToViewAngleYMulti * GameTime.updateSmoothDeltaTime;

		m_cameraYaw = Mathf.Repeat(m_cameraYaw, 360.0f);
		m_cameraPitch = Mathf.Clamp(m_cameraPitch, m_cameraPitchMin, m_cameraPitchMax);
	}

	/// <summary>
	/// A positive scroll value shortens the distance, which is then clamped to the min..max range.
	/// </summary>
	private void onScreenScroll(float _value)
	{
		m_cameraDis -= _value * GameTime.screenToViewMultiDistance * GameTime.updateSmoothDeltaTime;
		m_cameraDis = Mathf.Clamp(m_cameraDis, m_cameraDisMin, m_cameraDisMax);
	}
}
