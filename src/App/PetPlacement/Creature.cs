/*
 * Derives a companion creature's talents, health and mana pools, combat stats and percentage rates
 * on demand from its own fields, recomputing everything on each call and storing nothing except
 * the cached overrides. Every figure starts from a base value and then takes additive bonuses from
 * three sources in a fixed order: equipped parts through BagManager.SumStats, passive skills
 * through PlayerSkills.SumPassiveStats, and the attached guardian's AngelRow through SumBonus. The
 * five talent totals feed IconResolver.ComputeWeightedAttribute, which supplies the base for the
 * pools and most combat stats. PowerRating then weights those results into one score. Table rows
 * come from TableLoader, and level and stage thresholds come from IconResolver.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using App.Net; using App.Codecs; using Game;
using UnityEngine.SceneManagement;
using DG.Tweening;

namespace App.PetPlacement {  
    // 给玩家客户端用的精简版种族天资
    public class Creature{
        // 种族和流派
        public Flags Species; public string Nickname = string.Empty;
        /// <summary>
        /// Serves two roles: it is combined with Species to build the PetRow key in FormId, and it
        /// is passed as a stage value to GetStageExp, MaxStage and GetStageRank.
        /// </summary>
        public Weight Nature = Weight.None;

        // 主职业等级，主职业经验，副职业经验
        public byte Level; public uint Experience; public uint Happiness; 
        
        // 默认属性池
        public uint CurrentHp; public uint CurrentMana;

        // 额外属性池
        public uint CachedMaxHp; public uint CachedMaxMana;

        // 种族天资等级
        public ushort BaseAttack; public ushort BaseDefense; public ushort BaseSpeed; public ushort BaseSpecial; public ushort BaseSpecialDefense; public ushort Tameness; public ushort Friendship;


        // 天资总值
        public uint CachedPowerRating;


         // 种族魔宝
        public Group ActiveSlot = Group.None; public ItemInstance[] Parts = new ItemInstance[]{new ItemInstance(), new ItemInstance(), new ItemInstance(), new ItemInstance(), new ItemInstance(), new ItemInstance()};



        // 左右护法
        public byte ItemId;



        // 精魄天资加成
        public ushort FormId(){
            // Builds the PetRow key as Species times 1000 plus Nature; for example, Species 3 with
            // Nature 2 gives 3002. It returns 0 when either value is None, and callers treat 0 as
            // "no row".
            if(Species != Flags.None && Nature != Weight.None)
                return (ushort)((byte)Species * 1000 + (byte)Nature);

            return 0;
        }

        // 精魄天资
        public ushort AbilityId(){
            // Returns the Talent of the PetRow for this species and stage, or 0 when there is no
            // key or no matching row.
            ushort sw = FormId();
            if(sw != 0){
                PetRow we = Singleton<TableLoader>.Instance.GetRow<PetRow>(sw);
                if(we != null)
                    return we.Talent;
            }

            return 0;
        }

        // 魔宝天资加成
        public ushort ActivePartKind(){
            if(ActiveSlot != Group.None){
                // The Level of the part in the active slot is used as the ItemTemplate row id, and
                // the row's Sockets value is returned. An empty active slot (Level 0) or a missing
                // row gives 0.
                ushort sw = Parts[(byte)ActiveSlot].Level;
                {
                    if(sw != 0){
                        ItemTemplate we = Singleton<TableLoader>.Instance.GetRow<ItemTemplate>(sw);
                        if(we != null)
                            return we.Sockets;
                    }
                }
            }

            return 0;
        }

        // 魔宝天资
        public ushort EffectiveItemId(){
            // Prefers the active part's value and falls back to the PetRow Talent only when the
            // part yields 0, so a part row whose Sockets is 0 cannot override the species talent.
            ushort sw = ActivePartKind();
            if(sw != 0)
                return sw;

            return AbilityId();
        }

        // 魔宝属性类型
        public ushort ActivePartCharge(){
            // Reads Durability directly from the active part without any table lookup, and returns
            // 0 when no slot is active.
            if(ActiveSlot != Group.None)
                return Parts[(byte)ActiveSlot].Durability;

            return 0;
        }
        
        // 是否四魔齐全
        public bool HasValidParts()
        {
            // Walks the slots from Group.First to Group.Last, using each slot's Level as its
            // ItemTemplate id; any empty slot fails the check at once.
            for(Group x = Group.First; x <= Group.Last; ++x)
            {
                if(Parts[(byte)x].Level == 0)
                    return false;

                ItemTemplate z1 = Singleton<TableLoader>.Instance.GetRow<ItemTemplate>(Parts[(byte)x].Level);
                // Each part's template must have a Material value of at least 2.
                if((byte)z1.Material < 2)
                    return false;

                // Each slot is compared only with the slot before it, but because the comparisons
                // chain, passing means every slot in the range shares one Element.
                if(x > Group.First)
                {
                    ItemTemplate z2 = Singleton<TableLoader>.Instance.GetRow<ItemTemplate>(Parts[(byte)x - 1].Level);
                    if(z1.Element != z2.Element)
                        return false;
                }
            }

            return true;
        }

        // 玩家当前职业等级最大SP
        public uint ExperienceForLevel()
        {
            return Singleton<IconResolver>.Instance.GetUpgradeExp(Level);
        }

        // 玩家副职业可获得的SP
        public uint ExperienceGrowth(){
            // The growth amount depends on the current stage (Nature), not on Level.
            return Singleton<IconResolver>.Instance.GetStageExp(Nature);
        }

        // 主职业满级
        public bool IsMaxLevel()
        {
            // Level is compared against IconResolver's cap with >=, so a value above the cap also
            // counts as maxed.
            return Level >= Singleton<IconResolver>.Instance.MaxUpgradeLevel();
        }

        // 副职业满级
        public bool IsNatureCapped(){
            return (byte)Nature >= (byte)Singleton<IconResolver>.Instance.MaxStage();
        }

        // 总等级是否打开花瓣
        public bool CanEvolve()
        {
            // All three conditions must hold: the stage is below the cap, Level has reached the
            // rank required for the current stage, and Happiness covers ExperienceGrowth for that
            // stage.
            if(!IsNatureCapped() && Level >= Singleton<IconResolver>.Instance.GetStageRank(Nature) && Happiness >= ExperienceGrowth())
                return true;
            
            return false;
        }


        // 兼容之前导入的数值，关键词[外部兼容用]
        #region 兼容

        // 物攻天资总股数
        public uint AttackStat(){
            // Totals one talent. The base value is added once, then each source adds a flat amount
            // plus a percentage of the raw base, not of the running total, so percentages stack
            // additively.
            uint asq = 0; // 总股数，计算临时值

            // 曾经的天资
            {
                asq += BaseAttack;

                int hp, pr;
                Singleton<BagManager>.Instance.SumStats(Parts, Frame.AttackTalent, out hp, out pr);
                // The percentage is truncated toward zero; for example, BaseAttack 120 with pr 15
                // and hp 8 gives 120 + 18 + 8 = 146.
                asq = (uint)(asq + (int)(BaseAttack * pr * 0.01 + float.Epsilon) + hp);
            }

            // 精魄天资
            {
                int hp, pr;
                Singleton<PlayerSkills>.Instance.SumPassiveStats(Frame.AttackTalent, out hp, out pr);
                // Passive-skill percentages are also taken of BaseAttack, so two 10% sources on a
                // base of 100 give 120, not 121.
                asq = (uint)(asq + (int)(BaseAttack * pr * 0.01 + float.Epsilon) + hp);
            }
            // The guardian contributes only when ItemId is nonzero, and its AngelRow is looked up
            // on every call.
            if(ItemId > 0)
            {
                AngelRow x = Singleton<TableLoader>.Instance.GetRow<AngelRow>(ItemId);
                int hp, pr;
                x.SumBonus(Frame.AttackTalent, out hp, out pr);
                asq = (uint)(asq + (int)(BaseAttack * pr * 0.01 + float.Epsilon) + hp);
            }

            return asq;
        }

        // 物攻天资阈值
        public uint AttackIv(){
            // Returns how far BaseAttack exceeds the species curve at this level. For example,
            // BaseAttackTalent 50, AttackGrowth 2.5 and Level 5 give 50 + floor(10) = 60, so a
            // BaseAttack of 68 returns 8. It returns 0 at Level 1 or below, or when no PetRow
            // exists.
            if(Level > 1){
                PetRow we = Singleton<TableLoader>.Instance.GetRow<PetRow>(FormId());
                if(we != null){
                    return (uint)(BaseAttack - (we.BaseAttackTalent + Mathf.FloorToInt(we.AttackGrowth * (Level - 1))));
                }
            }

            return 0u;
        }

        // 物防天资总股数
        public uint DefenseStat(){
            // Same three-source pattern as AttackStat, but every percentage is taken of
            // BaseDefense.
            uint ass = 0u; // 总股数，计算临时值
            
            // 曾经的天资
            {
                ass += BaseDefense;

                int hp, pr;
                Singleton<BagManager>.Instance.SumStats(Parts, Frame.DefenseTalent, out hp, out pr);
                ass = (uint)(ass + (int)(BaseDefense * pr * 0.01 + float.Epsilon) + hp);
            }
            // 精魄天资
            {
                int hp, pr;
                Singleton<PlayerSkills>.Instance.SumPassiveStats(Frame.DefenseTalent, out hp, out pr);
                ass = (uint)(ass + (int)(BaseDefense * pr * 0.01 + float.Epsilon) + hp);
            }
            if(ItemId > 0)
            {
                AngelRow x = Singleton<TableLoader>.Instance.GetRow<AngelRow>(ItemId);
                int hp, pr;
                x.SumBonus(Frame.DefenseTalent, out hp, out pr);

                ass = (uint)(ass + (int)(BaseDefense * pr * 0.01 + float.Epsilon) + hp);
            }
            
            return ass;
        }

        // 物防天资阈值
        public uint DefenseIv(){
            // Same curve comparison as AttackIv, using the defense talent and growth columns.
            if(Level > 1){
                PetRow we = Singleton<TableLoader>.Instance.GetRow<PetRow>(FormId());
                if(we != null){
                    return (uint)(BaseDefense - (we.BaseDefenseTalent + Mathf.FloorToInt(we.DefenseGrowth * (Level - 1))));
                }
            }

            return 0u;
        }

        // 法攻天资的总股数
        public uint SpeedStat(){
            // Same pattern as AttackStat, keyed on Frame.SpeedTalent and taking percentages of
            // BaseSpeed.
            uint ast = 0u; // 总股数，计算临时值
            
            {
                ast += BaseSpeed;

                int hp, pr;
                Singleton<BagManager>.Instance.SumStats(Parts, Frame.SpeedTalent, out hp, out pr);
                ast = (uint)(ast + (int)(BaseSpeed * pr * 0.01 + float.Epsilon) + hp);
            }

            {
                int hp, pr;
                Singleton<PlayerSkills>.Instance.SumPassiveStats(Frame.SpeedTalent, out hp, out pr);
                ast = (uint)(ast + (int)(BaseSpeed * pr * 0.01 + float.Epsilon) + hp);
            }

            if(ItemId > 0)
            {
                AngelRow x = Singleton<TableLoader>.Instance.GetRow<AngelRow>(ItemId);
                int hp, pr;
                x.SumBonus(Frame.SpeedTalent, out hp, out pr);

                ast = (uint)(ast + (int)(BaseSpeed * pr * 0.01 + float.Epsilon) + hp);
            }

            return ast;
        }

        // 法攻天资的阈值
        public uint SpeedIv(){
            // Same curve comparison as AttackIv, using the speed columns.
            if(Level > 1){
                PetRow we = Singleton<TableLoader>.Instance.GetRow<PetRow>(FormId());
                if(we != null){
                    return (uint)(BaseSpeed - (we.BaseSpeedTalent + Mathf.FloorToInt(we.SpeedGrowth * (Level - 1))));
                }
            }

            return 0u;
        }

        // 法防天资总股数
        public uint SpecialStat(){
            // Same pattern as AttackStat, keyed on Frame.SpecialTalent and taking percentages of
            // BaseSpecial.
            uint asu = 0u; // 总股数，计算临时值
            
            {
                asu += BaseSpecial;

                int hp, pr;
                Singleton<BagManager>.Instance.SumStats(Parts, Frame.SpecialTalent, out hp, out pr);
                asu = (uint)(asu + (int)(BaseSpecial * pr * 0.01 + float.Epsilon) + hp);
            }

            {
                int hp, pr;
                Singleton<PlayerSkills>.Instance.SumPassiveStats(Frame.SpecialTalent, out hp, out pr);
                asu = (uint)(asu + (int)(BaseSpecial * pr * 0.01 + float.Epsilon) + hp);
            }
            
            if(ItemId > 0)
            {
                AngelRow x = Singleton<TableLoader>.Instance.GetRow<AngelRow>(ItemId);
                int hp, pr;
                x.SumBonus(Frame.SpecialTalent, out hp, out pr);

                asu = (uint)(asu + (int)(BaseSpecial * pr * 0.01 + float.Epsilon) + hp);
            }

            return asu;
        }

        // 法防天资阈值
        public uint SpecialIv(){
            // Same curve comparison as AttackIv, using the special columns.
            if(Level > 1){
                PetRow we = Singleton<TableLoader>.Instance.GetRow<PetRow>(FormId());
                if(we != null){
                    return (uint)(BaseSpecial - (we.BaseSpecialTalent + Mathf.FloorToInt(we.SpecialGrowth * (Level - 1))));
                }
            }

            return 0u;
        }

        // 速度天资的总股数
        public uint SpecialDefenseStat(){
            // Same pattern as AttackStat, keyed on Frame.SpecialDefenseTalent and taking
            // percentages of BaseSpecialDefense.
            uint asv = 0u; // 总股数，计算临时值

            {
                asv += BaseSpecialDefense;

                int hp, pr;
                Singleton<BagManager>.Instance.SumStats(Parts, Frame.SpecialDefenseTalent, out hp, out pr);
                asv = (uint)(asv + (int)(BaseSpecialDefense * pr * 0.01 + float.Epsilon) + hp);
            }

            {
                int hp, pr;
                Singleton<PlayerSkills>.Instance.SumPassiveStats(Frame.SpecialDefenseTalent, out hp, out pr);
                asv = (uint)(asv + (int)(BaseSpecialDefense * pr * 0.01 + float.Epsilon) + hp);
            }

            if(ItemId > 0)
            {
                AngelRow x = Singleton<TableLoader>.Instance.GetRow<AngelRow>(ItemId);
                int hp, pr;
                x.SumBonus(Frame.SpecialDefenseTalent, out hp, out pr);

                asv = (uint)(asv + (int)(BaseSpecialDefense * pr * 0.01 + float.Epsilon) + hp);
            }

            return asv;
        }

        // 速度天资的阈值
        public uint SpecialDefenseIv(){
            // Same curve comparison as AttackIv, using the special-defense columns.
            if(Level > 1){
                PetRow we = Singleton<TableLoader>.Instance.GetRow<PetRow>(FormId());
                if(we != null){
                    return (uint)(BaseSpecialDefense - (we.BaseSpecialDefenseTalent + Mathf.FloorToInt(we.SpecialDefenseGrowth * (Level - 1))));
                }
            }

            return 0u;
        }

        // 玩家当前人物属性池
        public uint MaxHp(){
            // A nonzero CachedMaxHp short-circuits the whole computation; only 0 lets the derived
            // value through.
            if(CachedMaxHp > 0)
                return CachedMaxHp;

            uint asw = 0u;

            // 精魄属性
            uint asx = 0u; ushort sw_1 = FormId();
            if(sw_1 > 0){
                PetRow we = Singleton<TableLoader>.Instance.GetRow<PetRow>(sw_1);
                if(we!=null)
                    asx = we.BaseHp;
            }
            // The base is the PetRow BaseHp plus the MaxHp share of the five talent totals. Each
            // talent total is recomputed here, so one call queries the parts, the skills and the
            // guardian row several times.
            asx += Singleton<IconResolver>.Instance.ComputeWeightedAttribute(AttackStat(), DefenseStat(), SpeedStat(), SpecialStat(), SpecialDefenseStat(), Mask.MaxHp);

            // 玩家所得属性
            asw = asx;
            int pr, hp;

            Singleton<BagManager>.Instance.SumStats(Parts, Frame.MaxHp, out hp, out pr);
            // Bonus percentages apply to asx, the combined base, so the bag and skill percentages
            // do not compound on each other.
            asw = (uint)(asw + (int)(asx * pr * 0.01 + float.Epsilon) + hp);
            Singleton<PlayerSkills>.Instance.SumPassiveStats(Frame.MaxHp, out hp, out pr);
            asw = (uint)(asw + (int)(asx * pr * 0.01 + float.Epsilon) + hp);

            if(ItemId > 0)
            {
                AngelRow x = Singleton<TableLoader>.Instance.GetRow<AngelRow>(ItemId);
                x.SumBonus(Frame.MaxHp, out hp, out pr);
                asw = (uint)(asw + (int)(asx * pr * 0.01 + float.Epsilon) + hp);
            }

            // Never returns 0, so callers can divide by the result or use it as a cap without
            // special-casing an empty pool.
            return asw != 0 ? asw : 1;
        }

        // 玩家当前后备属性池
        public uint MaxMana(){
            // Mirrors MaxHp, using BaseMana, Mask.MaxMana and Frame.MaxMana, and obeys the same
            // cache rule and minimum of 1.
            if(CachedMaxMana > 0)
                return CachedMaxMana;

            uint asw = 0u;
            uint asx = 0u; ushort sw_1 = FormId();
            if(sw_1 > 0){
                PetRow we = Singleton<TableLoader>.Instance.GetRow<PetRow>(sw_1);
                if(we!=null)
                    asx = we.BaseMana;
            }
            asx += Singleton<IconResolver>.Instance.ComputeWeightedAttribute(AttackStat(), DefenseStat(), SpeedStat(), SpecialStat(), SpecialDefenseStat(), Mask.MaxMana);

            asw = asx;
            int pr, hp;

            Singleton<BagManager>.Instance.SumStats(Parts, Frame.MaxMana, out hp, out pr);
            asw = (uint)(asw + (int)(asx * pr * 0.01 + float.Epsilon) + hp);
            Singleton<PlayerSkills>.Instance.SumPassiveStats(Frame.MaxMana, out hp, out pr);
            asw = (uint)(asw + (int)(asx * pr * 0.01 + float.Epsilon) + hp);

            if(ItemId > 0)
            {
                AngelRow x = Singleton<TableLoader>.Instance.GetRow<AngelRow>(ItemId);
                x.SumBonus(Frame.MaxMana, out hp, out pr);
                asw = (uint)(asw + (int)(asx * pr * 0.01 + float.Epsilon) + hp);
            }

            return asw != 0 ? asw : 1;
        }

        // 调整到最新
        public void ClampCurrentStats(){
            // Only lowers CurrentHp and CurrentMana to their current maxima and never raises them;
            // when a cached maximum is nonzero, that cached value is the cap.
            CurrentHp = (uint)Mathf.Min(CurrentHp, MaxHp());
            CurrentMana = (uint)Mathf.Min(CurrentMana, MaxMana());
        }

        // 玩家总物攻
        public ushort Attack(){
            uint asq = 0u;
            uint asx = 0u;

            // 角色加成
            {   
                int hp, pr;
                // The base comes only from the weighted talent totals; there is no PetRow term
                // here.
                asx = Singleton<IconResolver>.Instance.ComputeWeightedAttribute(AttackStat(), DefenseStat(), SpeedStat(), SpecialStat(), SpecialDefenseStat(), Mask.Attack);
                asq = asx;

                Singleton<BagManager>.Instance.SumStats(Parts, Frame.Attack, out hp, out pr);
                asq = (uint)(asq + (int)(asx * pr * 0.01 + float.Epsilon) + hp);
                // Physical bonuses are added on top of Attack bonuses, and both take their
                // percentages of the same base asx.
                Singleton<BagManager>.Instance.SumStats(Parts, Frame.Physical, out hp, out pr);
                asq = (uint)(asq + (int)(asx * pr * 0.01 + float.Epsilon) + hp);
                Singleton<PlayerSkills>.Instance.SumPassiveStats(Frame.Attack, out hp, out pr);
                asq = (uint)(asq + (int)(asx * pr * 0.01 + float.Epsilon) + hp);
                Singleton<PlayerSkills>.Instance.SumPassiveStats(Frame.Physical, out hp, out pr);
                asq = (uint)(asq + (int)(asx * pr * 0.01 + float.Epsilon) + hp);
            }

            if(ItemId > 0)
            {
                AngelRow x = Singleton<TableLoader>.Instance.GetRow<AngelRow>(ItemId);
                int hp, pr;
                x.SumBonus(Frame.Attack, out hp, out pr);
                // The guardian adds its Attack and Physical bonuses in the same additive way as
                // the other sources.
                asq = (uint)(asq + (int)(asx * pr * 0.01 + float.Epsilon) + hp);
                x.SumBonus(Frame.Physical, out hp, out pr);
                asq = (uint)(asq + (int)(asx * pr * 0.01 + float.Epsilon) + hp);
            }

            // The uint total is narrowed to ushort on return.
            return (ushort)asq;
        }

        // 玩家总物防
        public ushort Defense(){
            uint asq = 0u;
            uint asx = 0u;

            // 角色加成
            {
                int hp, pr;
                // Mirrors Attack, but with Defense as the stat-specific frame, and it also takes
                // the shared Physical bonuses.
                asx = Singleton<IconResolver>.Instance.ComputeWeightedAttribute(AttackStat(), DefenseStat(), SpeedStat(), SpecialStat(), SpecialDefenseStat(), Mask.Defense);
                asq = asx;

                Singleton<BagManager>.Instance.SumStats(Parts, Frame.Defense, out hp, out pr);
                asq = (uint)(asq + (int)(asx * pr * 0.01 + float.Epsilon) + hp);
                Singleton<BagManager>.Instance.SumStats(Parts, Frame.Physical, out hp, out pr);
                asq = (uint)(asq + (int)(asx * pr * 0.01 + float.Epsilon) + hp);
                Singleton<PlayerSkills>.Instance.SumPassiveStats(Frame.Defense, out hp, out pr);
                asq = (uint)(asq + (int)(asx * pr * 0.01 + float.Epsilon) + hp);
                Singleton<PlayerSkills>.Instance.SumPassiveStats(Frame.Physical, out hp, out pr);
                asq = (uint)(asq + (int)(asx * pr * 0.01 + float.Epsilon) + hp);
            }

            if(ItemId > 0)
            {
                AngelRow x = Singleton<TableLoader>.Instance.GetRow<AngelRow>(ItemId);
                int hp, pr;
                x.SumBonus(Frame.Defense, out hp, out pr);
                asq = (uint)(asq + (int)(asx * pr * 0.01 + float.Epsilon) + hp);
                x.SumBonus(Frame.Physical, out hp, out pr);
                asq = (uint)(asq + (int)(asx * pr * 0.01 + float.Epsilon) + hp);
            }

            return (ushort)asq;
        }

        // 玩家总法攻
        public ushort SpecialAttack(){
            uint asq = 0u;
            uint asx = 0u;

            // 角色加成
            {
                int hp, pr;
                // Unlike Attack and Defense, there is no Physical or other shared frame here, only
                // SpecialAttack bonuses.
                asx = Singleton<IconResolver>.Instance.ComputeWeightedAttribute(AttackStat(), DefenseStat(), SpeedStat(), SpecialStat(), SpecialDefenseStat(), Mask.SpecialAttack);
                asq = asx;

                Singleton<BagManager>.Instance.SumStats(Parts, Frame.SpecialAttack, out hp, out pr);
                asq = (uint)(asq + (int)(asx * pr * 0.01 + float.Epsilon) + hp);
                Singleton<PlayerSkills>.Instance.SumPassiveStats(Frame.SpecialAttack, out hp, out pr);
                asq = (uint)(asq + (int)(asx * pr * 0.01 + float.Epsilon) + hp);
            }
            
            if(ItemId > 0)
            {
                AngelRow x = Singleton<TableLoader>.Instance.GetRow<AngelRow>(ItemId);
                int hp, pr;
                x.SumBonus(Frame.SpecialAttack, out hp, out pr);
                asq = (uint)(asq + (int)(asx * pr * 0.01 + float.Epsilon) + hp);
            }

            return (ushort)asq;
        }

        // 玩家总法防
        public ushort SpecialDefense(){
            uint asq = 0u;
            int hp, pr;
            // The base is computed before the bonus block, and the guardian step uses its own out
            // variables; the arithmetic is the same as in SpecialAttack.
            uint asx = Singleton<IconResolver>.Instance.ComputeWeightedAttribute(AttackStat(), DefenseStat(), SpeedStat(), SpecialStat(), SpecialDefenseStat(), Mask.SpecialDefense);
            asq = asx;

            // 角色加成
            {
                Singleton<BagManager>.Instance.SumStats(Parts, Frame.SpecialDefense, out hp, out pr);
                asq = (uint)(asq + (int)(asx * pr * 0.01 + float.Epsilon) + hp);
                Singleton<PlayerSkills>.Instance.SumPassiveStats(Frame.SpecialDefense, out hp, out pr);
                asq = (uint)(asq + (int)(asx * pr * 0.01 + float.Epsilon) + hp);
            }
           
            if(ItemId > 0)
            {
                AngelRow x = Singleton<TableLoader>.Instance.GetRow<AngelRow>(ItemId);
                int hp1, pr1;
                x.SumBonus(Frame.SpecialDefense, out hp1, out pr1);
                asq = (uint)(asq + (int)(asx * pr1 * 0.01 + float.Epsilon) + hp1);
            }

            return (ushort)asq;
        }

        // 玩家总速度 ok
        public ushort Speed(){
            uint asq = 0u;
            int hp, pr;
            // The five talent totals feed Mask.Speed, and the percentage bonuses are taken of that
            // base.
            uint asx = Singleton<IconResolver>.Instance.ComputeWeightedAttribute(AttackStat(), DefenseStat(), SpeedStat(), SpecialStat(), SpecialDefenseStat(), Mask.Speed);
            asq = asx;

            // 角色加成
            {
                Singleton<BagManager>.Instance.SumStats(Parts, Frame.Speed, out hp, out pr);
                asq = (uint)(asq + (int)(asx * pr * 0.01 + float.Epsilon) + hp);
                Singleton<PlayerSkills>.Instance.SumPassiveStats(Frame.Speed, out hp, out pr);
                asq = (uint)(asq + (int)(asx * pr * 0.01 + float.Epsilon) + hp);
            }
           
            if(ItemId > 0)
            {
                AngelRow x = Singleton<TableLoader>.Instance.GetRow<AngelRow>(ItemId);
                int hp1, pr1;
                x.SumBonus(Frame.Speed, out hp1, out pr1);
                asq = (uint)(asq + (int)(asx * pr1 * 0.01 + float.Epsilon) + hp1);
            }

            return (ushort)asq;
        }

        // 玩家总体力 ok
        public ushort Accuracy(){
            uint asq = 0u;
            int hp, pr;
            // Same layout as Speed, keyed on Mask.Accuracy and Frame.Accuracy.
            uint asx = Singleton<IconResolver>.Instance.ComputeWeightedAttribute(AttackStat(), DefenseStat(), SpeedStat(), SpecialStat(), SpecialDefenseStat(), Mask.Accuracy);
            asq = asx;

            // 角色加成
            {
                Singleton<BagManager>.Instance.SumStats(Parts, Frame.Accuracy, out hp, out pr);
                asq = (uint)(asq + (int)(asx * pr * 0.01 + float.Epsilon) + hp);
                Singleton<PlayerSkills>.Instance.SumPassiveStats(Frame.Accuracy, out hp, out pr);
                asq = (uint)(asq + (int)(asx * pr * 0.01 + float.Epsilon) + hp);
            }
           
            if(ItemId > 0)
            {
                AngelRow x = Singleton<TableLoader>.Instance.GetRow<AngelRow>(ItemId);
                int hp1, pr1;
                x.SumBonus(Frame.Accuracy, out hp1, out pr1);
                asq = (uint)(asq + (int)(asx * pr1 * 0.01 + float.Epsilon) + hp1);
            }

            return (ushort)asq;
        }

        /// <summary>
        /// Same layout as Speed, keyed on Mask.Evasion and Frame.Evasion.
        /// </summary>
        public ushort Evasion(){
            uint asq = 0u;
            int hp, pr;
            uint asx = Singleton<IconResolver>.Instance.ComputeWeightedAttribute(AttackStat(), DefenseStat(), SpeedStat(), SpecialStat(), SpecialDefenseStat(), Mask.Evasion);
            asq = asx;

            // 角色加成
            {
                Singleton<BagManager>.Instance.SumStats(Parts, Frame.Evasion, out hp, out pr);
                asq = (uint)(asq + (int)(asx * pr * 0.01 + float.Epsilon) + hp);
                Singleton<PlayerSkills>.Instance.SumPassiveStats(Frame.Evasion, out hp, out pr);
                asq = (uint)(asq + (int)(asx * pr * 0.01 + float.Epsilon) + hp);
            }

            if(ItemId > 0)
            {
                AngelRow x = Singleton<TableLoader>.Instance.GetRow<AngelRow>(ItemId);
                int hp1, pr1;
                x.SumBonus(Frame.Evasion, out hp1, out pr1);
                asq = (uint)(asq + (int)(asx * pr1 * 0.01 + float.Epsilon) + hp1);
            }

            return (ushort)asq;
        }

        // 玩家总精神 ok
        public ushort CriticalChance(){
            uint asq = 0u;
            // Unlike the other combat stats, the base is the PetRow BaseSpirit column, not a
            // weighted talent share, so this stat is 0 plus flat bonuses when the species has no
            // row.
            uint asx = 0u; ushort sw_1 = FormId();
            if(sw_1 > 0){
                PetRow we = Singleton<TableLoader>.Instance.GetRow<PetRow>(sw_1);
                if(we!=null)
                    asx = we.BaseSpirit;
            }

            asq = asx;
            int pr, hp;

            Singleton<BagManager>.Instance.SumStats(Parts, Frame.CriticalChance, out hp, out pr);
            asq = (uint)(asq + (int)(asx * pr * 0.01 + float.Epsilon) + hp);
            Singleton<PlayerSkills>.Instance.SumPassiveStats(Frame.CriticalChance, out hp, out pr);
            asq = (uint)(asq + (int)(asx * pr * 0.01 + float.Epsilon) + hp);
            
            if(ItemId > 0)
            {
                AngelRow x = Singleton<TableLoader>.Instance.GetRow<AngelRow>(ItemId);
                x.SumBonus(Frame.CriticalChance, out hp, out pr);
                asq = (uint)(asq + (int)(asx * pr * 0.01 + float.Epsilon) + hp);
            }

            return (ushort)asq;
        }

        // 玩家总智力 ok
        public ushort Luck(){
            uint asq = 0u;
            // The weighted base comes from Mask.Luck, and the bonus order is bag, then skills,
            // then guardian.
            uint asx = Singleton<IconResolver>.Instance.ComputeWeightedAttribute(AttackStat(), DefenseStat(), SpeedStat(), SpecialStat(), SpecialDefenseStat(), Mask.Luck);
            asq = asx;

            int hp, pr;
            Singleton<BagManager>.Instance.SumStats(Parts, Frame.Luck, out hp, out pr);
            asq = (uint)(asq + (int)(asx * pr * 0.01 + float.Epsilon) + hp);
            Singleton<PlayerSkills>.Instance.SumPassiveStats(Frame.Luck, out hp, out pr);
            asq = (uint)(asq + (int)(asx * pr * 0.01 + float.Epsilon) + hp);

            if(ItemId > 0)
            {
                AngelRow x = Singleton<TableLoader>.Instance.GetRow<AngelRow>(ItemId);
                x.SumBonus(Frame.Luck, out hp, out pr);
                asq = (uint)(asq + (int)(asx * pr * 0.01 + float.Epsilon) + hp);
            }

            return (ushort)asq;
        }

        // 玩家近战穿透响应率
        public ushort ShieldBonus(){
            // Rates in this family use only the flat value from each source and ignore the
            // percentage out value. The sum has no upper bound here.
            uint asq = 0u;
            int v, pr;
            Singleton<BagManager>.Instance.SumStats(Parts, Frame.ShieldBonus, out v, out pr);
            asq = (uint)(asq + v);
            Singleton<PlayerSkills>.Instance.SumPassiveStats(Frame.ShieldBonus, out v, out pr);
            asq = (uint)(asq + v);
            
            if(ItemId > 0)
            {
                AngelRow x = Singleton<TableLoader>.Instance.GetRow<AngelRow>(ItemId);
                x.SumBonus(Frame.ShieldBonus, out v, out pr);
                asq = (uint)(asq + v);
            }

            return (ushort)asq;
        }

        // 玩家近战破防成功率
        public ushort HealthRegen(){
            // Sums into a signed int so that negative bonuses can pull the total down before
            // clamping.
            int asq = 0;
            int v, pr;
            Singleton<BagManager>.Instance.SumStats(Parts, Frame.HealthRegen, out v, out pr);
            asq += v;
            Singleton<PlayerSkills>.Instance.SumPassiveStats(Frame.HealthRegen, out v, out pr);
            asq += v;

            if(ItemId > 0)
            {
                AngelRow x = Singleton<TableLoader>.Instance.GetRow<AngelRow>(ItemId);
                x.SumBonus(Frame.HealthRegen, out v, out pr);
                asq += v;
            }

            // The result is clamped to 0..75; for example, 40 + 30 + 20 gives 75, and a net total
            // of -5 gives 0.
            return (ushort)Mathf.Clamp(asq, 0, 75);
        }

        // 玩家近战穿透率
        public ushort PowerReserve(){
            // Flat-only and unclamped, like ShieldBonus.
            uint asq = 0u;
            int v, pr;
            Singleton<BagManager>.Instance.SumStats(Parts, Frame.PowerReserve, out v, out pr);
            asq = (uint)(asq + v);
            Singleton<PlayerSkills>.Instance.SumPassiveStats(Frame.PowerReserve, out v, out pr);
            asq = (uint)(asq + v);
            
            if(ItemId > 0)
            {
                AngelRow x = Singleton<TableLoader>.Instance.GetRow<AngelRow>(ItemId);
                x.SumBonus(Frame.PowerReserve, out v, out pr);
                asq = (uint)(asq + v);
            }

            return (ushort)asq;
        }

        // 玩家近战破防率 ok
        public ushort ManaRegen(){
            // Flat-only and clamped to 0..75, like HealthRegen.
            int asq = 0;
            int v, pr;
            Singleton<BagManager>.Instance.SumStats(Parts, Frame.ManaRegen, out v, out pr);
            asq += v;
            Singleton<PlayerSkills>.Instance.SumPassiveStats(Frame.ManaRegen, out v, out pr);
            asq += v;

            if(ItemId > 0)
            {
                AngelRow x = Singleton<TableLoader>.Instance.GetRow<AngelRow>(ItemId);
                x.SumBonus(Frame.ManaRegen, out v, out pr);
                asq += v;
            }

            return (ushort)Mathf.Clamp(asq, 0, 75);
        }

        // 玩家远程穿透响应率 
        public ushort ManaBonus(){
            // Flat-only and unclamped; the percentage output is discarded.
            uint asq = 0u;
            int v, pr;
            Singleton<BagManager>.Instance.SumStats(Parts, Frame.ManaBonus, out v, out pr);
            asq = (uint)(asq + v);
            Singleton<PlayerSkills>.Instance.SumPassiveStats(Frame.ManaBonus, out v, out pr);
            asq = (uint)(asq + v);

            if(ItemId > 0)
            {
                AngelRow x = Singleton<TableLoader>.Instance.GetRow<AngelRow>(ItemId);
                x.SumBonus(Frame.ManaBonus, out v, out pr);
                asq = (uint)(asq + v);
            }

            return (ushort)asq;
        }

        // 玩家远程破防成功率 ok
        public ushort StaminaRegen(){
            // Signed sum, clamped to 0..75.
            int asq = 0;
            int v, pr;
            Singleton<BagManager>.Instance.SumStats(Parts, Frame.StaminaRegen, out v, out pr);
            asq += v;
            Singleton<PlayerSkills>.Instance.SumPassiveStats(Frame.StaminaRegen, out v, out pr);
            asq += v;

            if(ItemId > 0)
            {
                AngelRow x = Singleton<TableLoader>.Instance.GetRow<AngelRow>(ItemId);
                x.SumBonus(Frame.StaminaRegen, out v, out pr);
                asq += v;
            }

            return (ushort)Mathf.Clamp(asq, 0, 75);
        }

        // 玩家远程穿透率
        public ushort StaminaBonus(){
            // Flat-only and unclamped.
            uint asq = 0u;
            int v, pr;
            Singleton<BagManager>.Instance.SumStats(Parts, Frame.StaminaBonus, out v, out pr);
            asq = (uint)(asq + v);
            Singleton<PlayerSkills>.Instance.SumPassiveStats(Frame.StaminaBonus, out v, out pr);
            asq = (uint)(asq + v);

            if(ItemId > 0)
            {
                AngelRow x = Singleton<TableLoader>.Instance.GetRow<AngelRow>(ItemId);
                x.SumBonus(Frame.StaminaBonus, out v, out pr);
                asq = (uint)(asq + v);
            }

            return (ushort)asq;
        }

        // 玩家远程破防率 ok
        public ushort ShieldRegen(){
            // Signed sum, clamped to 0..75.
            int asq = 0;
            int v, pr;
            Singleton<BagManager>.Instance.SumStats(Parts, Frame.ShieldRegen, out v, out pr);
            asq += v;
            Singleton<PlayerSkills>.Instance.SumPassiveStats(Frame.ShieldRegen, out v, out pr);
            asq += v;

            if(ItemId > 0)
            {
                AngelRow x = Singleton<TableLoader>.Instance.GetRow<AngelRow>(ItemId);
                x.SumBonus(Frame.ShieldRegen, out v, out pr);
                asq += v;
            }

            return (ushort)Mathf.Clamp(asq, 0, 75);
        }

        // 玩家法术穿透响应率
        public ushort DodgeBonus(){
            // Flat-only and unclamped.
            uint asq = 0u;
            int v, pr;
            Singleton<BagManager>.Instance.SumStats(Parts, Frame.DodgeBonus, out v, out pr);
            asq = (uint)(asq + v);
            Singleton<PlayerSkills>.Instance.SumPassiveStats(Frame.DodgeBonus, out v, out pr);
            asq = (uint)(asq + v);

            if(ItemId > 0)
            {
                AngelRow x = Singleton<TableLoader>.Instance.GetRow<AngelRow>(ItemId);
                x.SumBonus(Frame.DodgeBonus, out v, out pr);
                asq = (uint)(asq + v);
            }

            return (ushort)asq;
        }

        // 玩家法术破防成功率
        public ushort RageRegen(){
            // Signed sum, clamped to 0..75.
            int asq = 0;
            int v, pr;
            Singleton<BagManager>.Instance.SumStats(Parts, Frame.RageRegen, out v, out pr);
            asq += v;
            Singleton<PlayerSkills>.Instance.SumPassiveStats(Frame.RageRegen, out v, out pr);
            asq += v;

            if(ItemId > 0)
            {
                AngelRow x = Singleton<TableLoader>.Instance.GetRow<AngelRow>(ItemId);
                x.SumBonus(Frame.RageRegen, out v, out pr);
                asq += v;
            }

            return (ushort)Mathf.Clamp(asq, 0, 75);
        }

        // 玩家法术穿透率
        public ushort RageBonus(){
            // Flat-only and unclamped.
            uint asq = 0u;
            int v, pr;
            Singleton<BagManager>.Instance.SumStats(Parts, Frame.RageBonus, out v, out pr);
            asq = (uint)(asq + v);
            Singleton<PlayerSkills>.Instance.SumPassiveStats(Frame.RageBonus, out v, out pr);
            asq = (uint)(asq + v);

            if(ItemId > 0)
            {
                AngelRow x = Singleton<TableLoader>.Instance.GetRow<AngelRow>(ItemId);
                x.SumBonus(Frame.RageBonus, out v, out pr);
                asq = (uint)(asq + v);
            }

            return (ushort)asq;
        }

        // 玩家法术破防率
        public ushort CooldownRate(){
            // Signed sum, clamped to 0..75.
            int asq = 0;
            int v, pr;
            Singleton<BagManager>.Instance.SumStats(Parts, Frame.CooldownRate, out v, out pr);
            asq += v;
            Singleton<PlayerSkills>.Instance.SumPassiveStats(Frame.CooldownRate, out v, out pr);
            asq += v;

            if(ItemId > 0)
            {
                AngelRow x = Singleton<TableLoader>.Instance.GetRow<AngelRow>(ItemId);
                x.SumBonus(Frame.CooldownRate, out v, out pr);
                asq += v;
            }

            return (ushort)Mathf.Clamp(asq, 0, 75);
        }

        // 玩家技能穿透响应率
        public ushort CooldownBonus(){
            // Flat-only and unclamped.
            uint asq = 0u;
            int v, pr;
            Singleton<BagManager>.Instance.SumStats(Parts, Frame.CooldownBonus, out v, out pr);
            asq = (uint)(asq + v);
            Singleton<PlayerSkills>.Instance.SumPassiveStats(Frame.CooldownBonus, out v, out pr);
            asq = (uint)(asq + v);

            if(ItemId > 0)
            {
                AngelRow x = Singleton<TableLoader>.Instance.GetRow<AngelRow>(ItemId);
                x.SumBonus(Frame.CooldownBonus, out v, out pr);
                asq = (uint)(asq + v);
            }

            return (ushort)asq;
        }

        // 玩家技能破防成功率
        public ushort ThornsRegen(){
            // Signed sum, clamped to 0..75.
            int asq = 0;
            int v, pr;
            Singleton<BagManager>.Instance.SumStats(Parts, Frame.ThornsRegen, out v, out pr);
            asq += v;
            Singleton<PlayerSkills>.Instance.SumPassiveStats(Frame.ThornsRegen, out v, out pr);
            asq += v;

            if(ItemId > 0)
            {
                AngelRow x = Singleton<TableLoader>.Instance.GetRow<AngelRow>(ItemId);
                x.SumBonus(Frame.ThornsRegen, out v, out pr);
                asq += v;
            }

            return (ushort)Mathf.Clamp(asq, 0, 75);
        }

        // 玩家技能穿透率
        public ushort ThornsBonus(){
            // Flat-only and unclamped, the last of the alternating pairs of unclamped and clamped
            // rates.
            uint asq = 0u;
            int v, pr;
            Singleton<BagManager>.Instance.SumStats(Parts, Frame.ThornsBonus, out v, out pr);
            asq = (uint)(asq + v);
            Singleton<PlayerSkills>.Instance.SumPassiveStats(Frame.ThornsBonus, out v, out pr);
            asq = (uint)(asq + v);

            if(ItemId > 0)
            {
                AngelRow x = Singleton<TableLoader>.Instance.GetRow<AngelRow>(ItemId);
                x.SumBonus(Frame.ThornsBonus, out v, out pr);
                asq = (uint)(asq + v);
            }

            return (ushort)asq;
        }

        // 护法消耗
        public ushort ItemRarity(){
            // Returns the guardian row's Cost, or 0 when there is no guardian or no matching row.
            if(ItemId > 0)
            {
                AngelRow x = Singleton<TableLoader>.Instance.GetRow<AngelRow>(ItemId);
                if(x!=null)
                    return (ushort)x.Cost.Packed;
            }

            return 0;
        }

        // 是否已经装备专武
        public bool HasMatchingItem(){
            // Returns true as soon as any ExclusiveWeapon skill listed for this Species passes
            // CanLearnSkill, and false for an empty list.
            List<FightSkillEntry> aco = Singleton<PlayerSkills>.Instance.GetVocationSkills(Species, Glow.ExclusiveWeapon);
            for(int under = 0, max = aco.Count; under < max; ++under)
                if(Singleton<PlayerSkills>.Instance.CanLearnSkill(aco[under].SkillId))
                    return true;

            return false;
        }

        // 临时兼容
        public bool HasDefaultMatchingItem(){
            // Same check as HasMatchingItem, but uses the skill list for Flags.None instead of the
            // creature's Species.
            List<FightSkillEntry> aco = Singleton<PlayerSkills>.Instance.GetVocationSkills(Flags.None, Glow.ExclusiveWeapon);
            for(int under = 0, max = aco.Count; under < max; ++under)
                if(Singleton<PlayerSkills>.Instance.CanLearnSkill(aco[under].SkillId))
                    return true;

            return false;
        }

        // 天资总值
        public uint PowerRating(){
            // A nonzero CachedPowerRating is returned as is; otherwise every stat is recomputed.
            if(CachedPowerRating > 0u)
                return CachedPowerRating;

            int point = 0;
            point += (int)MaxHp();
            point += (int)MaxMana();
            // Only the larger of Attack and Defense counts, doubled; Speed, Accuracy and Luck are
            // doubled, and CriticalChance is multiplied by 5.
            point += (int)(Mathf.Max(Attack(), Defense()) * 2);
            point += (int)SpecialAttack();
            point += (int)SpecialDefense();
            point += (int)Speed() * 2;
            point += (int)Accuracy() * 2;
            point += (int)CriticalChance() * 5;
            point += (int)Luck() * 2;
            // Example: HP 1000, mana 500, Attack 200 (larger than Defense 150) gives 400,
            // SpecialAttack 100, SpecialDefense 80, Speed 60 gives 120, Accuracy 40 gives 80,
            // CriticalChance 10 gives 50, and Luck 20 gives 40, for a total of 2370.
            return (uint)point;
        }
        #endregion
    }
}
