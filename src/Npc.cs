/*
 * Sets up an NPC from its config: its layer and collider by Count2 type, its move speeds, an
 * optional particle effect and an optional Guard object. Each frame Update walks the configured
 * roam points in order, waiting at each before moving on, and holds still while the talk UI is
 * showing for this NPC. The guard trigger callbacks pass Role colliders on layer 17 to
 * checkTraceObj, which follows the nearest one and heads back to the guard's position when the
 * followed one leaves. triggerFun either runs the NPC's single function or opens the talk UI.
 */
using System;
using UnityEngine;
using StringResources;
using App.Display;
using App.Codecs;
using App.Net;
using Game;
using App.PetPlacement;

public class Npc : Mover
{
	public NpcInfo m_npcInfo;
	/// <summary>
	/// Index into RoamPoints; it advances when a move ends and wraps to 0 in Update.
	/// </summary>
	private int m_curRoamIndex;
	/// <summary>
	/// Time the current wait started; Update compares it with the roam point's w.
	/// </summary>
	private float m_curRoamStartTime;
	private Guard m_guard;
	
	public Npc () {}

	protected override void Start ()
	{
		m_isStatic = m_npcInfo.Config.IsStatic();
		if (m_npcInfo.Config.Type == Count2.Trigger) {
			gameObject.layer = 18;
			// Trigger NPCs skip base.Start and turn off navigation and shadow.
			Vector3 localScale = m_cachedTransform.localScale;
			m_collider = gameObject.GetComponent<BoxCollider>();
			if (m_collider == null) {
				m_collider = gameObject.AddComponent<BoxCollider>();
				// Dividing by local scale gives one world unit per axis, e.g. scale 2 gives size
				// 0.5.
				m_collider.size = new Vector3(1.0f/localScale.x, 1.0f/localScale.y, 1.0f/localScale.z);
				// Lifting the center by half the height puts the box's bottom at the pivot.
				m_collider.center = new Vector3(0, m_collider.size.y*0.5f, 0);
			}
			// A nonzero ColliderSize overrides the default, also divided by scale so its world
			// size matches the config.
			if (!GameTime.Approximately(m_npcInfo.Config.ColliderSize, Vector3.zero, 0.01f)) {
				m_collider.size = new Vector3(m_npcInfo.Config.ColliderSize.x/localScale.x, m_npcInfo.Config.ColliderSize.y/localScale.y, m_npcInfo.Config.ColliderSize.z/localScale.z);
				m_collider.center = new Vector3(0, m_collider.size.y*0.5f, 0);
			}
			m_collider.isTrigger = true;
			m_enableNav = false;
			m_enableShadow = false;
			m_boundSize.y = m_collider.bounds.size.y;
		} else if (m_npcInfo.Config.Type == Count2.Pickup) {
			gameObject.layer = 18;
			base.Start();
			m_collider.isTrigger = true;
			// Widens x and z by 2.5, e.g. 1 becomes 2.5; height is unchanged.
			m_collider.size = new Vector3(m_collider.size.x*2.5f, m_collider.size.y, m_collider.size.z*2.5f);
		} else if (m_npcInfo.Config.Type == Count2.Decoration) {
			gameObject.layer = 10;
			m_enableCollider = false;
			base.Start();
		} else {
			gameObject.layer = 10;
			base.Start();
		}
		// Base speed is 70% of the config value, e.g. 10 gives 7, while current speed starts at
		// the full value.
		BaseMoveSpeed = m_npcInfo.Config.MoveSpeed * 0.7f;
		CurMoveSpeed = m_npcInfo.Config.MoveSpeed;
		if (m_npcInfo.Config.HasParticle()) {
			string particleType = Singleton<SceneNpcManager>.Instance.StateLabels[(int)m_npcInfo.Config.ParticleType];
			if (particleType.Length > 0) {
				GameObject particleObj = Singleton<ModelLoader>.Instance.LoadModelFromResource(WWWResourceMng.EffectPath, particleType, string.Empty);
				if (particleObj != null) {
					particleObj.name = particleType;
					Transform particleTrans = particleObj.transform;
					particleTrans.parent = m_cachedTransform;
					particleTrans.localPosition = Vector3.zero;
					particleTrans.localRotation = Quaternion.identity;
					particleTrans.localScale = Vector3.one;
					// Start sizes grow by 1.5 times averageRadius, e.g. radius 2 triples them.
					float perScale = averageRadius*1.5f;
					ParticleSystem[] particles = particleObj.GetComponentsInChildren<ParticleSystem>();
					foreach (ParticleSystem particle in particles) {
						particle.startSize *= perScale;
					}
				}
			}
		}
		if (m_npcInfo.Config.GuardRadius > 0) {
			m_guard = new GameObject(StringTable.GetGuardName()).AddComponent<Guard>();
			m_guard.setOwner(m_cachedTransform, m_npcInfo.Config.GuardRadius);
		}
	}
	
