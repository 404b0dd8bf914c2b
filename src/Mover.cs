/*
 * Drives a scene object from Update in a fixed order: follow, then straight-line movement, then
 * animation timing. moveTo sets a destination, turns to face it and starts the run animation;
 * updateMove steps toward the destination at CurMoveSpeed and calls stopMove on arrival, which
 * switches to idle. updateFollow feeds moveTo with a point m_followDistance away from the target,
 * or teleports when far behind. changeAni plays AniRow rows on every Animation in
 * m_listAnimations, and updateAni chains to the next animation when a timed one runs out.
 */
using System.Collections.Generic;
using UnityEngine;
using App.Net;
using Game;

//--------------------------------------
// 场景中会移动的对象的基类（角色、宠物、天使、NPC、战斗单位）：
// 位置与朝向、走向目标点、跟随、动作、特效与音效、包围盒
//--------------------------------------
public class Mover : MonoBehaviour
{
	// 动作表(AniRow)中各基本动作的行号
	public const ushort AniIdle = 1;
	public const ushort AniRun = 2;
	public const ushort AniAttack = 3;
	public const ushort AniSkill = 4;
	public const ushort AniAttacked = 5;
	public const ushort AniDie = 6;
	public const ushort AniJump = 7;

	public Transform m_cachedTransform;
	public BoxCollider m_collider;
	public Vector3 m_boundSize = Vector3.one;
	public float m_fixHeight = 0f;

	public bool m_enableCollider = true;
	public bool m_enableNav = true;
	public bool m_enableShadow = true;
	public bool m_isStatic = false;

	// 本版本没有导航网格：开启寻路的对象自己走直线，关闭时为空
	public Behaviour m_navMeshAgent;

	public float BaseMoveSpeed = 3f;
	public float CurMoveSpeed = 3f;

	public Mover m_followTarget;
	private bool m_followSyncSpeed;
	private bool m_followFlash;
	private float m_followDistance;

	public List<Animation> m_listAnimations = new List<Animation>();
	public List<GameObject> m_listModelSelectedEffect = new List<GameObject>();

	private ushort m_modelId;
	private ushort m_curAniId;
	/// <summary>
	/// This holds the Time.time at which a timed animation ends, or -1 while the current animation
	/// loops or chains; updateAni acts only when it is positive.
	/// </summary>
	private float m_curAniEndTime = -1f;
	private bool m_shadowAttached;

	private bool m_hasDestination;
	private Vector3 m_destination;

	// 正在走向目标点
	public bool isNavMoving
	{
		get { return m_hasDestination; }
	}

	public float height
	{
		// The fixed height is used only when it is positive; otherwise the bounding-box height
		// applies, so m_fixHeight 0 with a bound y of 1.8 gives 1.8.
		get { return m_fixHeight > 0f ? m_fixHeight : m_boundSize.y; }
	}

	public float averageRadius
	{
		// This is half the mean of the x and z extents: a 0.5 by 0.5 footprint gives
		// (0.5+0.5)*0.25 = 0.25.
		get { return (m_boundSize.x + m_boundSize.z) * 0.25f; }
	}

	public ushort RandomAttackAniID
	{
		get { return AniAttack; }
	}

	public ushort RandomFirstSkillAniID
	{
		get { return AniSkill; }
	}

	protected virtual void Awake()
	{
		m_cachedTransform = transform;
	}

	protected virtual void Start()
	{
		// Static objects, or ones with navigation turned off, keep m_navMeshAgent null; otherwise
		// it points at this component.
		if (m_enableNav && !m_isStatic)
		{
			m_navMeshAgent = this;
		}
		if (m_enableCollider)
		{
			m_collider = gameObject.GetComponent<BoxCollider>();
			if (m_collider == null)
			{
				m_collider = gameObject.AddComponent<BoxCollider>();
			}
			Vector3 scale = m_cachedTransform.localScale;
			// BoxCollider.size is in local space, so the world bound is divided by local scale: a
			// bound of 2 on an object scaled by 2 gives a local size of 1.
			m_collider.size = new Vector3(m_boundSize.x / scale.x, m_boundSize.y / scale.y, m_boundSize.z / scale.z);
			// The centre is raised by half the height so the box rests on the pivot instead of
			// straddling it.
			m_collider.center = new Vector3(0, m_collider.size.y * 0.5f, 0);
		}
		attachShadow();
	}

