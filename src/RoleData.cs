using System.Collections.Generic;
using UnityEngine;
using Game;
using App.Codecs;
using App.Net;
using App.PetPlacement;

// 一个角色的数据：角色列表包、场景同步包与社交/组队信息填它，界面与场景读它。
// 调用方对同一项数据有几种叫法（m_dbid / Id / roleKey …），这里一项数据只存一份，其余叫法是它的别名。
public class RoleData
{
    public const int EquipSlotCount = 6;

    //==========身份==========
    public PackedDbId m_dbid;
    public PackedDbId Id { get { return m_dbid; } set { m_dbid = value; } }
    public PackedDbId RoleId { get { return m_dbid; } set { m_dbid = value; } }
    public PackedDbId roleKey { get { return m_dbid; } }
    public PackedDbId alo { get { return m_dbid; } }
    public PackedDbId roleCharID { get { return m_dbid; } }
    public PackedDbId uiRoleID { get { return m_dbid; } }
    public PackedDbId dbid { get { return m_dbid; } }
    public PackedDbId dbId { get { return m_dbid; } }
    public PackedDbId player_id { get { return m_dbid; } }
    public PackedDbId m_roleId { get { return m_dbid; } }

    // 角色列表里的序号（选角色时上报）
    public byte index;
    public byte Index { get { return index; } }
    // 所在场景
    public ushort m_scene;
    public ushort ZoneID { get { return m_scene; } }
    // 角色列表里的最后更新时间
    public string UpdTim = string.Empty;

    //==========名字==========
    public string m_name = string.Empty;
    public string name { get { return m_name; } set { m_name = value; } }
    public string playerName { get { return m_name; } set { m_name = value; } }
    public string Name { get { return m_name; } }
    public string alp { get { return m_name; } }

    //==========外观==========
    public Pad m_sex;
    public Pad Sex { get { return m_sex; } set { m_sex = value; } }
    public Pad Gender { get { return m_sex; } }
    public Pad alv { get { return m_sex; } set { m_sex = value; } }
    public Pad race { get { return m_sex; } set { m_sex = value; } }
    // 角色列表包里的伙伴职业与阶（fashId/degree）就是伙伴信息的 akn/ako
    public PetInfo hairStyle { get { return m_petInfo; } }

    // 位置与朝向
    public Vector3 Pos;
    public Vector3 m_pos { get { return Pos; } set { Pos = value; } }
    public Vector3 alr { get { return Pos; } }
    public float als;

    // 身上的装备（按部位），时装，伙伴的装备
    public ItemInstance[] m_eqPos = newItems(EquipSlotCount);
    public ItemInstance[] ame { get { return m_eqPos; } }
    public ItemInstance[] Equips { get { return m_eqPos; } }
    public ItemInstance[] m_fashions = newItems(EquipSlotCount);
    public ItemInstance[] wearFashions { get { return m_fashions; } }
    public ItemInstance[] PartnerEquips = newItems(EquipSlotCount);

    //==========状态==========
    // 状态标志（高字节由服务器的状态同步改，低字节是模式）
    public Mode2 m_mode;
    public Mode2 status { get { return m_mode; } set { m_mode = value; } }
    public byte m_armed;

    public byte m_lv;
    public byte level { get { return m_lv; } set { m_lv = value; } }
    public byte vipLevel;
    public byte note;            // 社交：亲密度/备注级别
    public byte guideStep;       // 新手引导进度
    public ushort m_teamId;      // 所在队伍，0 为无队伍
    public PackedDbId m_teamLeader;
    public int m_teamMemberCount;
    public bool m_revive;        // 正在复活
    public bool m_avoidEnemy;    // 避怪中
    public bool m_enterFreeActivity;

    // 战斗预警与各阶段时间
    public uint m_combatWarning;
    public uint m_combatErrTime;
    public Frame m_frameKind;
    public uint m_frameTime;
    public byte m_bossAchieveCount;
    public Frame m_freeRecruitCount;   // 当前可用的免费招募