	protected override void Update ()
	{
		// Read before base.Update so that a move ending this frame can be detected.
		bool isNavMoving = this.isNavMoving;
		base.Update();
		int rutoteCount = m_npcInfo.Config.RoamPoints.Count;
		if (rutoteCount == 0) return;
		if (m_navMeshAgent == null) {
			Log.LogInfo(Rate.Npc, string.Format(StringTable.GetNoNavAgentFormat(), m_npcInfo.Config.Id));
			return;
		}
		if (UINpcTalk.isSimpleShow() && MonoSingleton<UINpcTalk>.Instance.getTrigerNpc() == this) {
			if (this.isNavMoving)
				stopMove();
			return;
		}
		if (m_curRoamIndex >= rutoteCount)
			m_curRoamIndex = 0;
		if (!this.isNavMoving) {
			// Just arrived: restart the wait timer and advance; the wrap at 95 runs next frame.
			if (isNavMoving) {
				m_curRoamStartTime = GameTime.CurrentTime;
				++m_curRoamIndex;
				return;
			}
			Vector4 pt = m_npcInfo.Config.RoamPoints[m_curRoamIndex];
			// The w component is the wait before leaving; moveTo gets the xyz part.
			if (GameTime.CurrentTime - m_curRoamStartTime > pt.w) {
				m_curRoamStartTime = GameTime.CurrentTime;
				moveTo(pt);
			}
		}
	}
	
	public void refreshNpcInfo()
	{
		if (m_npcInfo.Config.Type == Count2.Decoration)
			return;
		MonoSingleton<Text3DMng>.Instance.addMoverText3D(m_npcInfo.GetDisplayName(), this, true);
	}
	
	public void triggerFun()
	{
		int fCount = m_npcInfo.Config.Functions.Count;
		// One function runs at once, several open the talk UI, none does nothing.
		if (fCount == 1) {
			m_npcInfo.Config.Functions[0].Execute();
		} else if (fCount > 1) {
			UINpcTalk.simpleShow(this, (ushort)0, true);
		}
	}
	
	private void onGuardTriggerEnter(Collider collider)
	{
		// Equals(null) also catches destroyed Unity objects.
		if (collider != null && !collider.Equals(null)) {
			int layer = collider.gameObject.layer;
			if (layer == 17) {
				Role role = collider.GetComponent<Role>();
				checkTraceObj(role, false);
			}
		}
	}
	
	private void onGuardTriggerExit(Collider collider)
	{
		if (collider != null && !collider.Equals(null)) {
			int layer = collider.gameObject.layer;
			if (layer == 17) {
				Role role = collider.GetComponent<Role>();
				checkTraceObj(role, true);
			}
		}
	}
	
	private void onGuardTriggerStay(Collider collider)
	{
		if (collider != null && !collider.Equals(null)) {
			int layer = collider.gameObject.layer;
			if (layer == 17) {
				Role role = collider.GetComponent<Role>();
				checkTraceObj(role, false);
			}
		}
	}
	
	private void checkTraceObj(Mover target, bool isExit)
	{
		if (m_followTarget == target) {
			if (isExit) {
				// Stops following the role that left, then walks back to the guard's local
				// position.
				follow(null, false, true, 1.3f);
				moveTo(m_guard.m_cachedTransform.localPosition);
			}
		} else if (isExit) {
			return;
		} else if (m_followTarget == null) {
			follow(target, false, false, averageRadius);
		} else {
			Vector3 selfPosition = m_cachedTransform.position;
			float curDist = GameTime.Distance(selfPosition, m_followTarget.m_cachedTransform.position);
			float curDist2 = GameTime.Distance(selfPosition, target.m_cachedTransform.position);
			// Switches targets only if the new role is strictly closer.
			if (curDist2 < curDist) {
				follow(target, false, false, averageRadius);
			}
		}
	}
}