	protected virtual void Update()
	{
		updateFollow();
		updateMove();
		updateAni();
	}

	protected virtual void OnDestroy()
	{
		m_followTarget = null;
		m_hasDestination = false;
	}

	public void attachShadow()
	{
		m_shadowAttached = m_enableShadow;
	}

	// 位置、朝向
	public void setPosition(Vector3 pos)
	{
		// Clearing the destination stops updateMove from pulling the object back toward an old
		// target after a teleport; the animation is left unchanged.
		m_hasDestination = false;
		m_cachedTransform.position = pos;
	}

	public void setFaceAngle(float angle)
	{
		m_cachedTransform.rotation = Quaternion.Euler(0f, angle, 0f);
	}

	public void faceTo(Vector3 pos)
	{
		Vector3 dir = pos - m_cachedTransform.position;
		dir.y = 0f;
		// Turning is skipped when the point is practically at the object's own position, because
		// LookRotation of a zero vector has no direction.
		if (dir.sqrMagnitude > 0.0001f)
		{
			m_cachedTransform.rotation = Quaternion.LookRotation(dir);
		}
	}

	// 走向目标点
	public void moveTo(Vector3 pos)
	{
		m_destination = pos;
		m_hasDestination = true;
		faceTo(pos);
		// Skipping changeAni while already running keeps repeated moveTo calls, such as those made
		// each frame by updateFollow, from restarting the run clip.
		if (m_curAniId != AniRun)
		{
			changeAni(AniRun, -1f, false, -1f);
		}
	}

	// 巡逻点：w 是到达后的停留时间，由调用者处理
	public void moveTo(Vector4 pt)
	{
		moveTo(new Vector3(pt.x, pt.y, pt.z));
	}

	public void stopMove()
	{
		// Idle starts only when a move was in progress, so calling stopMove while standing or
		// mid-attack leaves the animation alone.
		if (m_hasDestination)
		{
			m_hasDestination = false;
			idle(-1f, false);
		}
	}

	// 跟随目标：保持 distance 的距离；syncSpeed 时沿用目标的速度；flash 时离得太远直接瞬移过去
	public void follow(Mover target, bool syncSpeed, bool flash, float distance)
	{
		m_followTarget = target;
		m_followSyncSpeed = syncSpeed;
		m_followFlash = flash;
		m_followDistance = distance;
		// Passing null ends following and halts any move that is under way.
		if (target == null)
		{
			stopMove();
		}
	}

	private void updateFollow()
	{
		if (m_followTarget == null)
		{
			return;
		}
		if (m_followSyncSpeed)
		{
			// The leader's speed is copied every frame, so later changes to it carry over.
			CurMoveSpeed = m_followTarget.CurMoveSpeed;
		}
		Vector3 targetPos = m_followTarget.m_cachedTransform.position;
		Vector3 selfPos = m_cachedTransform.position;
		float dist = Vector3.Distance(selfPos, targetPos);
		// The teleport threshold is ten times the follow distance: with a distance of 2, a gap
		// over 20 snaps the follower onto the target's position.
		if (m_followFlash && dist > m_followDistance * 10f)
		{
			setPosition(targetPos);
			return;
		}
		if (dist > m_followDistance)
		{
			// The direction runs from the target back to the follower, so the goal lies on the
			// follower's side at exactly m_followDistance; a target at the origin, a follower at
			// (5,0,0) and a distance of 2 give a goal of (2,0,0).
			Vector3 dir = selfPos - targetPos;
			dir.y = 0f;
			if (dir.sqrMagnitude > 0.0001f)
			{
				dir.Normalize();
			}
			moveTo(targetPos + dir * m_followDistance);
		}
	}

	private void updateMove()
	{
		if (!m_hasDestination)
		{
			return;
		}
		// MoveTowards never overshoots, so the last step lands exactly on the destination.
		Vector3 pos = Vector3.MoveTowards(m_cachedTransform.position, m_destination, CurMoveSpeed * Time.deltaTime);
		m_cachedTransform.position = pos;
		// Arrival means closer than 0.01 units, the square root of 0.0001.
		if ((pos - m_destination).sqrMagnitude < 0.0001f)
		{
			stopMove();
		}
	}

	// 动作
	public void importModelAni(ushort modelId)
	{
		m_modelId = modelId;
		// The current animation, or idle if none has played yet, is reapplied with force so the
		// newly imported model picks it up.
		changeAni(m_curAniId != 0 ? m_curAniId : AniIdle, -1f, true, -1f);
	}