    public OnlineData m_onlineData = new OnlineData();
    public BaseInfo m_baseInfo = new BaseInfo();
    public BaseInfo baseInfo { get { return m_baseInfo; } }
    public BaseInfo info { get { return m_baseInfo; } }
    public PetInfo m_petInfo = new PetInfo();
    public PetInfo amf { get { return m_petInfo; } }
    public PetInfo equipInfo { get { return m_petInfo; } }
    public AttrInfo tmpRoleData = new AttrInfo();
    public AttrInfo roleData { get { return tmpRoleData; } }
    public CurAttr curAttrVal = new CurAttr();
    public ItemChecks m_itemMng = new ItemChecks();
    public EquipmentSet Equipment = new EquipmentSet();

    // 等级、职业的几种叫法
    public LevelInfo Attributes { get { return new LevelInfo(m_lv); } }
    public LevelInfo Attr { get { return new LevelInfo(m_lv); } }
    public byte LevelCap { get { return m_onlineData.m_level > 0 ? m_onlineData.m_level : m_lv; } }
    public CareerData CareerInfo { get { return new CareerData(m_baseInfo.vocation); } }
    public ushort amb { get { return (ushort)m_petInfo.m_nAngelLevel; } }
    public byte amd { get { return m_bossAchieveCount; } }

    static ItemInstance[] newItems(int count)
    {
        ItemInstance[] items = new ItemInstance[count];
        for (int i = 0; i < count; ++i)
        {
            items[i] = new ItemInstance();
        }
        return items;
    }

    //==========队伍==========
    public bool inTeam() { return m_teamId != 0; }
    public bool isInTeam() { return inTeam(); }
    public bool IsInTeam() { return inTeam(); }
    public bool isLeader() { return inTeam() && m_teamLeader == m_dbid; }
    public bool IsTeamLeader() { return isLeader(); }
    public int membersCount() { return inTeam() ? m_teamMemberCount : 0; }
    public bool hasEnterFreeActivity() { return m_enterFreeActivity; }
    public bool isOnline() { return (m_mode & Mode2.ONLINE) == Mode2.ONLINE; }

    //==========生死与挂机==========
    public bool isAlive() { return curAttrVal.val_hp > 0; }
    public bool IsDieState() { return !isAlive(); }
    public bool IsRevive() { return m_revive; }
    public bool IsRoleInfoGuaJiState() { return (m_mode & Mode2.GuaJi) == Mode2.GuaJi; }
    public bool IsRoleInfoXunLuState() { return (m_mode & Mode2.XunLu) == Mode2.XunLu; }
    public bool IsRoleInfoAvoidEnemyState() { return m_avoidEnemy; }
    public int GuaJiTime() { return (int)m_frameTime; }
    public int GetPveStage() { return (int)m_frameKind; }

    // 各阶段剩余时间（秒）与阶段判断（UIShare 的战斗阶段提示）
    public uint a() { return remain(m_combatWarning); }
    public uint A() { return remain(m_combatErrTime); }
    public uint B() { return remain(m_frameTime); }
    public bool D() { return m_frameKind == Frame.StageOne && B() > 0; }
    public bool E() { return m_frameKind == Frame.StageTwo || m_frameKind == Frame.StageThree; }
    public bool d() { return B() > 0; }
    public bool F() { return m_combatWarning != 0 && a() == 0; }
    static uint remain(uint endTime)
    {
        uint now = MonoSingleton<NetMng>.Instance.CurServerTime32;
        return endTime > now ? endTime - now : 0;
    }

