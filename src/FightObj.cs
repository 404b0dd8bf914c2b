/*
 * Drives one combatant in a turn-based battle scene: it loads and swaps its model and idle effect,
 * keeps its screen-space name, buff, HP and MP widgets in place each frame, and plays back one
 * server-decided BattleAction as timed stages. launchAction stores the action and sets
 * m_curActionStage to BeginRound, and Update then calls updateAction every frame until the stage
 * reaches EndFightMoveOk. updateAction walks the action's targets, sub-actions and extra actions,
 * and updateExtraAction handles the extra actions. Both apply HP and MP changes through setNewHPMP
 * and buffs through appendBuff and relieveBuff. Two lazily started timers, one for walking and one
 * for sub-actions, set the pace of every stage, and they are restarted by writing -1 to their
 * start fields.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using App.PetPlacement;
using App.Codecs;
using App.Net;
using App.Display;
using Game;
using StringResources;

/// <summary>
/// A Mover whose position, facing and animation are driven only by battle playback; the members of
/// the fight are reached through FightMng.m_arrMembers by target index.
/// </summary>
public class FightObj : Mover
{
    /// <summary>
    /// Empty placeholder object, created only while no real model could be loaded and destroyed
    /// once one is.
    /// </summary>
    public GameObject m_defaultModel;

    /// <summary>
    /// Model instance built from m_baseModelID; destroying it and setting it to null makes the next
    /// check frame rebuild it.
    /// </summary>
    public GameObject m_baseModel;
    /// <summary>
    /// Model table id currently wanted; 0 means no model row, so only the placeholder is used.
    /// </summary>
    private UInt16 m_baseModelID = 0;

    /// <summary>
    /// Idle effect attached at the root; its GameObject name is set to the effect label and
    /// compared on later check frames to decide whether to replace it.
    /// </summary>
    public GameObject m_baseEffect;
    /// <summary>
    /// The effect instance that m_baseEffectScale belongs to, so a newly loaded effect starts from
    /// scale 1 again.
    /// </summary>
    private GameObject m_scaledBaseEffect = null;
    /// <summary>
    /// Particle size factor already applied to m_scaledBaseEffect; later rescales multiply by the
    /// ratio against this value.
    /// </summary>
    private float m_baseEffectScale = 1.0f;

    /// <summary>
    /// Battle record for this combatant; seed is read as current HP (isDead tests it for 0) and
    /// offset as current MP, and setNewHPMP writes both.
    /// </summary>
    public StageInfo m_fightObjInfo;

    /// <summary>
    /// Head-up widgets, parented under Text2DMng rather than under this object, so removeHeadInfo
    /// has to destroy them by hand.
    /// </summary>
    private UILabel m_labelName = null;
    private UISlider m_hpSlider = null;
    private UISlider m_mpSlider = null;
    private UILabel m_labelBuff = null;


    /// <summary>
    /// Name shown above the head, refreshed from the tables or the role entry on check frames.
    /// </summary>
    private string m_headName = string.Empty;
	/// <summary>
	/// Name used in the fight log text built by launchAction.
	/// </summary>
	private string m_uiName = string.Empty;


    /// <summary>
    /// When false the MP slider is destroyed on the next frame rather than hidden.
    /// </summary>
    public bool m_showMP = true;
    public bool m_showHP = true;

    /// <summary>
    /// For Player combatants, wraps the head name in an extra format string while true.
    /// </summary>
    public bool m_actionReadying = true;







    public Vector3 m_originalPos;//原点
    public Vector3 m_originalDir;


    /// <summary>
    /// Playback stage; Update only advances the action while this is neither None nor
    /// EndFightMoveOk.
    /// </summary>
    public Bank m_curActionStage = Bank.None;
    /// <summary>
    /// Action being played; its target, sub-action and extra-action lists are consumed in place as
    /// playback proceeds.
    /// </summary>
    private BattleAction m_curAction;



    /// <summary>
    /// Set once an escape sequence succeeds for this object.
    /// </summary>
    public bool m_escape = false;


    /// <summary>
    /// Active buff visuals: ItemId holds the buff id, SlotIndex the rounds left and SlotObject the
    /// effect instance, with at most one entry per buff id.
    /// </summary>
    private List<EquipSlot> m_listBuffEffect = new List<EquipSlot>();

    
	#region 计算 移动进度
    /// <summary>
    /// Base walking time; the value actually used is ScaleActionMoveTime.
    /// </summary>
    private float m_actionMoveTime = 0.5f; //走路的时间
	
	/// <summary>
	/// Walking time scaled by FightMng.FightTimeScale and clamped to at least 0.1; for example 0.5
	/// * 0.1 = 0.05 is clamped to 0.1.
	/// </summary>
	public float ScaleActionMoveTime
	{
		get {
			float tmp = m_actionMoveTime*MonoSingleton<FightMng>.Instance.FightTimeScale;
			return Mathf.Max(0.1f, tmp);
		}
	}
	
    /// <summary>
    /// Real time when the current walk began; a negative value means no walk is running.
    /// </summary>
    private float m_curActionMoveStartTime = -1.0f;
	
	/// <summary>
	/// Fraction of the walk elapsed. The first read starts the clock, so it returns 0 on that
	/// frame. Callers reset the start field to -1 when a walk ends so the next walk starts fresh.
	/// </summary>
	public float CurActionMoveProcess
	{
		get {
			if (m_curActionMoveStartTime < 0.0f)
			{
				m_curActionMoveStartTime = GameTime.realTime;
			}
			
			return (GameTime.realTime - m_curActionMoveStartTime) / ScaleActionMoveTime;
		}
	}
	#endregion
	
	#region 计算副动作时间
    /// <summary>
    /// Base length of one sub-action; updateAction overwrites it every frame from the skill or item
    /// before any timing is read.
    /// </summary>
    private float m_subActionTime = 0.8f; //击中副动作需要消耗的时间

	/// <summary>
	/// Sub-action length scaled by the fight time scale, floored at 0.1; with a skill animationTime
	/// of 1.2 and scale 1 this is 1.2.
	/// </summary>
	public float ScaleSubActionTime
	{
		get {
			float tmp = m_subActionTime*MonoSingleton<FightMng>.Instance.FightTimeScale;
			return Mathf.Max(0.1f, tmp);
		}
	}
	
	/// <summary>
	/// Real time when the current sub-action began; negative means none is running. Code checks
	/// this before it reads CurSubActionProcess so that one-shot work runs only on the first frame.
	/// </summary>
	private float m_curSubActionStartTime = -1.0f;
	
	/// <summary>
	/// Fraction of the sub-action elapsed. Like CurActionMoveProcess, the first read starts the
	/// clock, and a value of 1 or more tells the caller to finish the step.
	/// </summary>
	public float CurSubActionProcess
	{
		get {
			if (m_curSubActionStartTime < 0.0f)
			{
				m_curSubActionStartTime = GameTime.realTime;
			}
			
			return (GameTime.realTime - m_curSubActionStartTime) / ScaleSubActionTime;
		}
	}
	#endregion
	

    /// <summary>
    /// Navigation is switched off and the object marked static, because fight movement is written
    /// straight to the transform by this class.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        m_enableNav = false;
        m_isStatic = true;
    }

    /// <summary>
    /// Records the home position and facing after base setup; walks return here, and launchAction
    /// snaps back here.
    /// </summary>
    protected override void Start()
    {
        base.Start();
        m_originalPos = m_cachedTransform.position;
        m_originalDir = m_cachedTransform.forward.normalized;
    }

    /// <summary>
    /// The head widgets live under Text2DMng, so they would outlive this object unless removed
    /// here.
    /// </summary>
    protected override void OnDestroy()
    {
        base.OnDestroy();
        removeHeadInfo();
    }

    /// <summary>
    /// Destroys each widget that exists and nulls the field, so updateShowText would build a fresh
    /// one if it ran again.
    /// </summary>
    protected void removeHeadInfo()
    {
        if (null != m_labelName)
        {
            UnityEngine.GameObject.Destroy(m_labelName.gameObject);
            m_labelName = null;
        }

        if (null != m_hpSlider)
        {
            UnityEngine.GameObject.Destroy(m_hpSlider.gameObject);
            m_hpSlider = null;
        }

        if (null != m_mpSlider)
        {
            UnityEngine.GameObject.Destroy(m_mpSlider.gameObject);
            m_mpSlider = null;
        }

        if (null != m_labelBuff)
        {
            UnityEngine.GameObject.Destroy(m_labelBuff.gameObject);
            m_labelBuff = null;
        }
    }

    /// <summary>
    /// The model is only checked on GameTime check frames, while the head widgets follow the object
    /// every frame.
    /// </summary>
    protected override void Update()
    {
        base.Update();

        if (GameTime.isCheckFrame)
        {
            updateModelLoad();
        }

        updateShowText();

        if (m_curActionStage != Bank.None 
            && m_curActionStage != Bank.EndFightMoveOk)
        {
            updateAction();
        }
    }

    /// <summary>
    /// Works out which model, names and idle effect this combatant should have and loads whatever
    /// is missing. While the model stays unloaded, for example because the asset bundle is not
    /// ready, every check frame tries again and keeps the placeholder in place.
    /// </summary>
    private void updateModelLoad()
    {
        UInt16 modelID = 0;
		string headName = string.Empty;
        string showName = string.Empty;
        // Stack.Hero reads MonsterRow and Stack.Monster reads MercenaryRow; every other protocol
        // takes its model id from the config and its names from the scene role entry.
        if (m_fightObjInfo.Config.GetProtocol() == Stack.Hero)
        {
            MonsterRow hero = Singleton<TableLoader>.Instance.GetRow<MonsterRow>(m_fightObjInfo.Config.GetRawID());
            if (null != hero)
            {
                modelID = hero.model;
				headName = hero.Name;
                showName = hero.ShortName();

                // The row's effect enum indexes SceneNpcManager.StateLabels to get the effect
                // name; an empty name means no idle effect.
                string strBaseEffect = Singleton<SceneNpcManager>.Instance.StateLabels[(int)hero.basicSpecialiEffect];
                // An effect whose name differs from the wanted one is destroyed first, so the
                // block below loads the new one.
                if (null != m_baseEffect && !m_baseEffect.name.Equals(strBaseEffect))
                {
                    UnityEngine.GameObject.Destroy(m_baseEffect);
                    m_baseEffect = null;
                }
                if (null == m_baseEffect && strBaseEffect.Length > 0)
                {
                    m_baseEffect = Singleton<ModelLoader>.Instance.LoadModelFromBundle(WWWResourceMng.m_bundleEffect, strBaseEffect, string.Empty);
                    if (null != m_baseEffect)
                    {
                        m_baseEffect.name = strBaseEffect;
                        Transform tfBaseEffect = m_baseEffect.transform;
                        tfBaseEffect.parent = m_cachedTransform;
                        tfBaseEffect.localPosition = Vector3.zero;
                        tfBaseEffect.localRotation = Quaternion.identity;
                        tfBaseEffect.localScale = Vector3.one;
                    }
                }
            }
        }
        else if (m_fightObjInfo.Config.GetProtocol() == Stack.Monster)
        {
            MercenaryRow npc = Singleton<TableLoader>.Instance.GetRow<MercenaryRow>(m_fightObjInfo.Config.GetRawID());
            if (null != npc)
            {
                modelID = npc.model;
				headName = npc.DisplayName;
                showName = headName;

                string strBaseEffect = Singleton<SceneNpcManager>.Instance.StateLabels[(int)npc.m_basicSpecialiEffect];
                if (null != m_baseEffect && !m_baseEffect.name.Equals(strBaseEffect))
                {
                    UnityEngine.GameObject.Destroy(m_baseEffect);
                    m_baseEffect = null;
                }
                if (null == m_baseEffect && strBaseEffect.Length > 0)
                {
                    m_baseEffect = Singleton<ModelLoader>.Instance.LoadModelFromBundle(WWWResourceMng.m_bundleEffect, strBaseEffect, string.Empty);
                    if (null != m_baseEffect)
                    {
                        m_baseEffect.name = strBaseEffect;
                        Transform tfBaseEffect = m_baseEffect.transform;
                        tfBaseEffect.parent = m_cachedTransform;
                        tfBaseEffect.localPosition = Vector3.zero;
                        tfBaseEffect.localRotation = Quaternion.identity;
                        tfBaseEffect.localScale = Vector3.one;
                    }
                }
            }
        }
        else
        {
            modelID = m_fightObjInfo.Config.GetModelID();
            // Names are only refreshed while the role entry exists and has needsRefresh set;
            // otherwise both names stay empty and are written as empty below.
            RoleInfoSync localHumanInfo = Singleton<SceneRoleManager>.Instance.GetRoleEntry(m_fightObjInfo.Config, true);
			if (null != localHumanInfo && localHumanInfo.needsRefresh)
            {
                string selfName = StringTable.GetString494();
                // Picks one of two label strings depending on whether this combatant's stage
                // equals the local player's, and passes it to both name formatters.
                if (m_fightObjInfo.GetStage() != MonoSingleton<FightMng>.Instance.LocalPlayerFighter.m_fightObjInfo.GetStage())
                {
                    selfName = StringTable.GetString212();
                }

                headName = localHumanInfo.Data.FightShowColorHeadName(false, false, true, false, selfName, true, 2);
                showName = localHumanInfo.Data.FightShowColorHeadName(false, false, true, false, selfName, false, 0);
            }
        }

        // A changed model id discards the old model so the block below loads the new one.
        if (m_baseModelID != modelID)
        {
            m_baseModelID = modelID;
            if (null != m_baseModel)
            {
                UnityEngine.GameObject.Destroy(m_baseModel);
                m_baseModel = null;
            }
        }

		if (!m_headName.Equals(headName))
        {
            m_headName = headName;
        }
        if (!m_uiName.Equals(showName))
        {
            m_uiName = showName;
        }

        // From here on the code runs only when no model exists, either on first load, after an id
        // change or after a failed load.
        if (null == m_baseModel)
        {
            if (m_baseModelID != 0)
            {
                //有模型预设
                ModelData modelInfo = Singleton<TableLoader>.Instance.GetRow<ModelData>(m_baseModelID);
                if (null != modelInfo)
                {
                    //使用资源资源包加载
                    UnityEngine.AssetBundle ab = MonoSingleton<WWWResourceMng>.Instance.loadResBackstage(modelInfo.assetBundleName, modelInfo.fileName);
                    // loadResBackstage can return null while the bundle is not ready; the model
                    // then stays null and the placeholder is used until a later check frame
                    // succeeds.
                    if (null != ab)
                    {
                        m_baseModel = Singleton<ModelLoader>.Instance.LoadModelFromBundle(ab, modelInfo.resourceName, modelInfo.extName);
                        if (null != m_baseModel)
                        {
                            Transform tfModel = m_baseModel.transform;
                            tfModel.parent = m_cachedTransform;
                            tfModel.localPosition = Vector3.zero;
                            tfModel.localRotation = Quaternion.identity;
                            tfModel.localScale = new UnityEngine.Vector3(modelInfo.scale, modelInfo.scale, modelInfo.scale);

                            // Head height and animations come from the model row, so they are set
                            // only when the real model loads.
                            m_fixHeight = modelInfo.GetHeight();
                            importModelAni(m_baseModelID);
                        }
                    }
                }
            }

            // Exactly one of the placeholder and the real model is kept under the root.
            if (null == m_baseModel)
            {
                if (null == m_defaultModel)
                {
                    m_defaultModel = new UnityEngine.GameObject(StringTable.GetString1276());
                    Transform tfDefaultModel = m_defaultModel.transform;
                    tfDefaultModel.parent = m_cachedTransform;
                    tfDefaultModel.localPosition = Vector3.zero;
                    tfDefaultModel.localRotation = Quaternion.identity;
                    tfDefaultModel.localScale = Vector3.one;
                }
            }
            else
            {
                if (null != m_defaultModel)
                {
                    UnityEngine.Object.Destroy(m_defaultModel.gameObject);
                    m_defaultModel = null;
                }
            }

            // Rebuilds the animation list, bounds and effect scale for whichever model is now
            // present.
            modelsChanged();

            //补发一个死亡动作
            if(isDead())
            {
				die(-1, true);
			}
        }
    }

    /// <summary>
    /// Places the buff line, MP bar, HP bar and name above the head, stacking upward in screen
    /// space. For example, starting at y 10: the buff label is put at 25 and the stack goes to 27;
    /// an MP bar with fullSize (100,10) at scale 0.5 is 50 wide, so it is offset by -25 to centre
    /// it, sits at 27 and raises the stack to 32; HP at 32 raises it to 37; the bottom-pivot name
    /// sits at 37.
    /// </summary>
    private void updateShowText()
    {
        Vector3 posScreen = getHeadScreen2DPos();
        Vector3 boxSize = new Vector3(0, 10, 0);

        string strBuff = string.Empty;
        // Concatenates each tracked buff's short name through a format string; buffs with no short
        // name are left out of the label.
        for (int ix = 0, max = m_listBuffEffect.Count; ix < max; ++ix)
        {
            var buffEffect = m_listBuffEffect[ix];
            BuffData effectInfo = Singleton<TableLoader>.Instance.GetRow<BuffData>(buffEffect.ItemId);
            if (string.IsNullOrEmpty(effectInfo.shortName))
            {
                continue;
            }

            strBuff += string.Format(StringTable.GetString670(), effectInfo.shortName);
        }
        // With no text, or when dead, the buff label is only hidden and kept for reuse.
        if (strBuff.Length <= 0 || isDead())
        {
            if (null != m_labelBuff)
            {
                m_labelBuff.gameObject.SetActive(false);
            }
        }
        else
        {
            if (null == m_labelBuff)
            {
                m_labelBuff = new UnityEngine.GameObject(StringTable.GetString1277()).AddComponent<UILabel>();
                m_labelBuff.gameObject.layer = MonoSingleton<Text2DMng>.Instance.gameObject.layer;
                m_labelBuff.cachedTransform.parent = MonoSingleton<Text2DMng>.Instance.m_cachedTransform;
                // Labels get a fixed 24-unit scale, a black shadow and depth -3.
                m_labelBuff.cachedTransform.localScale = new Vector3(24, 24, 1);
                m_labelBuff.effectStyle = UILabel.Effect.Shadow;
                m_labelBuff.effectColor = Color.black;
                m_labelBuff.font = MonoSingleton<UIManager>.Instance.m_uiFont;
                m_labelBuff.pivot = UIWidget.WidgetPivot.Top;
                m_labelBuff.depth = -3;
            }
            m_labelBuff.gameObject.SetActive(true);
            m_labelBuff.text = strBuff;
            
            boxSize.x = 0;
            boxSize.y += 15;
            m_labelBuff.cachedTransform.localPosition = posScreen + boxSize;
            boxSize.y += 2;  //buff距离血量的偏移
        }


        //mp
        if (m_showMP)
        {
            if (null == m_mpSlider)
            {
                m_mpSlider = (UnityEngine.Object.Instantiate(Resources.Load(StringTable.GetString1278()))as UnityEngine.GameObject).GetComponent<UISlider>();
                m_mpSlider.cachedTransform.parent = MonoSingleton<Text2DMng>.Instance.m_cachedTransform;
                m_mpSlider.cachedTransform.localRotation = Quaternion.identity;
                m_mpSlider.cachedTransform.localScale = new Vector3(0.5f, 0.5f, 1);
            }

            if (isDead())
            {
                m_mpSlider.gameObject.SetActive(false);
            }
            else
            {
                m_mpSlider.gameObject.SetActive(true);

                // Slider size on screen is its local scale times fullSize, and is used both to
                // centre the bar and to advance the stack.
                Vector2 sliderSize = m_mpSlider.cachedTransform.localScale;
                sliderSize.x *= m_mpSlider.fullSize.x;
                sliderSize.y *= m_mpSlider.fullSize.y;
                boxSize.x = sliderSize.x * -0.5f;
                m_mpSlider.cachedTransform.localPosition = posScreen + boxSize;
                boxSize.y += sliderSize.y;
                // The MP fill comes from offset and rate through GameTime.Divide.
                m_mpSlider.sliderValue = GameTime.Divide(m_fightObjInfo.offset, m_fightObjInfo.rate);
            }
        }
        else
        {
            if (null != m_mpSlider)
            {
                UnityEngine.GameObject.Destroy(m_mpSlider.gameObject);
                m_mpSlider = null;
            }
        }

        //hp
        if (m_showHP)
        {
            if (null == m_hpSlider)
            {
                m_hpSlider = (UnityEngine.Object.Instantiate(Resources.Load(StringTable.GetString1279()))as UnityEngine.GameObject).GetComponent<UISlider>();
                m_hpSlider.cachedTransform.parent = MonoSingleton<Text2DMng>.Instance.m_cachedTransform;
                m_hpSlider.cachedTransform.localRotation = Quaternion.identity;
                m_hpSlider.cachedTransform.localScale = new Vector3(0.5f, 0.5f, 1);
            }

            if (isDead())
            {
                m_hpSlider.gameObject.SetActive(false);
            }
            else
            {
                m_hpSlider.gameObject.SetActive(true);

                Vector2 sliderSize = m_hpSlider.cachedTransform.localScale;
                sliderSize.x *= m_hpSlider.fullSize.x;
                sliderSize.y *= m_hpSlider.fullSize.y;
                boxSize.x = sliderSize.x * -0.5f;
                m_hpSlider.cachedTransform.localPosition = posScreen + boxSize;
                boxSize.y += sliderSize.y;
                // The HP fill comes from seed and scale through GameTime.Divide.
                m_hpSlider.sliderValue = GameTime.Divide(m_fightObjInfo.seed, m_fightObjInfo.scale);
            }
        }
        else
        {
            if (null != m_hpSlider)
            {
                UnityEngine.GameObject.Destroy(m_hpSlider.gameObject);
                m_hpSlider = null;
            }
        }

        // The name label is built once and never destroyed here; only removeHeadInfo removes it.
        if (null == m_labelName)
        {
            m_labelName = new UnityEngine.GameObject(StringTable.GetString117()).AddComponent<UILabel>();
            m_labelName.gameObject.layer = MonoSingleton<Text2DMng>.Instance.gameObject.layer;
            m_labelName.cachedTransform.parent = MonoSingleton<Text2DMng>.Instance.m_cachedTransform;
            m_labelName.cachedTransform.localScale = new Vector3(24, 24, 1);
            m_labelName.effectStyle = UILabel.Effect.Shadow;
            m_labelName.effectColor = Color.black;
            m_labelName.font = MonoSingleton<UIManager>.Instance.m_uiFont;
            m_labelName.pivot = UIWidget.WidgetPivot.Bottom;
            m_labelName.depth = -3;
        }
        // Only Hero combatants hide their name on death; others keep it.
        if (m_fightObjInfo.Config.GetProtocol() == Stack.Hero && isDead())
        {
            m_labelName.gameObject.SetActive(false);
        }
        else
        {
            m_labelName.gameObject.SetActive(true);

            if (m_fightObjInfo.Config.GetProtocol() == Stack.Player && m_actionReadying)
            {
                m_labelName.text = string.Format(StringTable.GetString1280(), m_headName);
            }
            else
            {
                m_labelName.text = m_headName;
            }

            boxSize.x = 0;
            m_labelName.cachedTransform.localPosition = posScreen + boxSize;
        }
    }

    /// <summary>
    /// Advances the current action by one frame. Skills that target Band.Enemy walk to each target
    /// in turn and play the results one target at a time. Any other target type plays once in place
    /// and applies results to all targets in step. Table values are read again every frame because
    /// nothing caches them between frames.
    /// </summary>
    private void updateAction()
    {
        Band skillTarType = Band.None;
        UInt16 atkAni = 0;
        string skillEffectStr = string.Empty;
        string hitEffectStr = string.Empty;
        byte shakeTimes = 0;
        string skillSEStr = string.Empty;
        string hitSEStr = string.Empty;
        // Reset every frame so the timing comes from this action: a found skill gives at least
        // 0.5, an item gives UseItemTime, and anything else gives 0.5.
        m_subActionTime = 0.5f;
        if (m_curAction.kind == BattleAction.ActionKind.UseSkill)
        {
            SkillConfig skillInfo = Singleton<TableLoader>.Instance.GetRow<SkillConfig>(m_curAction.skillId);
            if (null != skillInfo)
            {
                skillTarType = skillInfo.targetType;
                atkAni = skillInfo.animationID;
                skillEffectStr = skillInfo.skillEffect;
                hitEffectStr = skillInfo.hitEffect;
                shakeTimes = skillInfo.shakeTimes;
                skillSEStr = skillInfo.SEPath;
                hitSEStr = skillInfo.hitSEPath;
                m_subActionTime = Mathf.Max(0.5f, skillInfo.animationTime);
            }
        }
        else if (m_curAction.kind == BattleAction.ActionKind.UseItem)
        {
            m_subActionTime = UseItemTime;

            ItemTemplate itemTpl = Singleton<TableLoader>.Instance.GetRow<ItemTemplate>(m_curAction.skillId);
            if (null != itemTpl
                && itemTpl.useType == Stage.UseTypeOneGrid)
            {
                hitSEStr = StringTable.GetString1281();  //使用药品的命中音效
            }
        }

        // When the skill row has no animation, or for items, an enemy-target action uses a random
        // attack animation and any other uses the first random skill animation.
        if (atkAni == 0)
        {
            atkAni = skillTarType == Band.Enemy ? RandomAttackAniID : RandomFirstSkillAniID;
        }

        if (skillTarType == Band.Enemy)
        {
            Vector3 nowPos = m_cachedTransform.position;//当前点
            Vector3 nowDir = m_cachedTransform.forward;

            // Walks toward the first remaining target. Each frame covers the elapsed fraction of
            // the remaining distance, and the stage moves to MidRound once that fraction reaches
            // 1.
            if (m_curActionStage == Bank.BeginRound)
            {
                BattleAction.ActionTarget target = m_curAction.targets[0];
                FightObj objTarget = MonoSingleton<FightMng>.Instance.m_arrMembers[target.targetIndex];
                float radius = averageRadius + objTarget.averageRadius;
                // The stop point is in front of the target's home position by the sum of both
                // radii, facing it; a target at (0,0,5) facing (0,0,-1) with radii 0.5 and 0.5
                // gives (0,0,4) facing (0,0,1).
                Vector3 tarPos = objTarget.m_originalPos + objTarget.m_originalDir * radius;
                Vector3 tarDir = -objTarget.m_originalDir;
				
				m_cachedTransform.position = nowPos+(tarPos-nowPos)*CurActionMoveProcess;
                m_cachedTransform.forward = nowDir +(tarDir-nowDir)*CurActionMoveProcess;
				
				// Resetting the walk clock here lets the next walk, back home or to another
				// target, start from zero.
				if(CurActionMoveProcess>=1.0f) {
					m_curActionMoveStartTime = -1.0f;
					m_curActionStage = Bank.MidRound;
				}
            }
            else if (m_curActionStage == Bank.EndRound)
            {
				m_cachedTransform.position = nowPos+(m_originalPos-nowPos)*CurActionMoveProcess;;
                m_cachedTransform.forward = nowDir +(m_originalDir-nowDir)*CurActionMoveProcess;;
				
				if(CurActionMoveProcess>=1.0f) {
					m_curActionMoveStartTime = -1.0f;
					m_curActionStage = Bank.EndFightMoveOk;
				}
            }
            else if (m_curActionStage == Bank.MidRound)
            {
                // Works on the first remaining target until its sub-actions and then its extra
                // actions are used up; the caller must supply at least one target for an
                // enemy-target action.
                BattleAction.ActionTarget target = m_curAction.targets[0];
                FightObj objTarget = MonoSingleton<FightMng>.Instance.m_arrMembers[target.targetIndex];
                if (target.listSubAction.Count > 0)
                {
                    // First frame of a hit: the target's HP and MP are set, and the attack
                    // animation, effect and sound start at once. The hit effect and sound wait 20%
                    // of the step, and the shake waits 40%; with a 1.2 step that is 0.24 and 0.48.
                    if (m_curSubActionStartTime < 0.0f)
                    {
                        BattleAction.ActionTarget.TargetSubAction subAction = target.listSubAction[0];
                        objTarget.setNewHPMP(subAction.hp, subAction.mp, subAction.flag, 0);
						
						changeAni(atkAni, ScaleSubActionTime ,true, -1);
                        playEffect(skillEffectStr, -1);
                        playSE(skillSEStr, -1);
                        objTarget.playEffect(hitEffectStr, ScaleSubActionTime*0.2f);
						objTarget.playSE(hitSEStr, ScaleSubActionTime*0.2f);
						GameTime.Shake(shakeTimes, ScaleSubActionTime*0.4f);
                    }
					
					// The finished sub-action is dropped, so the next frame starts the following
					// one with a fresh clock.
					if(CurSubActionProcess>=1.0f) {
						m_curSubActionStartTime = -1.0f;
	                    target.listSubAction.RemoveAt(0);
					}
                }
                else if (target.listExtraAction.Count > 0)
                {
                    updateExtraAction(target.listExtraAction, skillTarType);
                }
                else
                {
                    // With this target done, the stage goes to BeginRound to walk to the next
                    // target, or to EndRound to walk home.
                    m_curAction.targets.RemoveAt(0);
                    m_curActionStage = m_curAction.targets.Count > 0 ? Bank.BeginRound : Bank.EndRound;
                }
            }

        }
        else
        {
            // Non-enemy actions play in place: the animation, effect and sound fire once, hit
            // effects on every target wait half a step, and the shake waits 70%. The stage then
            // moves to MidRound after one full step.
            if (m_curActionStage == Bank.BeginRound)
            {
                if (m_curSubActionStartTime < 0.0f)
                {
					changeAni(atkAni, -1 ,true, -1);
                    playEffect(skillEffectStr, -1);
					playSE(skillSEStr, -1);
					
					// Non-enemy actions play in place: the animation, effect and sound fire once,
					// hit effects on every target wait half a step, and the shake waits 70%. The
					// stage then moves to MidRound after one full step.
					GameTime.Shake(shakeTimes, ScaleSubActionTime*0.7f);

                    foreach (var target in m_curAction.targets)
		            {
		                FightObj objTarget = MonoSingleton<FightMng>.Instance.m_arrMembers[target.targetIndex];
		                objTarget.playEffect(hitEffectStr, ScaleSubActionTime*0.5f);
						objTarget.playSE(hitSEStr, ScaleSubActionTime*0.5f);
					}
                }
                
				if(CurSubActionProcess>=1.0f) {
					m_curSubActionStartTime = -1.0f;
					m_curActionStage = Bank.MidRound;
				}
				
            }
            else if (m_curActionStage == Bank.EndRound)
            {
                // Nothing to walk back from, so playback ends on the next frame.
                m_curActionStage = Bank.EndFightMoveOk;
            }
            else if (m_curActionStage == Bank.MidRound)
            {
                // All targets advance together: on each step, every target that still has
                // sub-actions gets its first one applied, and each of those lists drops one entry
                // when the step ends.
                if (m_curAction.HasSubActions())
                {
                    if (m_curSubActionStartTime < 0.0f)
                    {
                        foreach (var target in m_curAction.targets)
                        {
                            if (target.listSubAction.Count > 0)
                            {
                                BattleAction.ActionTarget.TargetSubAction subAction = target.listSubAction[0];
                                FightObj objTarget = MonoSingleton<FightMng>.Instance.m_arrMembers[target.targetIndex];
                                objTarget.setNewHPMP(subAction.hp, subAction.mp, subAction.flag, 0);
                            }
                        }
                    }

                    if (CurSubActionProcess >= 1.0f)
                    {
                        m_curSubActionStartTime = -1.0f;
                        foreach (var target in m_curAction.targets)
                        {
                            if (target.listSubAction.Count > 0)
                            {
                                target.listSubAction.RemoveAt(0);
                            }
                        }
                    }
                }
                else if (m_curAction.HasExtraActions())
                {
                    // Extra actions run one at a time, always from the first target that still has
                    // any, until none are left.
                    foreach (var target in m_curAction.targets)
                    {
                        if (target.listExtraAction.Count > 0)
                        {
                            updateExtraAction(target.listExtraAction, skillTarType);
                            break;
                        }
                    }
                }
                else
                {
                    // With every list used up, the targets are cleared and the action ends without
                    // a walk.
                    m_curAction.targets.Clear();
                    m_curActionStage = Bank.EndRound;
                }
            }
        }
    }

    /// <summary>
    /// Plays the first extra action in the list and removes it when done. Buff flags are checked
    /// before the buff id, so an append, replace, relieve or temporary result is handled as a buff
    /// whatever its id. The id-specific branches span several frames and use the shared sub-action
    /// clock.
    /// </summary>
    private void updateExtraAction(List<BattleAction.ActionTarget.TargetExtraAction> skillExtraAction, Band skillTarType)
    {
        BattleAction.ActionTarget.TargetExtraAction extraAction = skillExtraAction[0];
        FightObj objTarget = MonoSingleton<FightMng>.Instance.m_arrMembers[extraAction.targetIndex];
        if (extraAction.flag == BattleAction.ResultFlag.AppendBuff
            || extraAction.flag == BattleAction.ResultFlag.ReplaceBuff)
        {
            // Append and replace give the buff 2 rounds and temporary ones 1, so
            // advanceOneRoundProcess removes them after the second or the first round change.
            objTarget.appendBuff(extraAction.buffID, 2);
            objTarget.setNewHPMP(extraAction.hp, extraAction.mp, extraAction.flag, extraAction.buffID);
            skillExtraAction.RemoveAt(0);
        }
        else if (extraAction.flag == BattleAction.ResultFlag.RelieveBuff)
        {
            objTarget.relieveBuff(extraAction.buffID);
            objTarget.setNewHPMP(extraAction.hp, extraAction.mp, extraAction.flag, 0);
            skillExtraAction.RemoveAt(0);
        }
        else if (extraAction.flag == BattleAction.ResultFlag.TempBuff)
        {
            objTarget.appendBuff(extraAction.buffID, 1);
            objTarget.setNewHPMP(extraAction.hp, extraAction.mp, extraAction.flag, extraAction.buffID);
            skillExtraAction.RemoveAt(0);
        }
        else if (extraAction.buffID == 49)
        {
            if (m_curSubActionStartTime < 0.0f)
            {
                objTarget.faceBack();
                objTarget.escape(ScaleSubActionTime, true);
            }

            if (extraAction.flag != BattleAction.ResultFlag.Failed)
            {
                objTarget.moveForwardOneFrame();
            }

            if (CurSubActionProcess >= 3.0f)
            {
                if (extraAction.flag == BattleAction.ResultFlag.Failed)
                {
                    objTarget.faceBack();
                    objTarget.idle(ScaleSubActionTime, false);
                }
                else
                {
                    // The hidden target is put into EndFightMoveOk so its own Update stops playing
                    // actions.
                    objTarget.m_escape = true;
                    objTarget.gameObject.SetActive(false);
                    objTarget.m_curActionStage = Bank.EndFightMoveOk;
                    
                    // If it is the local player's role, the whole fight ends; otherwise
                    // removeHeadInfo is called on this object.
                    if (objTarget.m_fightObjInfo.Config == MonoSingleton<SceneMng>.Instance.m_localPlayer.m_roleInfo.uiRoleID)
                    {
                        MonoSingleton<FightMng>.Instance.endCurFight();
                    }
                    else
                    {
                        removeHeadInfo();
                    }
                }

                m_curSubActionStartTime = -1.0f;
                skillExtraAction.RemoveAt(0);
            }
        }
        else if (extraAction.buffID == 36)
        {
			// Fixed 0.5 step. On the first frame, for Self-target skills the target is placed in
			// front of this object's home, and then the target attacks while this object takes the
			// result's HP and MP. At the end the target is snapped back home.
			m_subActionTime = 0.5f;
			
            if (m_curSubActionStartTime < 0.0f)
            {
                if (skillTarType == Band.Self)
                {
                    float radius = objTarget.averageRadius + averageRadius;
                    Vector3 tarPos = m_originalPos+m_originalDir*radius;
                    Vector3 tarDir = -m_originalDir;
                    
                    objTarget.m_cachedTransform.position = tarPos;
                    objTarget.m_cachedTransform.forward = tarDir;
                }

                objTarget.attack(ScaleSubActionTime, true);
                setNewHPMP(extraAction.hp, extraAction.mp, extraAction.flag, 0);
            }
			
			if (CurSubActionProcess >= 1.0f)
			{
				objTarget.m_cachedTransform.position = objTarget.m_originalPos;
                objTarget.m_cachedTransform.forward = objTarget.m_originalDir;
				
				m_curSubActionStartTime = -1.0f;
                skillExtraAction.RemoveAt(0);
			}
			
        }
        else if (extraAction.buffID == 35)
        {
			// Fixed 0.5 step that applies the result's HP and MP to this object and then waits out
			// the step.
			m_subActionTime = 0.5f;
            if (m_curSubActionStartTime < 0.0f)
            {
                setNewHPMP(extraAction.hp, extraAction.mp, extraAction.flag, 0);
            }

            if (CurSubActionProcess >= 1.0f)
            {
                m_curSubActionStartTime = -1.0f;
                skillExtraAction.RemoveAt(0);
            }
        }
        else
        {
            // Any other result is applied to the target at once and removed in the same frame.
            objTarget.setNewHPMP(extraAction.hp, extraAction.mp, extraAction.flag, 0);
            skillExtraAction.RemoveAt(0);
        }
    }

    /// <summary>
    /// HP of exactly 0 counts as dead.
    /// </summary>
    public bool isDead()
    {
        return 0 == m_fightObjInfo.seed;
    }

    /// <summary>
    /// HP and MP passed to setNewHPMP equal the stored values, so no floating numbers or death and
    /// idle changes fire; it only stores the record.
    /// </summary>
    public void setFightObjInfo(StageInfo objInfo)
    {
        m_fightObjInfo = objInfo;
        setNewHPMP(m_fightObjInfo.seed, m_fightObjInfo.offset, BattleAction.ResultFlag.None);
    }

    /// <summary>
    /// Starts playback of an action; Update picks it up on the next frame. Because seed and offset
    /// are set before setNewHPMP is called, the call sees no change and shows no numbers.
    /// </summary>
    public void launchAction(BattleAction objActionInfo)
    {
        m_curAction = objActionInfo;

        m_curActionStage = Bank.BeginRound;

        m_cachedTransform.position = m_originalPos;
        m_cachedTransform.forward = m_originalDir;

		m_fightObjInfo.seed = m_curAction.hpChange;
        m_fightObjInfo.offset = m_curAction.mpChange;
        setNewHPMP(m_fightObjInfo.seed, m_fightObjInfo.offset, BattleAction.ResultFlag.None);
		
        string showLog = null;
        if (m_curAction.kind == BattleAction.ActionKind.UseSkill)
        {
            SkillConfig skillInfo = Singleton<TableLoader>.Instance.GetRow<SkillConfig>(m_curAction.skillId);
            if (null != skillInfo)
            {
                // For skill id 3 the log line is chosen by the flag of the first target's first
                // extra action, so such an action must carry at least one of each.
                if (m_curAction.skillId == 3)
                {
                    if (m_curAction.targets[0].listExtraAction[0].flag == BattleAction.ResultFlag.Failed)
                    {
                        showLog = string.Format(StringTable.GetString1282(), m_uiName, skillInfo.skillName);
                    }
                    else
                    {
                        showLog = string.Format(StringTable.GetString1283(), m_uiName, skillInfo.skillName);
                    }
                }
                else
                {
                    showLog = string.Format(StringTable.GetString1284(), m_uiName, skillInfo.skillName);
                }
            }
        }
        else if (m_curAction.kind == BattleAction.ActionKind.UseItem)
        {
            ItemTemplate itemTpl = Singleton<TableLoader>.Instance.GetRow<ItemTemplate>(m_curAction.skillId);
            if (null != itemTpl)
            {
                showLog = string.Format(StringTable.GetString1285(), m_uiName, itemTpl.name);
            }
        }

        // A log line is posted only when a skill or item row was found.
        if (!string.IsNullOrEmpty(showLog))
        {
            //加一条文字信息
            MonoSingleton<Text2DMng>.Instance.addText2DFightSkill(showLog, 30);
        }
    }

    /// <summary>
    /// Shows the change from the stored HP and MP to the new values, plays the hurt, death or
    /// revive reaction, then stores the new values. A Miss shows its label and leaves HP and MP
    /// untouched. extraParam is read as a Frame only for the three buff flags and chooses a prefix
    /// for the number.
    /// </summary>
    public void setNewHPMP(uint newHP, uint newMP, BattleAction.ResultFlag retType, UInt16 extraParam = 0)
    {
        if (retType == BattleAction.ResultFlag.Miss)
        {
            MonoSingleton<Text2DMng>.Instance.addText2DFight(NumberFormatter.SecondaryLabel, getHeadScreen2DPos(), 36.0f);
        }
        else
        {
            string retStr = string.Empty;
            if (retType == BattleAction.ResultFlag.Crit)
            {
               retStr = NumberFormatter.PrimaryLabel;
            }
            else if (retType == BattleAction.ResultFlag.AppendBuff
                || retType == BattleAction.ResultFlag.ReplaceBuff
                || retType == BattleAction.ResultFlag.TempBuff)
            {
                // The positive cases only use their prefix when HP or MP actually drops; with no
                // drop the prefix is empty.
                switch ((Frame)extraParam)
                {
                    case Frame.NegaHp:
                        retStr = StringTable.GetString1286();
                        break;
                    case Frame.NegaHpPecent:
                        retStr = StringTable.GetString1287();
                        break;
                    case Frame.NegaMp:
                        retStr = StringTable.GetString1288();
                        break;
                    case Frame.NegaMpPecent:
                        retStr = StringTable.GetString1289();
                        break;
                    case Frame.PosiHp:
                        retStr = m_fightObjInfo.seed > newHP ? StringTable.GetString1290() : string.Empty;
                        break;
                    case Frame.PosiHpPecent:
                        retStr = m_fightObjInfo.seed > newHP ? StringTable.GetString1291() : string.Empty;
                        break;
                    case Frame.PosiMp:
                        retStr = m_fightObjInfo.offset > newMP ? StringTable.GetString1292() : string.Empty;
                        break;
                }
            }
            // The loss is shown as a negative number: with seed 100 and newHP 70, the unsigned
            // subtraction wraps, and the int cast gives -30.
            if (m_fightObjInfo.seed > newHP)
            {
                MonoSingleton<Text2DMng>.Instance.addText2DFight(retStr + NumberFormatter.FormatNumber((int)(newHP - m_fightObjInfo.seed), NumberFormatter.NumberWordsTertiary), getHeadScreen2DPos(), 36.0f);

                // Reaching 0 plays the death animation, drops all buff visuals and forces MP to 0
                // as well.
                if (newHP == 0)
                {
                    die(-1, true);
                    clearAllBuff();
                    m_fightObjInfo.offset = 0;
                    newMP = 0;
                }
                else
                {
                    attacked(-1, true);
                }
            }
            else if (m_fightObjInfo.seed < newHP)
            {
                MonoSingleton<Text2DMng>.Instance.addText2DFight(NumberFormatter.FormatNumber((int)(newHP - m_fightObjInfo.seed), NumberFormatter.NumberWordsSecondary), getHeadScreen2DPos(), 36.0f);

                // Healing from exactly 0 returns the object to idle.
                if (m_fightObjInfo.seed == 0)
                {
                    idle(-1, false);
                }
            }
            else if (retStr.Length > 0)
            {
                MonoSingleton<Text2DMng>.Instance.addText2DFight(retStr, getHeadScreen2DPos(), 36.0f);
            }

            // Only MP gains are shown; MP losses are stored without a number.
            if (m_fightObjInfo.offset < newMP)
            {
                MonoSingleton<Text2DMng>.Instance.addText2DFight(NumberFormatter.FormatNumber((int)(newMP - m_fightObjInfo.offset), NumberFormatter.NumberWordsQuaternary), getHeadScreen2DPos(), 36.0f);
            }

            m_fightObjInfo.seed = newHP;
            m_fightObjInfo.offset = newMP;
        }
    }

    /// <summary>
    /// Adds or refreshes a buff visual with addType rounds left. Dead objects are ignored. Buffs
    /// whose row has no effect file are never tracked, so they also stay out of the buff label.
    /// </summary>
    public void appendBuff(UInt16 buffID, byte addType)
    {
        if (isDead())
        {
	    	return;
	    }
	    
        BuffData effectInfo = Singleton<TableLoader>.Instance.GetRow<BuffData>(buffID);
        if (null != effectInfo && effectInfo.effectFile.Length>0)
        {
            // An existing entry only has its round count reset; no second effect is spawned.
            foreach (var buffEffect in m_listBuffEffect)
            {
                if (buffEffect.ItemId == buffID)
                {
                    buffEffect.SlotIndex = addType;
                    return;
                }
            }

            //不存在
            EquipSlot newBuff = new EquipSlot();
            newBuff.ItemId = buffID;
            newBuff.SlotIndex = addType;
            // The entry is kept even if the effect fails to load, so its short name still appears
            // in the label.
            newBuff.SlotObject = Singleton<ModelLoader>.Instance.LoadModelFromBundle(WWWResourceMng.m_bundleEffect, effectInfo.effectFile, string.Empty);
            if (null != newBuff.SlotObject)
            {
                Transform tfBuffEffect = newBuff.SlotObject.transform;
                tfBuffEffect.parent = m_cachedTransform;
                // Body effects sit at half the object's height, Head effects at full height, and
                // others at the root.
                if (effectInfo.effectPosType == BuffData.BuffAttachPart.Body)
                {
                    tfBuffEffect.localPosition = new Vector3(0, height * 0.5f, 0);
                }
                else if (effectInfo.effectPosType == BuffData.BuffAttachPart.Head)
                {
                    tfBuffEffect.localPosition = new Vector3(0, height, 0);
                }
                else
                {
                    tfBuffEffect.localPosition = Vector3.zero;
                }
                tfBuffEffect.localRotation = Quaternion.identity;
                tfBuffEffect.localScale = Vector3.one;
            }
            m_listBuffEffect.Add(newBuff);
        }
    }

    /// <summary>
    /// Removes the first entry for this id; appendBuff keeps at most one per id, so this removes
    /// it.
    /// </summary>
    public void relieveBuff(UInt16 buffID)
    {
        for (int ix = 0, max = m_listBuffEffect.Count; ix < max; ++ix)
        {
            var buffEffect = m_listBuffEffect[ix];
            if (buffEffect.ItemId == buffID)
            {
                if (null != buffEffect.SlotObject)
                {
                    UnityEngine.GameObject.Destroy(buffEffect.SlotObject);
                }

                m_listBuffEffect.RemoveAt(ix);
                break;
            }
        }
    }

    /// <summary>
    /// Destroys every effect instance before the list is emptied.
    /// </summary>
    public void clearAllBuff()
    {
        foreach (var buffEffect in m_listBuffEffect)
        {
            if (null != buffEffect.SlotObject)
            {
                UnityEngine.GameObject.Destroy(buffEffect.SlotObject);
            }
        }
        m_listBuffEffect.Clear();
    }

    /// <summary>
    /// Counts each buff down by one round and removes it when it reaches 0; for example, 2 becomes
    /// 1 and survives, then 1 becomes 0 and is removed.
    /// </summary>
    public void advanceOneRoundProcess()
    {
        //回合数，处理buff
        for (int ix = 0; ix < m_listBuffEffect.Count; ++ix)
        {
            var buffEffect = m_listBuffEffect[ix];
            buffEffect.SlotIndex--;
            if (buffEffect.SlotIndex <= 0)
            {
                if (null != buffEffect.SlotObject)
                {
                    UnityEngine.GameObject.Destroy(buffEffect.SlotObject);
                }
                m_listBuffEffect.RemoveAt(ix);
                // Stepping the index back after RemoveAt keeps the entry that shifted into this
                // slot from being skipped.
                ix--;
            }
        }
    }

    /// <summary>
    /// Resets what Mover knows about the current model: the animation list is rebuilt from the base
    /// model, the bounds are recalculated, and the idle effect's particles are resized to the new
    /// size.
    /// </summary>
    public void modelsChanged()
    {
        m_listModelSelectedEffect.Clear();
        m_listAnimations.Clear();

        if (null != m_baseModel)
        {
            UnityEngine.Animation mainAnimation = m_baseModel.GetComponent<UnityEngine.Animation>();
            if (null != mainAnimation)
            {
                m_listAnimations.Add(mainAnimation);
            }
        }

        reCalculateBound(0.5f, 0.8f, 0.5f);

        if (null != m_baseEffect)
        {
            // The target particle factor is averageRadius times 1.5; for example, radius 0.8 gives
            // 1.2.
            float scaleParticleTime = averageRadius * UseItemTime;
            // A different effect instance has unscaled particles, so the applied factor starts
            // again from 1.
            if (m_scaledBaseEffect != m_baseEffect)
            {
                m_scaledBaseEffect = m_baseEffect;
                m_baseEffectScale = 1.0f;
            }
            if (m_baseEffectScale != scaleParticleTime)
            {
                UnityEngine.ParticleSystem[] arrParticle = m_baseEffect.GetComponentsInChildren<UnityEngine.ParticleSystem>();
                foreach (var particle in arrParticle)
                {
                    // Scaling by the ratio to the factor already applied keeps repeated calls from
                    // compounding: going from 1.2 to 1.5 multiplies by 1.25, so the net result is
                    // 1.5.
                    particle.startSize *= scaleParticleTime / m_baseEffectScale;
                }
                m_baseEffectScale = scaleParticleTime;
            }
        }
    }

    /// <summary>
    /// Used both as the item-use step length and as the particle scale multiplier.
    /// </summary>
    private const float UseItemTime = 1.5f;
    private const float CounterattackTime = 0.5f;

    /// <summary>
    /// Plays a random attack animation over time seconds; force is passed through to changeAni.
    /// </summary>
    public void attack(float time, bool force)
    {
        changeAni(RandomAttackAniID, time, force, -1f);
    }

    // 逃跑：背对敌人跑动
    public void escape(float time, bool force)
    {
        changeAni(AniRun, time, force, -1f);
    }

    /// <summary>
    /// Reverses the facing in place; calling it twice restores the original facing.
    /// </summary>
    public void faceBack()
    {
        m_cachedTransform.forward = -m_cachedTransform.forward;
    }

    /// <summary>
    /// Moves along the current facing at CurMoveSpeed, scaled by the frame time so the speed holds
    /// at any frame rate.
    /// </summary>
    public void moveForwardOneFrame()
    {
        m_cachedTransform.position += m_cachedTransform.forward * CurMoveSpeed * Time.deltaTime;
    }
}
