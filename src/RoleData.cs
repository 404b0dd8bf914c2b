/*
 * Holds one role's data in a single object that role-list, scene-sync, social and team packets
 * write and that UI and scene code read. Most members are alias properties forwarding to one
 * backing field, so writing through one alias changes what the others return. Partner data lives
 * in the nested OnlineData, which maps packet-style names onto fields of its Creature base.
 * BaseInfo reads through to the owner and the partner rather than keeping copies, while LevelInfo
 * and CareerData are fresh snapshots built on each read. Team and phase-timer queries are computed
 * on demand from the stored ids, counts and server-time end stamps.
 */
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
    /// <summary>
    /// Length of the worn-equipment array m_eqPos and of OnlineData.wearCards; newItems fills both
    /// with new ItemInstance objects when the object is built.
    /// </summary>
    public const int EquipSlotCount = 6;

    //==========身份==========
    public PackedDbId m_dbid;
    /// <summary>
    /// Id and RoleId are the only writable identity aliases; the other names below can only read
    /// m_dbid.
    /// </summary>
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
    /// <summary>
    /// name and playerName can write the name, while Name and alp only read it.
    /// </summary>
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
    public OnlineData hairStyle { get { return m_onlineData; } }

    // 位置与朝向
    public Vector3 Pos;
    public Vector3 m_pos { get { return Pos; } set { Pos = value; } }
    public Vector3 alr { get { return Pos; } }
    public float als;

    // 身上穿戴的装备（时装，按部位）：角色信息包写它，本地玩家的装备格（BagEquipSlot 角色栏）也写它；伙伴的装备在伙伴信息里
    public ItemInstance[] m_eqPos = newItems(EquipSlotCount);
    public ItemInstance[] ame { get { return m_eqPos; } }
    public ItemInstance[] Equips { get { return m_eqPos; } }
    public ItemInstance[] m_fashions { get { return m_eqPos; } }
    public ItemInstance[] wearFashions { get { return m_eqPos; } }
    /// <summary>
    /// PartnerEquips is not an alias of m_eqPos: it reads the partner's Parts array from
    /// m_onlineData.
    /// </summary>
    public ItemInstance[] PartnerEquips { get { return m_onlineData.Parts; } }

    //==========状态==========
    // 状态标志（高字节由服务器的状态同步改，低字节是模式）
    public Mode2 m_mode;
    public Mode2 status { get { return m_mode; } set { m_mode = value; } }
    // 新手引导进度：角色完整信息包带它（OnRoleDetailInfo、StateChange 写 m_armed），GuideMng 读写 guideStep
    public byte m_armed;
    public byte guideStep { get { return m_armed; } set { m_armed = value; } }

    public byte m_lv;
    public byte level { get { return m_lv; } set { m_lv = value; } }
    public byte vipLevel;
    public byte note;            // 社交：亲密度/备注级别
    public ushort m_teamId;      // 所在队伍（角色移动包带的队伍号），0 为无队伍
    // 本地玩家的队伍：TeamMng 收到成员列表（QryTeamMb）时写入队长与人数
    public PackedDbId m_teamLeader;
    /// <summary>
    /// Either a non-zero m_teamId or a positive m_teamMemberCount makes inTeam() true, so leaving a
    /// team needs both cleared.
    /// </summary>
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

    // 伙伴（出战的宠物）：伙伴信息包写 m_onlineData，伙伴、属性、血蓝、装备各界面用其余几种叫法读同一份
    public OnlineData m_onlineData = new OnlineData();
    /// <summary>
    /// All six names below return the same OnlineData instance and none has a setter, so replacing
    /// the partner means assigning m_onlineData itself.
    /// </summary>
    public OnlineData m_petInfo { get { return m_onlineData; } }
    public OnlineData amf { get { return m_onlineData; } }
    public OnlineData equipInfo { get { return m_onlineData; } }
    public OnlineData tmpRoleData { get { return m_onlineData; } }
    public OnlineData roleData { get { return m_onlineData; } }
    public OnlineData curAttrVal { get { return m_onlineData; } }
    public BaseInfo m_baseInfo;
    public BaseInfo baseInfo { get { return m_baseInfo; } }
    public BaseInfo info { get { return m_baseInfo; } }
    public ItemChecks m_itemMng = new ItemChecks();
    public EquipmentSet Equipment;

    /// <summary>
    /// BaseInfo and EquipmentSet take this object as their owner, so they are built here; field
    /// initializers cannot refer to this.
    /// </summary>
    public RoleData()
    {
        m_baseInfo = new BaseInfo(this);
        Equipment = new EquipmentSet(this);
    }

    // 等级、职业的几种叫法
    public LevelInfo Attributes { get { return new LevelInfo(m_onlineData.m_level); } }
    /// <summary>
    /// Like Attributes, Attr builds a new LevelInfo on every read, copying the partner's level at
    /// that moment; a LevelInfo kept by a caller does not follow later level changes.
    /// </summary>
    public LevelInfo Attr { get { return new LevelInfo(m_onlineData.m_level); } }
    /// <summary>
    /// LevelCap and amd both return m_bossAchieveCount.
    /// </summary>
    public byte LevelCap { get { return m_bossAchieveCount; } }
    /// <summary>
    /// Also a snapshot: the partner's Species, read through BaseInfo.vocation, is copied into a new
    /// CareerData on each read.
    /// </summary>
    public CareerData CareerInfo { get { return new CareerData(m_baseInfo.vocation); } }
    public ushort amb { get { return (ushort)m_frameKind; } }
    public byte amd { get { return m_bossAchieveCount; } }

    /// <summary>
    /// Returns count new ItemInstance objects; a count of 0 gives an empty array. It is static so
    /// field initializers of both RoleData and OnlineData can call it.
    /// </summary>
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
    public bool inTeam() { return m_teamId != 0 || m_teamMemberCount > 0; }
    /// <summary>
    /// inTeam() is true when the movement packet carried a team number or TeamMng reported members;
    /// the leader and count queries below all go through it.
    /// </summary>
    public bool isInTeam() { return inTeam(); }
    public bool IsInTeam() { return inTeam(); }
    /// <summary>
    /// Checks inTeam() first, so a role outside any team is never reported as leader even if
    /// m_teamLeader still equals its m_dbid.
    /// </summary>
    public bool isLeader() { return inTeam() && m_teamLeader == m_dbid; }
    public bool IsTeamLeader() { return isLeader(); }
    /// <summary>
    /// Returns the stored count only while in a team; with m_teamId set but no member list received
    /// yet, that count can still be 0.
    /// </summary>
    public int membersCount() { return inTeam() ? m_teamMemberCount : 0; }
    public bool hasEnterFreeActivity() { return m_enterFreeActivity; }
    /// <summary>
    /// Masks m_mode with Mode2.ONLINE and is true only when every bit of that flag is set; the
    /// hang-up and path-finding checks below test their flags the same way.
    /// </summary>
    public bool isOnline() { return (m_mode & Mode2.ONLINE) == Mode2.ONLINE; }

    //==========生死与挂机==========
    public bool isAlive() { return m_onlineData.CurrentHp > 0; }
    /// <summary>
    /// Death is judged by the partner's CurrentHp, not by a role field: IsDieState is true exactly
    /// when m_onlineData.CurrentHp is 0.
    /// </summary>
    public bool IsDieState() { return !isAlive(); }
    public bool IsRevive() { return m_revive; }
    public bool IsRoleInfoGuaJiState() { return (m_mode & Mode2.GuaJi) == Mode2.GuaJi; }
    public bool IsRoleInfoXunLuState() { return (m_mode & Mode2.XunLu) == Mode2.XunLu; }
    public bool IsRoleInfoAvoidEnemyState() { return m_avoidEnemy; }
    public int GuaJiTime() { return (int)m_frameTime; }
    public int GetPveStage() { return (int)m_frameKind; }

    // 各阶段剩余时间（秒）
    public uint a() { return remain(m_combatWarning); }
    public uint A() { return remain(m_combatErrTime); }
    public uint B() { return remain(m_frameTime); }
    // UIShare 的队伍标志、邀请与深渊入口：是队长 / 在队伍中；挂机勾选框：挂机状态
    public bool D() { return isLeader(); }
    public bool E() { return inTeam(); }
    public bool d() { return isLeader(); }
    public bool F() { return IsRoleInfoGuaJiState(); }
    /// <summary>
    /// Compares the end stamp with NetMng's 32-bit server time and returns 0 once it is reached, so
    /// the unsigned subtraction never wraps; end 1000 at time 990 gives 10, at time 1005 gives 0.
    /// </summary>
    static uint remain(uint endTime)
    {
        uint now = MonoSingleton<NetMng>.Instance.CurServerTime32;
        return endTime > now ? endTime - now : 0;
    }

    //==========名字的显示==========
    // 参数依次：带等级、带称号、带阵营颜色、带队伍标记、分隔符、加粗（头顶）、样式
    public string A(bool withLevel, bool withTitle, bool withColor, bool withTeam, string separator, bool head, int style)
    {
        // Prepends title and separator, then appends separator and the partner's level; title
        // "Hero", name "Ann", separator " " and level 5 give "Hero Ann 5". A null or empty title
        // is skipped.
        string text = m_name;
        if (withTitle && !string.IsNullOrEmpty(m_onlineData.m_title))
        {
            text = m_onlineData.m_title + separator + text;
        }
        if (withLevel)
        {
            text = text + separator + m_baseInfo.level;
        }
        return text;
    }
    /// <summary>
    /// These three names forward every argument unchanged to A.
    /// </summary>
    public string getDisplayName(bool withLevel, bool withTitle, bool withColor, bool withTeam, string separator, bool head, int style) { return A(withLevel, withTitle, withColor, withTeam, separator, head, style); }
    public string getNameString(bool withLevel, bool withTitle, bool withColor, bool withTeam, string separator, bool head, int style) { return A(withLevel, withTitle, withColor, withTeam, separator, head, style); }
    public string FightShowColorHeadName(bool withLevel, bool withTitle, bool withColor, bool withTeam, string separator, bool head, int style) { return A(withLevel, withTitle, withColor, withTeam, separator, head, style); }
    /// <summary>
    /// Gives an empty string for an online role and the partner's m_title (its Nickname) otherwise.
    /// </summary>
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
        /// <summary>
        /// Career is a read-only alias of Career2, which the constructor sets.
        /// </summary>
        public Flags Career { get { return Career2; } }
        public CareerData(Flags career) { Career2 = career; }
    }

    // 伙伴的数据：伙伴信息包（PetWhInf/PetSimInf）、升级、经验、血蓝、加点各包按 m_onlineData 的名字写，数值存在伙伴本身
    // （Creature）的字段里；属性、最大血蓝、战斗力由 Creature 按这些字段算出。界面读它的其余几种叫法都是同一个字段。
    public class OnlineData : Creature
    {
        // 伙伴信息包里的名字
        public Flags m_flags { get { return Species; } set { Species = value; } }
        /// <summary>
        /// Names do not match the Creature fields they use: m_counter stores CurrentHp,
        /// m_counterLimit stores CurrentMana and m_equipSlot0..6 store the base stats, Tameness and
        /// Friendship, so a packet writing m_equipSlot0 also changes what alloc_strength returns.
        /// </summary>
        public Weight m_camp { get { return Nature; } set { Nature = value; } }
        public byte m_level { get { return Level; } set { Level = value; } }
        public string m_title { get { return Nickname; } set { Nickname = value; } }
        public uint m_money { get { return Experience; } set { Experience = value; } }
        public uint m_points { get { return Happiness; } set { Happiness = value; } }
        public uint m_counter { get { return CurrentHp; } set { CurrentHp = value; } }
        public uint m_counterLimit { get { return CurrentMana; } set { CurrentMana = value; } }
        public ushort m_equipSlot0 { get { return BaseAttack; } set { BaseAttack = value; } }
        public ushort m_equipSlot1 { get { return BaseDefense; } set { BaseDefense = value; } }
        public ushort m_equipSlot2 { get { return BaseSpeed; } set { BaseSpeed = value; } }
        public ushort m_equipSlot3 { get { return BaseSpecial; } set { BaseSpecial = value; } }
        public ushort m_equipSlot4 { get { return BaseSpecialDefense; } set { BaseSpecialDefense = value; } }
        public ushort m_equipSlot5 { get { return Tameness; } set { Tameness = value; } }
        public ushort m_equipSlot6 { get { return Friendship; } set { Friendship = value; } }
        /// <summary>
        /// OnlineData.m_eqPos is the partner's Parts array and is separate from RoleData.m_eqPos.
        /// </summary>
        public ItemInstance[] m_eqPos { get { return Parts; } }
        public Group m_mountId { get { return ActiveSlot; } set { ActiveSlot = value; } }
        public byte m_angelId { get { return ItemId; } set { ItemId = value; } }
        public uint m_power { get { return CachedPowerRating; } set { CachedPowerRating = value; } }

        // 伙伴与天使的模型：伙伴表（职业×1000+阶）与天使表里的模型号
        public ushort petShow()
        {
            // Looks up PetRow by FormId(); a FormId of 0 or a missing row gives model 0.
            PetRow row = FormId() != 0 ? Singleton<TableLoader>.Instance.GetRow<PetRow>(FormId()) : null;
            return row != null ? row.ModelId : (ushort)0;
        }
        public ushort angelShow()
        {
            // Same pattern with ItemId and AngelRow: ItemId 0 or no row gives model 0.
            AngelRow row = ItemId != 0 ? Singleton<TableLoader>.Instance.GetRow<AngelRow>(ItemId) : null;
            return row != null ? row.ModelId : (ushort)0;
        }
        /// <summary>
        /// The six names below forward to petShow and angelShow.
        /// </summary>
        public ushort getPetId() { return petShow(); }
        public ushort getAngelId() { return angelShow(); }
        public ushort getPetID() { return petShow(); }
        public ushort getAngelID() { return angelShow(); }
        public ushort b() { return petShow(); }
        public ushort A() { return angelShow(); }
        // 阶经验与本阶所需
        public uint getPointsTotal() { return ExperienceGrowth(); }

        // 伙伴界面的叫法：职业、阶、等级、经验、装备、形态、天使等级、战斗力
        public Flags akn { get { return Species; } set { Species = value; } }
        public Weight ako { get { return Nature; } set { Nature = value; } }
        public Flags fashId { get { return Species; } set { Species = value; } }
        /// <summary>
        /// degree reads and writes the same Nature as ako and fashId's partner field, cast through
        /// byte.
        /// </summary>
        public byte degree { get { return (byte)Nature; } set { Nature = (Weight)value; } }
        public byte akx { get { return Level; } set { Level = value; } }
        public uint akq { get { return Experience; } set { Experience = value; } }
        public Weight m_stage { get { return Nature; } }
        /// <summary>
        /// m_star is a field of its own and is not backed by Creature.
        /// </summary>
        public byte m_star;
        public ItemInstance[] m_equip { get { return Parts; } }
        public ItemInstance[] alf { get { return Parts; } }
        public Group m_petType { get { return ActiveSlot; } }
        /// <summary>
        /// Reads the same ItemId that m_angelId writes and angelShow looks up.
        /// </summary>
        public int m_nAngelLevel { get { return ItemId; } }
        public uint getPower() { return PowerRating(); }
        public uint z() { return PowerRating(); }
        public uint D() { return ExperienceForLevel(); }
        // 头像上的提示：有可学的技能（PlayerSkills 数出的）/ 有可用的天赋点（点头像时去天赋页）
        public bool y() { return Singleton<PlayerSkills>.Instance.learnableSkillCount > 0; }
        public bool Z() { return hasNaturalPointCanUse(); }
        // 转生要求四魔齐全
        public bool checkTran() { return HasValidParts(); }

        // 属性界面的叫法：职业、阶、阶经验、加点（UIAttribute 临时加上未确认的点来预览）
        public Flags skill_unit_id { get { return Species; } set { Species = value; } }
        public Flags usingCarrer { get { return Species; } }
        public Weight pet_class { get { return Nature; } set { Nature = value; } }
        public Weight firstStage { get { return Nature; } }
        /// <summary>
        /// class_exp shares Happiness with m_points; isStagePointEnough compares it with
        /// ExperienceGrowth().
        /// </summary>
        public uint class_exp { get { return Happiness; } set { Happiness = value; } }
        public byte level { get { return Level; } }
        /// <summary>
        /// alloc_strength through alloc_agility share storage with m_equipSlot0..4 in that order,
        /// so a preview written here is what those packet names read too.
        /// </summary>
        public ushort alloc_strength { get { return BaseAttack; } set { BaseAttack = value; } }
        public ushort alloc_physical { get { return BaseDefense; } set { BaseDefense = value; } }
        public ushort alloc_wisdom { get { return BaseSpeed; } set { BaseSpeed = value; } }
        public ushort alloc_spirit { get { return BaseSpecial; } set { BaseSpecial = value; } }
        public ushort alloc_agility { get { return BaseSpecialDefense; } set { BaseSpecialDefense = value; } }
        /// <summary>
        /// These rates and resistances are plain fields set from outside; their getters return them
        /// unchanged, unlike the stats Creature computes.
        /// </summary>
        public ushort hitRate, avoidRate, critRate, critDamage;
        public ushort freezeRes, poisonRes, burnRes, bleedingRes;
        public ushort freePoints;
        public ushort naturalPoints;
        public Weight carrerType;
        /// <summary>
        /// Six new items at construction; hasPetCard treats a slot as worn when its type is
        /// non-zero.
        /// </summary>
        public ItemInstance[] wearCards = newItems(EquipSlotCount);
        public Group curPetSeal;

        // 一级属性：分配后的天资（上面五项加点）再加装备、技能、天使的加成
        public uint getStrength() { return AttackStat(); }
        public uint getPhysical() { return DefenseStat(); }
        public uint getWisdom() { return SpeedStat(); }
        public uint getSpirit() { return SpecialStat(); }
        public uint getAgility() { return SpecialDefenseStat(); }
        public uint getMaxHP() { return MaxHp(); }
        public uint getMaxMP() { return MaxMana(); }
        // 二级属性：Creature 算出的总物攻、总法攻、总物防、总法防、总速度
        public ushort getMinPhysicAttack() { return Attack(); }
        public ushort getMinMagicAttack() { return SpecialAttack(); }
        public ushort getMinPhysicDefense() { return Defense(); }
        public ushort getMinMagicDefense() { return SpecialDefense(); }
        public ushort getHitRate() { return hitRate; }
        public ushort getAvoidRate() { return avoidRate; }
        public ushort getCritRate() { return critRate; }
        public ushort getCritDamage() { return critDamage; }
        public ushort getMinAttackSpeed() { return Speed(); }
        public ushort getFreezeRes() { return freezeRes; }
        public ushort getPoisonRes() { return poisonRes; }
        public ushort getBurnRes() { return burnRes; }
        public ushort getBleedingRes() { return bleedingRes; }
        public uint getClassUpNeedEXP() { return ExperienceGrowth(); }
        // 升阶界面按它与它 +1 取本阶与下一阶的伙伴表行：伙伴表的键（种族×1000+阶）
        public ushort GetTriggerID() { return FormId(); }
        /// <summary>
        /// hasStagePointCanUse and canUpgradeStage both return CanEvolve().
        /// </summary>
        public bool hasStagePointCanUse() { return CanEvolve(); }
        /// <summary>
        /// True when either pool is positive; both are plain fields, not Creature data.
        /// </summary>
        public bool hasNaturalPointCanUse() { return naturalPoints > 0 || freePoints > 0; }
        public bool isMaxStage() { return IsNatureCapped(); }
        /// <summary>
        /// Uses the same ExperienceGrowth() value that getClassUpNeedEXP and getPointsTotal return;
        /// 120 against a need of 100 is enough, 99 is not.
        /// </summary>
        public bool isStagePointEnough() { return class_exp >= getClassUpNeedEXP(); }
        /// <summary>
        /// The cap comes from the IconResolver singleton and does not depend on this partner.
        /// </summary>
        public Weight maxStage() { return Singleton<IconResolver>.Instance.MaxStage(); }
        public bool canUpgradeStage() { return CanEvolve(); }
        public bool hasPetCard()
        {
            // Returns at the first worn card; null slots and type 0 count as empty, so an
            // all-empty array gives false.
            foreach (ItemInstance card in wearCards)
            {
                if (card != null && card.type != 0)
                {
                    return true;
                }
            }
            return false;
        }

        // 当前血量/蓝量（血蓝包写 m_counter/m_counterLimit），最大值由伙伴属性算出
        public uint val_hp { get { return CurrentHp; } set { CurrentHp = value; } }
        public uint val_mp { get { return CurrentMana; } set { CurrentMana = value; } }
        public uint val_max_hp() { return MaxHp(); }
        public uint val_max_mp() { return MaxMana(); }
    }

    // 基本信息（社交、技能）：等级、职业是伙伴的（升级包写伙伴等级后重算可学技能），VIP 等级是角色的，社交包也写到那里
    public class BaseInfo
    {
        /// <summary>
        /// level and vocation read through to the owner's partner and vipLevel to the owner, so
        /// BaseInfo keeps no copy of them; the plain fields below are its own.
        /// </summary>
        readonly RoleData m_owner;
        public BaseInfo(RoleData owner) { m_owner = owner; }
        public byte level { get { return m_owner.m_onlineData.m_level; } set { m_owner.m_onlineData.m_level = value; } }
        public byte vipLevel { get { return m_owner.vipLevel; } set { m_owner.vipLevel = value; } }
        public Weight socialStatus;
        public Flags vocation { get { return m_owner.m_onlineData.Species; } set { m_owner.m_onlineData.Species = value; } }
        public ushort playerSkillId;
        public ushort activeId;
        /// <summary>
        /// Raised by one in refreshPropertyUp each time skills change; nothing here resets it.
        /// </summary>
        public int propertyVersion;

        public ushort getActiveId() { return activeId; }
        // 队伍界面的伙伴位（TeamPetViewItem）显示的模型：伙伴当前形态的模型
        public ushort getCurModelID() { return m_owner.m_onlineData.petShow(); }
        // 技能变了，属性要重新算
        public void refreshPropertyUp() { ++propertyVersion; }
    }

    // 背包里的提示检查（有可用的技能升级/天赋物品）
    public class ItemChecks
    {
        /// <summary>
        /// Plain flags set from outside; the check methods return them as stored without
        /// recomputing.
        /// </summary>
        public bool coinUpgradeSkill;
        public bool useableNatural;
        public bool checkCoinUpgradeSkill() { return coinUpgradeSkill; }
        public bool checkUseableNatural() { return useableNatural; }
    }
}