    //==========名字的显示==========
    // 参数依次：带等级、带称号、带阵营颜色、带队伍标记、分隔符、加粗（头顶）、样式
    public string A(bool withLevel, bool withTitle, bool withColor, bool withTeam, string separator, bool head, int style)
    {
        string text = m_name;
        if (withTitle && !string.IsNullOrEmpty(m_onlineData.m_title))
        {
            text = m_onlineData.m_title + separator + text;
        }
        if (withLevel)
        {
            text = text + separator + m_lv;
        }
        return text;
    }
    public string getDisplayName(bool withLevel, bool withTitle, bool withColor, bool withTeam, string separator, bool head, int style) { return A(withLevel, withTitle, withColor, withTeam, separator, head, style); }
    public string getNameString(bool withLevel, bool withTitle, bool withColor, bool withTeam, string separator, bool head, int style) { return A(withLevel, withTitle, withColor, withTeam, separator, head, style); }
    public string FightShowColorHeadName(bool withLevel, bool withTitle, bool withColor, bool withTeam, string separator, bool head, int style) { return A(withLevel, withTitle, withColor, withTeam, separator, head, style); }
    public string getStateText() { return isOnline() ? string.Empty : m_onlineData.m_title; }

    //==========子数据==========
    public class LevelInfo
    {
        public byte Level;
        public LevelInfo(byte level) { Level = level; }
    }

    public class CareerData
    {
        public Flags Career2;
        public Flags Career { get { return Career2; } }
        public CareerData(Flags career) { Career2 = career; }
    }

    // 场景同步的在线数据
    public class OnlineData
    {
        public ItemInstance[] m_eqPos = newItems(EquipSlotCount);
        public Weight m_camp;
        public Group m_mountId;
        public byte m_level;
        public uint m_points;
        public byte m_angelId;
        public uint m_counter;
        public uint m_counterLimit;
        public ushort m_equipSlot0, m_equipSlot1, m_equipSlot2, m_equipSlot3, m_equipSlot4, m_equipSlot5, m_equipSlot6;
        public Flags m_flags;
        public uint m_money;
        public string m_title = string.Empty;
        public uint m_power;
        public ushort m_petId;

        public ushort getPetId() { return m_petId; }
        public ushort getAngelId() { return m_angelId; }
        public uint getPointsTotal() { return m_points + m_counter; }
    }

    // 基本信息（社交、技能）
    public class BaseInfo
    {
        public byte level;
        public byte vipLevel;
        public Weight socialStatus;
        public Flags vocation;
        public ushort playerSkillId;
        public ushort activeId;
        public ushort modelId;
        public int propertyVersion;

        public ushort getActiveId() { return activeId; }
        public ushort getCurModelID() { return modelId; }
        // 技能变了，属性要重新算
        public void refreshPropertyUp() { ++propertyVersion; }
    }

    // 伙伴（宠物）与天使
    public class PetInfo
    {
        public ushort m_petId;
        public ushort m_angelId;
        public int m_nAngelLevel;
        public Group m_petType;
        public Stage m_stage;
        public byte m_star;
        public ItemInstance[] m_equip = newItems(EquipSlotCount);
        public uint m_power;
        public bool m_canTran;
        // 职业、阶、等级、经验
        public Flags akn;
        public Weight ako;
        public Flags fashId { get { return akn; } set { akn = value; } }
        public byte degree { get { return (byte)ako; } set { ako = (Weight)value; } }
        public uint akq;
        public uint m_expNeed;
        public byte akx;
        public bool m_canUpgrade;
        public bool m_canStageUp;
        public EquipImprove[] alf = new EquipImprove[EquipSlotCount];

        public PetInfo()
        {
            for (int i = 0; i < alf.Length; ++i)
            {
                alf[i] = new EquipImprove();
            }
        }

        public ushort getPetID() { return m_petId; }
        public ushort getAngelID() { return m_angelId; }
        public ushort petShow() { return m_petId; }
        public ushort angelShow() { return m_angelId; }
        public ushort b() { return m_petId; }
        public ushort A() { return m_angelId; }
        public uint getPower() { return m_power; }
        public uint z() { return m_power; }
        public uint D() { return m_expNeed; }
        public bool y() { return m_canUpgrade; }
        public bool Z() { return m_canStageUp; }
        public bool checkTran() { return m_canTran; }
    }

