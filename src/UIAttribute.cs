/*
 * Shows one role's attributes in four tabs, with the skill and natural tabs sharing one set of
 * skill slots. reset picks the role (the local player unless passed in) and the tab, toggles the
 * tab groups, fills that tab's panel and sets the point flags on tab items 2 and 3. The attribute
 * view previews pending point allocation. It adds those points to the role data for a moment,
 * reads the derived stats, then restores the data. Listed result codes from onLocalProtocol
 * rebuild the same role and tab. The upgrade handlers check costs before sending requests over the
 * TCP session.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using App.Codecs;
using App.Net;
using App.PetPlacement;
using Game;
using StringResources;

[AddComponentMenu("Scripts/GUI/Single/UIAttribute")]
public class UIAttribute : IBaseUI<UIAttribute>
{
    /// <summary>
    /// reset and onSelectTab cast these values to and from the tab index, so their order must
    /// follow the tab order in m_groupTab.
    /// </summary>
    public enum AttributeTab
    {
        eAttr,  // 属性
        eStage, // 阶数
        eSkill, // 技能
        eNatural, // 天赋
    }
    public  UIGroupSelectTab        m_groupTab;

    public  GameObject              m_groupAttr;

    public  GameObject              m_groupStage;

    public  GameObject              m_groupSkill;

    public  UILabel                 m_strength;         //力量

    public  UILabel                 m_physical;         //体力

    public  UILabel                 m_wisdom;           //智力

    public  UILabel                 m_spirit;           //精神

    public  UILabel                 m_agility;           //敏捷

    public  UILabel                 m_HP;               //HP

    public  UILabel                 m_MP;               //MP

    public  UILabel                 m_damage;           //攻击

    public  UILabel                 m_attackSpeed;      //攻速

    public  UILabel                 m_physicDefense;    //物防

    public  UILabel                 m_magicDefense;     //魔防

    public  UILabel                 m_hitRate;          //命中

    public  UILabel                 m_avoidRate;        //闪避

    public  UILabel                 m_critRate;         //暴击

    public  UILabel                 m_critDamage;       //爆伤

    public  UILabel                 m_freezeRes;        //冰冻抗性

    public  UILabel                 m_poisonRes;        //毒性抗性

    public  UILabel                 m_burnRes;          //燃烧抗性

    public  UILabel                 m_bleedingRes;      //流血抗性

    /// <summary>
    /// Pending points not yet applied to the role. resetPetAttrPanel adds them to tmpRoleData only
    /// while it measures the preview, and the attribute-tab branch of reset sets them back to zero.
    /// </summary>
    public  ushort                  m_allocStrength = 0;

    public  ushort                  m_allocPhysical = 0;

    public  ushort                  m_allocWisdom = 0;

    public  ushort                  m_allocSpirit = 0;

    public  ushort                  m_allocAgility = 0;

    public  UILabel                 m_staticAttack;

    public UILabel                  m_stage;            // 阶数

    public UISlider                 m_stageProcess;

    public UILabel                  m_stageEXP;

    public UILabel                  m_stageTitle;

    public ItemSlot                 m_stageStuff;

    public UILabel                  m_stageAttr;

    public UIButtonMessage          m_stageUpgrade;

    public UILabel                  m_stageNeedLevel;

    public SkillMenuItem[]          m_skillItems;

    public UILabel                  m_skillUpgradeNeed;

    public UIButtonMessage          m_skillUpgrade;

    /// <summary>
    /// Highlight particle created in Awake. selectSkill attaches it to the chosen skill icon, or
    /// detaches it with null.
    /// </summary>
    SelectedEffect m_selectedEffect;

    /// <summary>
    /// Survives resets. The skill panels pass it back to selectSkill, which clamps it to the filled
    /// slots.
    /// </summary>
    public int m_curSelectSkillIndex = 0;

    public AttributeTab m_curTab = AttributeTab.eAttr;

    /// <summary>
    /// The role being displayed. It can belong to another player; isLocalPlayer tells which.
    /// </summary>
    RoleData m_roleInfo;

    protected override void Awake()
    {
        base.Awake();
        m_selectedEffect = SelectedEffect.createParticle(null, StringTable.GetString183());
    }

	// Use this for initialization
	void Start () 
    {
        MonoSingleton<UIManager>.Instance.regeditSceneReleaseUI(gameObject);
        MonoSingleton<UIManager>.Instance.regeditLocalEvent(this);
	}
	
    /// <summary>
    /// Null or empty args show the local player on the attribute tab. One argument replaces the
    /// role. Two or more also set the tab, and any further arguments are ignored. args[0] must be a
    /// RoleData and args[1] an AttributeTab, or the casts throw.
    /// </summary>
    public override void reset(params object[] args)
    {
        m_roleInfo = MonoSingleton<SceneMng>.Instance.m_localPlayer.m_roleInfo;
        m_curTab = AttributeTab.eAttr;
        if (args != null)
        {
            switch (args.Length)
            {
                case 0:
                    break;
                case 1:
                    m_roleInfo = (RoleData)args[0];
                    break;
                default:
                    m_roleInfo = (RoleData)args[0];
                    m_curTab = (AttributeTab)args[1];
                    break;
            }
        }

        m_groupTab.setSelectIndex((int)m_curTab, false);

        switch (m_curTab)
        {
            case AttributeTab.eAttr:
                m_groupAttr.SetActive(true);
                m_groupStage.SetActive(false);
                m_groupSkill.SetActive(false);
                // Passing true clears the pending allocation each time the attribute tab is
                // rebuilt.
                resetPetAttrPanel(true);
                // Item 2 is flagged from usable stage points and item 3 from usable natural
                // points. The skill branch blanks item 2 and the natural branch blanks item 3.
                m_groupTab.setItemFlag(2, m_roleInfo.tmpRoleData.hasStagePointCanUse() ? StringTable.GetString152() : string.Empty);
                m_groupTab.setItemFlag(3, m_roleInfo.tmpRoleData.hasNaturalPointCanUse() ? StringTable.GetString152() : string.Empty);
                break;
            case AttributeTab.eStage:
                m_groupAttr.SetActive(false);
                m_groupStage.SetActive(true);
                m_groupSkill.SetActive(false);
                resetStagePanel();
                m_groupTab.setItemFlag(2, m_roleInfo.tmpRoleData.hasStagePointCanUse() ? StringTable.GetString152() : string.Empty);
                m_groupTab.setItemFlag(3, m_roleInfo.tmpRoleData.hasNaturalPointCanUse() ? StringTable.GetString152() : string.Empty);
                break;
            case AttributeTab.eSkill:
                m_groupAttr.SetActive(false);
                m_groupStage.SetActive(false);
                m_groupSkill.SetActive(true);
                resetSkillPanel();
                m_groupTab.setItemFlag(2, string.Empty);
                m_groupTab.setItemFlag(3, m_roleInfo.tmpRoleData.hasNaturalPointCanUse() ? StringTable.GetString152() : string.Empty);
                break;
            case AttributeTab.eNatural:
                m_groupAttr.SetActive(false);
                m_groupStage.SetActive(false);
                m_groupSkill.SetActive(true);
                resetNaturalPanel();
                m_groupTab.setItemFlag(2, m_roleInfo.tmpRoleData.hasStagePointCanUse() ? StringTable.GetString152() : string.Empty);
                m_groupTab.setItemFlag(3, string.Empty);
                break;
        }
    }

    /// <summary>
    /// Computes each stat twice, first with the role's own allocation and then with the pending
    /// points added. It restores the allocation fields afterwards; without that step, the preview
    /// would leave the points in tmpRoleData. Stats that change use the GetString185 template and
    /// unchanged ones use GetString184. Example: 5 pending strength that raise getStrength from 40
    /// to 45 show 45 with the changed template.
    /// </summary>
    void resetPetAttrPanel(bool clearAlloc = false)
    {
        if (clearAlloc)
        {
            m_allocStrength = 0;
            m_allocPhysical = 0;
            m_allocWisdom = 0;
            m_allocSpirit = 0;
            m_allocAgility = 0;
        }

        // 记录当前增加的点值
        ushort strength = m_roleInfo.tmpRoleData.alloc_strength;
        ushort physical = m_roleInfo.tmpRoleData.alloc_physical;
        ushort wisdom = m_roleInfo.tmpRoleData.alloc_wisdom;
        ushort spirit = m_roleInfo.tmpRoleData.alloc_spirit;
        ushort agility = m_roleInfo.tmpRoleData.alloc_agility;

        // 记录当前加成
        uint strengthNoAlloc = m_roleInfo.tmpRoleData.getStrength();
        uint physicalNoAlloc = m_roleInfo.tmpRoleData.getPhysical();
        uint wisdomNoAlloc = m_roleInfo.tmpRoleData.getWisdom();
        uint spiritNoAlloc = m_roleInfo.tmpRoleData.getSpirit();
        uint agilityNoAlloc = m_roleInfo.tmpRoleData.getAgility();
        uint HPNoAlloc = m_roleInfo.tmpRoleData.getMaxHP();
        uint MPNoAlloc = m_roleInfo.tmpRoleData.getMaxMP();
        ushort damageNoAlloc = m_roleInfo.tmpRoleData.getMinPhysicAttack();
        ushort magicDamageNoAlloc = m_roleInfo.tmpRoleData.getMinMagicAttack();
        ushort physicDefenseNoAlloc = m_roleInfo.tmpRoleData.getMinPhysicDefense();
        ushort magicDefenseNoAlloc = m_roleInfo.tmpRoleData.getMinMagicDefense();
        ushort hitRateNoAlloc = m_roleInfo.tmpRoleData.getHitRate();
        ushort avoidRateNoAlloc = m_roleInfo.tmpRoleData.getAvoidRate();
        ushort critRateNoAlloc = m_roleInfo.tmpRoleData.getCritRate();
        ushort critDamageNoAlloc = m_roleInfo.tmpRoleData.getCritDamage();
        ushort attackSpeedNoAlloc = m_roleInfo.tmpRoleData.getMinAttackSpeed();

        // 设置当前的点值
        m_roleInfo.tmpRoleData.alloc_strength += m_allocStrength;
        m_roleInfo.tmpRoleData.alloc_physical += m_allocPhysical;
        m_roleInfo.tmpRoleData.alloc_wisdom += m_allocWisdom;
        m_roleInfo.tmpRoleData.alloc_spirit += m_allocSpirit;
        m_roleInfo.tmpRoleData.alloc_agility += m_allocAgility;

        // 记录当前加成
        uint strengthAlloc = m_roleInfo.tmpRoleData.getStrength();
        uint physicalAlloc = m_roleInfo.tmpRoleData.getPhysical();
        uint wisdomAlloc = m_roleInfo.tmpRoleData.getWisdom();
        uint spiritAlloc = m_roleInfo.tmpRoleData.getSpirit();
        uint agilityAlloc = m_roleInfo.tmpRoleData.getAgility();
        uint HPAlloc = m_roleInfo.tmpRoleData.getMaxHP();
        uint MPAlloc = m_roleInfo.tmpRoleData.getMaxMP();
        ushort physicDefenseAlloc = m_roleInfo.tmpRoleData.getMinPhysicDefense();
        ushort magicDefenseAlloc = m_roleInfo.tmpRoleData.getMinMagicDefense();
        ushort hitRateAlloc = m_roleInfo.tmpRoleData.getHitRate();
        ushort avoidRateAlloc = m_roleInfo.tmpRoleData.getAvoidRate();
        ushort critRateAlloc = m_roleInfo.tmpRoleData.getCritRate();
        ushort critDamageAlloc = m_roleInfo.tmpRoleData.getCritDamage();
        ushort attackSpeedAlloc = m_roleInfo.tmpRoleData.getMinAttackSpeed();

        // 恢复点值
        m_roleInfo.tmpRoleData.alloc_strength = strength;
        m_roleInfo.tmpRoleData.alloc_physical = physical;
        m_roleInfo.tmpRoleData.alloc_wisdom = wisdom;
        m_roleInfo.tmpRoleData.alloc_spirit = spirit;
        m_roleInfo.tmpRoleData.alloc_agility = agility;

        if (strengthAlloc == strengthNoAlloc)
        {
            m_strength.text = string.Format(StringTable.GetString184(), strengthAlloc);
        }
        else
        {
            m_strength.text = string.Format(StringTable.GetString185(), strengthAlloc);
        }

        if (physicalAlloc == physicalNoAlloc)
        {
            m_physical.text = string.Format(StringTable.GetString184(), physicalAlloc);
        }
        else
        {
            m_physical.text = string.Format(StringTable.GetString185(), physicalAlloc);
        }

        if (wisdomAlloc == wisdomNoAlloc)
        {
            m_wisdom.text = string.Format(StringTable.GetString184(), wisdomAlloc);
        }
        else
        {
            m_wisdom.text = string.Format(StringTable.GetString185(), wisdomAlloc);
        }

        if (spiritAlloc == spiritNoAlloc)
        {
            m_spirit.text = string.Format(StringTable.GetString184(), spiritAlloc);
        }
        else
        {
            m_spirit.text = string.Format(StringTable.GetString185(), spiritAlloc);
        }

        if (agilityAlloc == agilityNoAlloc)
        {
            m_agility.text = string.Format(StringTable.GetString184(), agilityAlloc);
        }
        else
        {
            m_agility.text = string.Format(StringTable.GetString185(), agilityAlloc);
        }

        if (HPAlloc == HPNoAlloc)
        {
            m_HP.text = string.Format(StringTable.GetString184(), HPAlloc);
        }
        else
        {
            m_HP.text = string.Format(StringTable.GetString185(), HPAlloc);
        }

        if (MPAlloc == MPNoAlloc)
        {
            m_MP.text = string.Format(StringTable.GetString184(), MPAlloc);
        }
        else
        {
            m_MP.text = string.Format(StringTable.GetString185(), MPAlloc);
        }

        // Attack shows the larger of the physical and magic minimums taken before the preview,
        // with no changed-value template. m_staticAttack gets GetString186 only when physical is
        // strictly larger, so a tie gives GetString187.
        m_damage.text = string.Format(StringTable.GetString184(), Mathf.Max(damageNoAlloc, magicDamageNoAlloc));
        m_staticAttack.text = damageNoAlloc > magicDamageNoAlloc ? StringTable.GetString186() : StringTable.GetString187();

        if (attackSpeedAlloc == attackSpeedNoAlloc)
        {
            m_attackSpeed.text = string.Format(StringTable.GetString184(), attackSpeedAlloc);
        }
        else
        {
            m_attackSpeed.text = string.Format(StringTable.GetString185(), attackSpeedAlloc);
        }

        if (physicDefenseAlloc == physicDefenseNoAlloc)
        {
            m_physicDefense.text = string.Format(StringTable.GetString184(), physicDefenseAlloc);
        }
        else
        {
            m_physicDefense.text = string.Format(StringTable.GetString185(), physicDefenseAlloc);
        }

        if (magicDefenseAlloc == magicDefenseNoAlloc)
        {
            m_magicDefense.text = string.Format(StringTable.GetString184(), magicDefenseAlloc);
        }
        else
        {
            m_magicDefense.text = string.Format(StringTable.GetString185(), magicDefenseAlloc);
        }

        if (hitRateAlloc == hitRateNoAlloc)
        {
            m_hitRate.text = string.Format(StringTable.GetString184(), hitRateAlloc);
        }
        else
        {
            m_hitRate.text = string.Format(StringTable.GetString185(), hitRateAlloc);
        }

        if (avoidRateAlloc == avoidRateNoAlloc)
        {
            m_avoidRate.text = string.Format(StringTable.GetString184(), avoidRateAlloc);
        }
        else
        {
            m_avoidRate.text = string.Format(StringTable.GetString185(), avoidRateAlloc);
        }

        if (critRateAlloc == critRateNoAlloc)
        {
            m_critRate.text = string.Format(StringTable.GetString184(), critRateAlloc);
        }
        else
        {
            m_critRate.text = string.Format(StringTable.GetString185(), critRateAlloc);
        }

        if (critDamageAlloc == critDamageNoAlloc)
        {
            m_critDamage.text = string.Format(StringTable.GetString184(), critDamageAlloc);
        }
        else
        {
            m_critDamage.text = string.Format(StringTable.GetString185(), critDamageAlloc);
        }

        // Resistances are read directly, with no before-and-after comparison.
        m_freezeRes.text = string.Format(StringTable.GetString188(), m_roleInfo.tmpRoleData.getFreezeRes());
        m_poisonRes.text = string.Format(StringTable.GetString188(), m_roleInfo.tmpRoleData.getPoisonRes());
        m_burnRes.text = string.Format(StringTable.GetString188(), m_roleInfo.tmpRoleData.getBurnRes());
        m_bleedingRes.text = string.Format(StringTable.GetString188(), m_roleInfo.tmpRoleData.getBleedingRes());
    }

    /// <summary>
    /// At max stage the slot shows placeholders, an empty progress bar and an empty material slot.
    /// Otherwise it shows the required level, the exp pair and the progress ratio. For example,
    /// class_exp 30 of a needed 120 gives a slider value of 0.25.
    /// </summary>
    void resetStagePanel()
    {
        m_stage.text = string.Format(StringTable.GetString189(), Singleton<IconResolver>.Instance.GetStageName(m_roleInfo.tmpRoleData.pet_class));

        if (m_roleInfo.tmpRoleData.isMaxStage())
        {
            m_stageNeedLevel.text = StringTable.GetString147();
            m_stageEXP.text = StringTable.GetString147();
            m_stageProcess.sliderValue = 0.0f;
            m_stageStuff.setData(null, null, null, null, false);
        }
        else
        {
            m_stageNeedLevel.text = string.Format(StringTable.GetString190(), Singleton<IconResolver>.Instance.GetStageNeedLevel(m_roleInfo.tmpRoleData.pet_class));
            m_stageEXP.text = string.Format(StringTable.GetString191(), m_roleInfo.tmpRoleData.class_exp, m_roleInfo.tmpRoleData.getClassUpNeedEXP());
            m_stageProcess.sliderValue = GameTime.SafeRatio((float)m_roleInfo.tmpRoleData.class_exp, (float)m_roleInfo.tmpRoleData.getClassUpNeedEXP());
            m_stageStuff.setData(null, Singleton<TableLoader>.Instance.GetRow<ItemTemplate>(Singleton<IconResolver>.Instance.GetStageNeedItemId(m_roleInfo.tmpRoleData.pet_class)), null, null, false);
        }

        m_stageTitle.text = Singleton<IconResolver>.Instance.GetStageTitle(m_roleInfo.tmpRoleData.pet_class);

        // Compares the PetRow for GetTriggerID with the row at id + 1 and lists only the
        // attributes that differ, then appends the next stage number, pet_class + 1. If strength
        // goes from 10 to 14, the GetString192 line shows 4.
        if (m_roleInfo.tmpRoleData.pet_class < Singleton<IconResolver>.Instance.GetMaxStage())
        {
            string strTotal = string.Empty;

            ushort presentLvl = m_roleInfo.tmpRoleData.GetTriggerID();
            ushort nextTransID = (ushort)(presentLvl + 1);
            PetRow presentCfgAttr = Singleton<TableLoader>.Instance.GetRow<PetRow>(presentLvl);
            PetRow nextCfgAttr = Singleton<TableLoader>.Instance.GetRow<PetRow>(nextTransID);
            if (presentCfgAttr.strength != nextCfgAttr.strength)
            {
                strTotal += string.Format(StringTable.GetString192(), nextCfgAttr.strength - presentCfgAttr.strength);
            }
            if (presentCfgAttr.physical != nextCfgAttr.physical)
            {
                strTotal += string.Format(StringTable.GetString193(), nextCfgAttr.physical - presentCfgAttr.physical);
            }
            if (presentCfgAttr.wisdom != nextCfgAttr.wisdom)
            {
                strTotal += string.Format(StringTable.GetString194(), nextCfgAttr.wisdom - presentCfgAttr.wisdom);
            }
            if (presentCfgAttr.spirit != nextCfgAttr.spirit)
            {
                strTotal += string.Format(StringTable.GetString195(), nextCfgAttr.spirit - presentCfgAttr.spirit);
            }
            if (presentCfgAttr.agility != nextCfgAttr.agility)
            {
                strTotal += string.Format(StringTable.GetString196(), nextCfgAttr.agility - presentCfgAttr.agility);
            }
            if (presentCfgAttr.reinforced != nextCfgAttr.reinforced)
            {
                strTotal += string.Format(StringTable.GetString197(), nextCfgAttr.reinforced - presentCfgAttr.reinforced);
            }
            if (presentCfgAttr.intensify != nextCfgAttr.intensify)
            {
                strTotal += string.Format(StringTable.GetString198(), nextCfgAttr.intensify - presentCfgAttr.intensify);
            }

            strTotal += string.Format(StringTable.GetString199(), (byte)((byte)m_roleInfo.tmpRoleData.pet_class + 1));

            m_stageAttr.text = strTotal;
        }
        else
        {
            m_stageAttr.text = string.Empty;
        }

        // The stage upgrade button stays disabled until isStagePointEnough reports true.
        m_stageUpgrade.setButtonDisable(!m_roleInfo.tmpRoleData.isStagePointEnough());
    }

    /// <summary>
    /// Fills the slots in order with the role's active vocation skills and sets unused slots to
    /// null. With 5 skills and 4 slots, slots 0 to 3 are filled, and at i = 4 a warning is logged
    /// and the loop stops, so the fifth skill is not shown.
    /// </summary>
    void resetSkillPanel()
    {
        List<FightSkillEntry> skillInfos = Singleton<PlayerSkills>.Instance.GetVocationSkills(m_roleInfo.tmpRoleData.skill_unit_id,
            Glow.Active);

        int skillCount = skillInfos.Count;
        int totalSkillItemCount = m_skillItems.Length;
        for (int i = 0, totalCount = Mathf.Max(skillCount, totalSkillItemCount); i < totalCount; i++)
        {
            if (i >= totalSkillItemCount)
            {
                Debug.LogWarning(StringTable.GetString200());
                break;
            }

            if (i >= skillCount)
            {
                m_skillItems[i].setData(null);
            }
            else
            {
                m_skillItems[i].setData(skillInfos[i]);
            }
        }

        // Reselects the previous index so the highlight and cost text follow the rebuilt slots.
        selectSkill(m_curSelectSkillIndex);
    }

    /// <summary>
    /// Same slot filling as resetSkillPanel, but it asks for skills with Flags.None instead of the
    /// role's skill unit id.
    /// </summary>
    void resetNaturalPanel()
    {
        List<FightSkillEntry> skillInfos = Singleton<PlayerSkills>.Instance.GetVocationSkills(Flags.None, Glow.Active);

        int skillCount = skillInfos.Count;
        int totalSkillItemCount = m_skillItems.Length;
        for (int i = 0, totalCount = Mathf.Max(skillCount, totalSkillItemCount); i < totalCount; i++)
        {
            if (i >= totalSkillItemCount)
            {
                Debug.LogWarning(StringTable.GetString200());
                break;
            }

            if (i >= skillCount)
            {
                m_skillItems[i].setData(null);
            }
            else
            {
                m_skillItems[i].setData(skillInfos[i]);
            }
        }

        selectSkill(m_curSelectSkillIndex);
    }

    /// <summary>
    /// Clears the highlight, cost text and button first, so every early return leaves the section
    /// in that cleared state. It counts the non-null slots and clamps the index to 0..count-1. This
    /// relies on filled slots preceding empty ones, as the panel fillers arrange. Example: 3 skills
    /// and index 7 give 2. With no skills, index 0 holds null and the method returns.
    /// </summary>
    public void selectSkill(int index)
    {
        m_selectedEffect.reset(null, SelectedEffect.Type.eNormal);
        m_skillUpgradeNeed.text = string.Empty;
        m_skillUpgrade.setButtonDisable(true);

        if (!isShow())
        {
            return;
        }

        if (m_curTab != AttributeTab.eSkill && m_curTab != AttributeTab.eNatural)
        {
            return;
        }

        int count = 0;
        for (int i = 0, cnt = m_skillItems.Length; i < cnt; ++i)
        {
            if (m_skillItems[i].skill != null)
            {
                count++;
            }
        }

        index = Mathf.Clamp(index, 0, Mathf.Max(count - 1, 0));
        SkillMenuItem si = m_skillItems[index];
        if (si.skill == null)
        {
            return;
        }

        m_curSelectSkillIndex = index;
        m_selectedEffect.reset(si.icon, SelectedEffect.Type.eNormal);

        // Unlocked and locked skills get different cost templates (GetString201 or GetString203)
        // and button captions (GetString202 or GetString204).
        if (Singleton<PlayerSkills>.Instance.IsSkillUnlocked(si.skill.id))
        {
            m_skillUpgradeNeed.text = string.Format(StringTable.GetString201(), Singleton<PlayerSkills>.Instance.GetSkillCostText(si.skill.id));
            ((UILabel)m_skillUpgrade.GetComponentInChildren(typeof(UILabel))).text = StringTable.GetString202();
        }
        else
        {
            m_skillUpgradeNeed.text = string.Format(StringTable.GetString203(), Singleton<PlayerSkills>.Instance.GetSkillCostText(si.skill.id));
            ((UILabel)m_skillUpgrade.GetComponentInChildren(typeof(UILabel))).text = StringTable.GetString204();
        }

        // The button is enabled only when CanLearnSkill allows it and no fight is in progress.
        m_skillUpgrade.setButtonDisable(!Singleton<PlayerSkills>.Instance.CanLearnSkill(si.skill.id) || MonoSingleton<FightMng>.Instance.IsFighting);
    }

    /// <summary>
    /// Compares player ids, so a role passed in through reset counts as local only if its id
    /// matches the local player's.
    /// </summary>
    public bool isLocalPlayer()
    {
        return m_roleInfo.player_id == MonoSingleton<SceneMng>.Instance.m_localPlayer.m_roleInfo.player_id;
    }

    /// <summary>
    /// Ignored while hidden. Each listed result code rebuilds the panel with the same role and tab.
    /// On the attribute tab that rebuild also clears the pending allocation.
    /// </summary>
    public override void onLocalProtocol(ResultCode id, params object[] datas)
    {
        if (!isShow()) 
        {
            return;
        }
        bool needReset = false;
        switch (id)
        {
            case ResultCode.ePropertyModify:
            case ResultCode.eLearnSkillResponse:
            case ResultCode.eWearStateResponse:
            case ResultCode.eStrengthenResponse:
            case ResultCode.eStagePointUpgrade:
                needReset = true;
                break;
        }

        if (needReset)
        {
            // Passing m_roleInfo keeps a non-local role on screen instead of falling back to the
            // local player.
            reset(m_roleInfo, m_curTab);
        }
    }

    void onClose()
    {
        hide();
    }

    /// <summary>
    /// The tab index is cast to AttributeTab. An index outside 0..3 matches no switch branch, so
    /// the group visibility is left unchanged.
    /// </summary>
    void onSelectTab(int index)
    {
        reset(m_roleInfo, (AttributeTab)index);
    }

    /// <summary>
    /// Uses one unit of the material required for the current stage. It returns quietly when
    /// checkItemCostEnough fails. Otherwise it sends a UseItemRequest for the first bag slot
    /// holding that item, with a count of 1.
    /// </summary>
    void onStagelUpgrade()
    {
        ushort itemId = Singleton<IconResolver>.Instance.GetStageNeedItemId(m_roleInfo.tmpRoleData.pet_class);

        if (!MonoSingleton<UIShare>.Instance.checkItemCostEnough(itemId, 1))
        {
            return;
        }

        byte bagIndex = Singleton<BagManager>.Instance.FindFirstSlot(itemId);
        MonoSingleton<NetMng>.Instance.m_tcpSession.Send(CommandCode.UseItemRequest, MonoSingleton<NetMng>.Instance.CurServerTime32, (byte)1, bagIndex, (ushort)1);
    }

    /// <summary>
    /// Shows a tooltip for the material slot. Equip items add a description keyed by itemSetId,
    /// Soul items add a slot description, and other types show only the base text.
    /// </summary>
    void onClickStuff(ItemSlot slot)
    {
        if (slot.itemBase != null)
        {
            UIShow.Instance.reset();
            UIShow.Instance.strContent = Singleton<BagManager>.Instance.BuildDescription(slot.item, slot.itemBase, false, false, false);
            UIShow.Instance.attachTarget = slot.quality;
            if (slot.itemBase.type == Stage.Equip)
            {
                UIShow.Instance.strContent2 = Singleton<BagManager>.Instance.GetEquippedDescription(slot.itemBase.itemSetId, true);
            }
            else if (slot.itemBase.type == Stage.Soul)
            {
                UIShow.Instance.strContent2 = Singleton<BagManager>.Instance.GetSlotDescription(slot.item, slot.itemBase, true);
            }
            IBaseUI<UIShow>.simpleShow();
        }
    }

    /// <summary>
    /// Finds the slot's index with Equals, shows the skill tooltip, then selects that index. A
    /// click on an empty slot does nothing.
    /// </summary>
    void onClickSkill(SkillMenuItem si)
    {
        if (si.skill != null)
        {
            for (int i = 0, cnt = m_skillItems.Length; i < cnt; ++i)
            {
                if (si.Equals(m_skillItems[i]))
                {
                    UIShow.Instance.reset();
                    UIShow.Instance.strContent = Singleton<PlayerSkills>.Instance.GetSkillTooltip(si.skill.id);
                    UIShow.Instance.attachTarget = m_back;
                    IBaseUI<UIShow>.simpleShow();

                    selectSkill(i);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// If the selected skill is already unlocked, the target is its next level; otherwise it is the
    /// skill itself. A target id of 0 stops here. An item cost, when the target has one, takes
    /// priority, and the money path is tried only when needItemId is 0. When both costs are 0, no
    /// request is sent.
    /// </summary>
    void onSkillUpgrade()
    {
        SkillMenuItem si = m_skillItems[m_curSelectSkillIndex];
        if (si.skill == null)
        {
            return;
        }

        SkillConfig skillData = Singleton<TableLoader>.Instance.GetRow<SkillConfig>(si.skill.id);
        if (skillData == null)
        {
            return;
        }

        ushort nextSkillId = si.skill.id;
        if (Singleton<PlayerSkills>.Instance.IsSkillUnlocked(nextSkillId))
        {
           nextSkillId = skillData.nextLvSkillId;
        }

        if (nextSkillId == 0)
        {
            return;
        }

        SkillConfig skillDataNext = Singleton<TableLoader>.Instance.GetRow<SkillConfig>(nextSkillId);

        if (skillDataNext.needItemId != 0)
        {
            if (!MonoSingleton<UIShare>.Instance.checkItemCostEnough(skillDataNext.needItemId, 1))
            {
                return;
            }

            byte bagIndex = Singleton<BagManager>.Instance.FindFirstSlot(skillDataNext.needItemId);
            MonoSingleton<NetMng>.Instance.m_tcpSession.Send(CommandCode.UseItemRequest, MonoSingleton<NetMng>.Instance.CurServerTime32, (byte)1,
                bagIndex, (ushort)1);
        }
        else if (skillDataNext.needMoney.num != 0)
        {
            if (!MonoSingleton<UIShare>.Instance.checkMoneyCostEnoughEx (skillDataNext.needMoney, string.Empty))
            {
                return;
            }

            MonoSingleton<NetMng>.Instance.m_tcpSession.Send(CommandCode.LearnSkillRequest, skillData.skillId);
        }
    }
}