	// time > 0 时播完回到待机；否则循环，或接动作表中的下一个动作
	public void changeAni(ushort aniId, float time, bool force, float fadeTime)
	{
		// An untimed request for the clip already playing is ignored unless forced; a timed
		// current clip can always be replaced.
		if (!force && aniId == m_curAniId && m_curAniEndTime < 0f)
		{
			return;
		}
		m_curAniId = aniId;
		// For example, time 1.5 at Time.time 10 ends at 11.5; zero or negative means the clip has
		// no end time.
		m_curAniEndTime = time > 0f ? Time.time + time : -1f;
		AniRow row = getAniRow(aniId);
		// The id and end time are stored before the row check, so updateAni still times the
		// animation when its table row is missing.
		if (row == null)
		{
			return;
		}
		foreach (Animation animation in m_listAnimations)
		{
			if (animation == null)
			{
				continue;
			}
			// The row's speed is set on the clip state before playing, so the clip starts at that
			// rate.
			animation[row.Name].speed = row.Speed;
			if (fadeTime > 0f)
			{
				animation.CrossFade(row.Name, fadeTime);
			}
			else
			{
				animation.Play(row.Name);
			}
		}
	}

	private void updateAni()
	{
		if (m_curAniEndTime > 0f && Time.time >= m_curAniEndTime)
		{
			m_curAniEndTime = -1f;
			// A timed death animation stays on its last state and never chains onward.
			if (m_curAniId == AniDie)
			{
				return;
			}
			AniRow row = getAniRow(m_curAniId);
			// The row's NextId is used when it is set; otherwise run plays while a destination
			// remains, and idle plays when none does.
			ushort next = (row != null && row.NextId != 0) ? row.NextId : (m_hasDestination ? AniRun : AniIdle);
			changeAni(next, -1f, true, -1f);
		}
	}

	// 动作表还没载入、或没有这一行时为空
	private AniRow getAniRow(ushort aniId)
	{
		TableLoader tables = Singleton<TableLoader>.Instance;
		// HasRow is checked before GetRow, so an unloaded table or an unknown id gives null.
		return (tables != null && tables.HasRow<AniRow>(aniId)) ? tables.GetRow<AniRow>(aniId) : null;
	}

	public void idle(float time, bool force)
	{
		changeAni(AniIdle, time, force, -1f);
	}

	public void jump(float time, bool force)
	{
		changeAni(AniJump, time, force, -1f);
	}

	public void attacked(float time, bool force)
	{
		changeAni(AniAttacked, time, force, -1f);
	}

	public void die(float time, bool force)
	{
		// stopMove may switch to idle first; the changeAni that follows replaces it with the death
		// animation, since the ids differ.
		stopMove();
		changeAni(AniDie, time, force, -1f);
	}

	// 特效与音效
	public void playEffect(string effectName, float delay)
	{
		MonoSingleton<EffectMng>.Instance.playEffect(effectName, m_cachedTransform, delay);
	}

	public void playSE(string seName, float delay)
	{
		MonoSingleton<AudioMng>.Instance.playSE(seName, m_cachedTransform.position, delay);
	}

	// 包围盒：取模型渲染器的范围，没有时用给出的默认大小
	public void reCalculateBound(float defaultX, float defaultY, float defaultZ)
	{
		Vector3 size = Vector3.zero;
		foreach (Renderer renderer in gameObject.GetComponentsInChildren<Renderer>())
		{
			// Vector3.Max keeps the largest extent on each axis across the renderers, not the size
			// of their combined bounds.
			size = Vector3.Max(size, renderer.bounds.size);
		}
		// The defaults apply when any axis is zero, as with no renderers; they are scaled by
		// lossyScale to match the world-space renderer bounds.
		if (size.x <= 0f || size.y <= 0f || size.z <= 0f)
		{
			size = Vector3.Scale(new Vector3(defaultX, defaultY, defaultZ), m_cachedTransform.lossyScale);
		}
		m_boundSize = size;
	}

	// 头顶的屏幕坐标
	public Vector3 getHeadScreen2DPos()
	{
		Vector3 head = m_cachedTransform.position + Vector3.up * height;
		Camera camera = Camera.main;
		// Without a main camera, the world position of the head is returned unchanged.
		return camera != null ? camera.WorldToScreenPoint(head) : head;
	}
}