    // 某部位的装备强化值
    public class EquipImprove
    {
        public uint value;
        public uint F(PetInfo owner) { return value; }
    }

    // 属性（含加点）
    public class AttrInfo
    {
        public ushort alloc_strength, alloc_physical, alloc_wisdom, alloc_spirit, alloc_agility;
        public uint strength, physical, wisdom, spirit, agility;
        public uint maxHP, maxMP;
        public ushort physicAttack, magicAttack, physicDefense, magicDefense, hitRate, avoidRate, critRate, critDamage, attackSpeed;
        public ushort freezeRes, poisonRes, burnRes, bleedingRes;
        public ushort freePoints;
        public ushort naturalPoints;
        public Weight pet_class;
        public uint class_exp;
        public uint classUpNeedExp;
        public ushort stagePointsNeed;
        public ushort triggerId;
        public Flags skill_unit_id;
        public Flags usingCarrer { get { return skill_unit_id; } }
        public Weight carrerType;
        public byte level;
        public ItemInstance[] wearCards = newItems(EquipSlotCount);
        public Group curPetSeal;
        public Weight firstStage { get { return pet_class; } }
        public Weight maxStageValue;

        // 一级属性 = 基础 + 已分配的点
        public uint getStrength() { return strength + alloc_strength; }
        public uint getPhysical() { return physical + alloc_physical; }
        public uint getWisdom() { return wisdom + alloc_wisdom; }
        public uint getSpirit() { return spirit + alloc_spirit; }
        public uint getAgility() { return agility + alloc_agility; }
        public uint getMaxHP() { return maxHP; }
        public uint getMaxMP() { return maxMP; }
        public ushort getMinPhysicAttack() { return physicAttack; }
        public ushort getMinMagicAttack() { return magicAttack; }
        public ushort getMinPhysicDefense() { return physicDefense; }
        public ushort getMinMagicDefense() { return magicDefense; }
        public ushort getHitRate() { return hitRate; }
        public ushort getAvoidRate() { return avoidRate; }
        public ushort getCritRate() { return critRate; }
        public ushort getCritDamage() { return critDamage; }
        public ushort getMinAttackSpeed() { return attackSpeed; }
        public ushort getFreezeRes() { return freezeRes; }
        public ushort getPoisonRes() { return poisonRes; }
        public ushort getBurnRes() { return burnRes; }
        public ushort getBleedingRes() { return bleedingRes; }
        public uint getClassUpNeedEXP() { return classUpNeedExp; }
        public ushort GetTriggerID() { return triggerId; }
        public bool hasStagePointCanUse() { return stagePointsNeed > 0 && class_exp >= classUpNeedExp && !isMaxStage(); }
        public bool hasNaturalPointCanUse() { return naturalPoints > 0 || freePoints > 0; }
        public bool isMaxStage() { return pet_class >= maxStageValue; }
        public bool isStagePointEnough() { return class_exp >= classUpNeedExp; }
        public Weight maxStage() { return maxStageValue; }
        public bool canUpgradeStage() { return !isMaxStage() && isStagePointEnough(); }
        public bool hasPetCard()
        {
            foreach (ItemInstance card in wearCards)
            {
                if (card != null && card.type != 0)
                {
                    return true;
                }
            }
            return false;
        }
    }

    // 当前血量/蓝量
    public class CurAttr
    {
        public uint val_hp;
        public uint val_mp;
        public uint maxHp;
        public uint maxMp;
        public uint val_max_hp() { return maxHp; }
        public uint val_max_mp() { return maxMp; }
    }

    // 背包里的提示检查（有可用的技能升级/天赋物品）
    public class ItemChecks
    {
        public bool coinUpgradeSkill;
        public bool useableNatural;
        public bool checkCoinUpgradeSkill() { return coinUpgradeSkill; }
        public bool checkUseableNatural() { return useableNatural; }
    }
}
