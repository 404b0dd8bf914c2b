/*
 * Keeps a client-side catalogue of series skills for each of seven vocations, built from the
 * SkillConfig table, and marks which entries the player has learned from server messages.
 * RefreshSkillLists has to fill the catalogue first, because both server handlers only replace
 * entries they find by id and never add new ones. From this catalogue the class answers UI queries
 * about unlocking, tooltips, next-stage requirements and learnable counts. After each server
 * update it rebuilds a cached list of learned passive skills, which SumPassiveStats totals, and
 * recounts learnable skills before notifying the UI. A skill counts as unlocked when a learned
 * entry of the same series has an equal or higher requiredLevel.
 */
using System.Collections.Generic;
using App.Codecs;
using App.Net;
using Game;
using StringResources;

namespace App.PetPlacement
{
    /// <summary>
    /// 技能系统
    /// </summary>
    public class PlayerSkills : Singleton<PlayerSkills>, IProtocolHandler
    {
        /// <summary>
        /// 各职业的技能列表
        /// </summary>
        private List<FightSkillEntry>[] m_listVocationSkills;

        /// <summary>
        /// 当前可学习的技能数量
        /// </summary>
        public int learnableSkillCount;

        /// <summary>
        /// 已装备的被动技能
        /// 技能信息需要加总数值
        /// </summary>
        private List<FightSkillEntry> m_listPassiveSkills = new List<FightSkillEntry>();

        /// <summary>
        /// 构造函数
        /// </summary>
        public PlayerSkills()
        {
            // Registers once, when the singleton is built, so onNetProtocol receives the full
            // skill list and single-skill refresh commands.
            MonoSingleton<NetMng>.Instance.regeditNetEvent(this);

            // All seven lists are created and never set to null, so any (byte)vocation index from
            // 0 to 6 is valid; a larger value throws IndexOutOfRangeException.
            int vocationCount = 7;
            m_listVocationSkills = new List<FightSkillEntry>[vocationCount];
            for (int i = 0; i < vocationCount; i++)
            {
                m_listVocationSkills[i] = new List<FightSkillEntry>();
            }
        }

        /// <summary>
        /// 清理
        /// </summary>
        public void ClearSkillFlags()
        {
            // Only the learned flags are reset; the catalogue entries stay in place so a following
            // full refresh can still match them by id.
            foreach (List<FightSkillEntry> listSkill in m_listVocationSkills)
            {
                foreach (FightSkillEntry skillInfo in listSkill)
                {
                    skillInfo.bLearned = false;
                }
            }

            // The passive cache and the learnable count are zeroed too, so SumPassiveStats yields
            // 0 and 0 until RebuildPassiveSkills runs again.
            m_listPassiveSkills.Clear();
            learnableSkillCount = 0;
        }

        /// <summary>
        /// 制作各职业的技能数据列表
        /// </summary>
        public void RefreshSkillLists()
        {
            // Every entry is replaced by a fresh FightSkillEntry, so learned state received
            // earlier no longer appears in the lists.
            foreach (List<FightSkillEntry> listSkill in m_listVocationSkills)
            {
                listSkill.Clear();
            }

            Dictionary<ushort, SkillConfig> mapConfig = Singleton<TableLoader>.Instance.GetTable<SkillConfig>();
            foreach (KeyValuePair<ushort, SkillConfig> pair in mapConfig)
            {
                SkillConfig skill = Singleton<TableLoader>.Instance.GetRow<SkillConfig>(pair.Key);
                // Skills with series 0 belong to no series and are left out of the catalogue;
                // IsSkillUnlocked treats them as always learned.
                if (skill.series == 0)
                {
                    continue;
                }

                FightSkillEntry skillInfo = new FightSkillEntry();
                skillInfo.id = pair.Key;

                m_listVocationSkills[(byte)skill.vocation].Add(skillInfo);
            }

            foreach (List<FightSkillEntry> listSkill in m_listVocationSkills)
            {
                // Sorting by series and then by stage, both ascending, puts all stages of a series
                // next to each other from lowest to highest. GetVocationSkills with Glow.STAGE
                // relies on this to collapse each series into one entry. Example: (series 2, stage
                // 1), (1, 3), (1, 1) becomes (1, 1), (1, 3), (2, 1).
                listSkill.Sort((x, y) =>
                {
                    SkillConfig skillX = Singleton<TableLoader>.Instance.GetRow<SkillConfig>(x.id);
                    SkillConfig skillY = Singleton<TableLoader>.Instance.GetRow<SkillConfig>(y.id);

                    if (skillX.series < skillY.series)
                    {
                        return -1;
                    }
                    if (skillX.series > skillY.series)
                    {
                        return 1;
                    }

                    if (skillX.stage < skillY.stage)
                    {
                        return -1;
                    }
                    if (skillX.stage > skillY.stage)
                    {
                        return 1;
                    }

                    // Ties return 0, and List.Sort is not stable, so entries sharing both series
                    // and stage may end up in any order.
                    return 0;
                });
            }
        }

        /// <summary>
        /// 技能的提示信息
        /// </summary>
        public string GetSkillTooltip(ushort id)
        {
            SkillConfig skill = Singleton<TableLoader>.Instance.GetRow<SkillConfig>(id);
            if (skill == null)
            {
                return string.Empty;
            }

            string nameInfo = skill.name;
            // The grade is formatted into a string-table template and appended after the name.
            nameInfo += string.Format(StringTable.GetString1197(), skill.grade);

            // A skill that is not unlocked shows only its name, grade and its own description. An
            // unlocked skill also gets the next stage's description, but only when nextSkillId is
            // nonzero.
            if (!IsSkillUnlocked(id))
            {
                nameInfo += StringTable.GetString1198() + skill.description;
                return nameInfo;
            }

            nameInfo += StringTable.GetString1198() + skill.description;

            if (skill.nextSkillId == 0)
            {
                return nameInfo;
            }

            SkillConfig nextSkill = Singleton<TableLoader>.Instance.GetRow<SkillConfig>(skill.nextSkillId);
            nameInfo += StringTable.GetString1199() + nextSkill.description;

            return nameInfo;
        }

        /// <summary>
        /// 推荐技能的文字提示
        /// </summary>
        public string GetSkillCostText(ushort id)
        {
            SkillConfig skill = Singleton<TableLoader>.Instance.GetRow<SkillConfig>(id);
            if (skill == null)
            {
                return string.Empty;
            }

            // An unlocked skill reports the requirements of its next stage. A locked one reports
            // its own.
            ushort targetId = id;
            if (IsSkillUnlocked(targetId))
            {
                targetId = skill.nextSkillId;
            }

            // Reached when the skill is unlocked and has no next stage, so the result is a fixed
            // string-table text.
            if (targetId == 0)
            {
                return StringTable.GetString1200();
            }

            SkillConfig targerSkill = Singleton<TableLoader>.Instance.GetRow<SkillConfig>(targetId);
            // The first placeholder receives one of two string-table texts, depending on whether
            // the local player's level reaches requiredLevel; the second receives that level.
            // Example: at player level 30 with requiredLevel 35, the GetString212 text is used
            // together with 35.
            string hintText = string.Format(StringTable.GetString1201(),
                MonoSingleton<SceneMng>.Instance.m_localPlayer.m_roleInfo.m_baseInfo.level >= targerSkill.requiredLevel ? StringTable.GetString494() : StringTable.GetString212(),
                targerSkill.requiredLevel);

            // A nonzero cost is shown as a duration. Only when cost is 0 does the requirement
            // field count, and only if its Group is nonzero. If both are empty, the level hint is
            // returned alone.
            if (targerSkill.cost != 0)
            {
                hintText += Singleton<LinkTextFormatter>.Instance.FormatDuration(targerSkill.cost, false, true);
            }
            else if (targerSkill.requirement.Group != 0)
            {
                hintText += Singleton<LinkTextFormatter>.Instance.FormatTimedValue(targerSkill.requirement, false);
            }

            return hintText;
        }

        /// <summary>
        /// 技能所属的职业
        /// </summary>
        public Flags GetSkillVocation(ushort id)
        {
            SkillConfig skill = Singleton<TableLoader>.Instance.GetRow<SkillConfig>(id);
            if (skill != null)
            {
                return skill.vocation;
            }

            // An unknown id falls back to Flags.COMMON.
            return Flags.COMMON;
        }

        /// <summary>
        /// 该技能是否已经学了
        /// </summary>
        public bool IsSkillUnlocked(ushort id)
        {
            // Id 0 and ids with no table row count as not learned.
            if (id != 0)
            {
                SkillConfig skill = Singleton<TableLoader>.Instance.GetRow<SkillConfig>(id);
                if (skill != null)
                {
                    if (skill.series == 0)
                    {
                        return true;
                    }

                    // The scan looks for any learned entry in the same series whose requiredLevel
                    // is at least this skill's. Example: stage A needs level 10 and stage B needs
                    // 20. With only B learned, A passes because 10 <= 20; with only A learned, B
                    // fails because 20 > 10.
                    List<FightSkillEntry> listSkill = m_listVocationSkills[(byte)skill.vocation];
                    for (int i = 0, count = listSkill.Count; i < count; i++)
                    {
                        FightSkillEntry skillInfo = listSkill[i];

                        SkillConfig tempSkill = Singleton<TableLoader>.Instance.GetRow<SkillConfig>(skillInfo.id);
                        if (tempSkill.series == skill.series && skillInfo.bLearned && skill.requiredLevel <= tempSkill.requiredLevel)
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// 找到已生效的技能
        /// </summary>
        public ushort GetBestSkillId(ushort id)
        {
            // Walks the skill's series and returns the highest-stage learned entry, or the
            // lowest-stage entry when none is learned. The starting id stays the answer when
            // nothing beats it, and an unknown id gives 0.
            SkillConfig skill = Singleton<TableLoader>.Instance.GetRow<SkillConfig>(id);
            if (skill == null)
            {
                return 0;
            }

            // The starting point counts as learned through the series-wide unlock test, not
            // through this entry's own flag.
            bool bLearned = IsSkillUnlocked(id);
            byte stage = skill.stage;

            List<FightSkillEntry> listSkill = m_listVocationSkills[(byte)skill.vocation];
            for (int i = 0, count = listSkill.Count; i < count; i++)
            {
                FightSkillEntry skillInfo = listSkill[i];

                SkillConfig tempSkill = Singleton<TableLoader>.Instance.GetRow<SkillConfig>(skillInfo.id);
                if (tempSkill.series != skill.series)
                {
                    continue;
                }

                if (skillInfo.bLearned)
                {
                    // Among learned entries, only a higher stage than the current best replaces
                    // it.
                    if (bLearned)
                    {
                        if (tempSkill.stage > stage)
                        {
                            bLearned = true;
                            stage = tempSkill.stage;
                            id = tempSkill.id;
                        }
                    }
                    else
                    {
                        // The first learned entry always replaces an unlearned candidate, whatever
                        // its stage.
                        bLearned = true;
                        stage = tempSkill.stage;
                        id = tempSkill.id;
                    }
                }
                else
                {
                    // Once a learned entry has been found, unlearned entries can no longer win.
                    if (bLearned)
                    {
                        continue;
                    }

                    // While nothing is learned, the lowest stage wins. Example: stages 1 to 3 with
                    // 1 and 2 learned give the stage-2 id when the starting stage's requiredLevel
                    // is above theirs. With none learned, starting at stage 3 gives the stage-1
                    // id.
                    if (tempSkill.stage < stage)
                    {
                        bLearned = false;
                        stage = tempSkill.stage;
                        id = tempSkill.id;
                    }
                }
            }

            return id;
        }

        /// <summary>
        /// 目前距离的最小level
        /// </summary>
        public byte GetRequiredLevel(ushort id)
        {
            // Resolves the stage that currently applies first, so any id in a series gives the
            // same answer.
            ushort activeId = GetBestSkillId(id);

            SkillConfig skill = Singleton<TableLoader>.Instance.GetRow<SkillConfig>(activeId);
            if (skill != null)
            {
                // An unlearned best stage reports its own requiredLevel. A learned one reports its
                // next stage's level, and 0 means there is no further stage or no row.
                if (!IsSkillUnlocked(activeId))
                {
                    return skill.requiredLevel;
                }

                if (skill.nextSkillId == 0)
                {
                    return 0;
                }

                SkillConfig nextSkill = Singleton<TableLoader>.Instance.GetRow<SkillConfig>(skill.nextSkillId);
                if (nextSkill != null)
                {
                    return nextSkill.requiredLevel;
                }
            }

            return 0;
        }

        /// <summary>
        /// 该技能的学习需求是否具备
        /// </summary>
        public bool CanLearnSkill(ushort id)
        {
            SkillConfig skill = Singleton<TableLoader>.Instance.GetRow<SkillConfig>(id);
            if (skill == null)
            {
                return false;
            }

            RoleData roleInfo = MonoSingleton<SceneMng>.Instance.m_localPlayer.m_roleInfo;

            // Without the skill, the check is the player's level against its own requirement. With
            // it, the check moves to the next stage, and a learned skill with no next stage can
            // never be learned.
            if (!IsSkillUnlocked(id))
            {
                return roleInfo.m_baseInfo.level >= skill.requiredLevel;
            }

            if (skill.nextSkillId != 0)
            {
                SkillConfig nextSkill = Singleton<TableLoader>.Instance.GetRow<SkillConfig>(skill.nextSkillId);
                return roleInfo.m_baseInfo.level >= nextSkill.requiredLevel;
            }

            return false;
        }

        /// <summary>
        /// 技能名
        /// </summary>
        public string GetSkillName(ushort id)
        {
            if (id != 0)
            {
                SkillConfig skill = Singleton<TableLoader>.Instance.GetRow<SkillConfig>(id);
                if (skill != null)
                {
                    return skill.name;
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// 技能系阶级
        /// </summary>
        public byte GetSkillLevel(ushort id)
        {
            if (id != 0)
            {
                SkillConfig skill = Singleton<TableLoader>.Instance.GetRow<SkillConfig>(id);
                if (skill != null)
                {
                    return skill.stage;
                }
            }

            return 0;
        }

        /// <summary>
        /// 技能显示的文字
        /// </summary>
        public string GetSkillTextOrDefault(ushort id, string strDefault = "", bool bTestLearned = true)
        {
            if (id != 0)
            {
                SkillConfig skill = Singleton<TableLoader>.Instance.GetRow<SkillConfig>(id);
                if (skill != null)
                {
                    // Passing bTestLearned as false skips the lock check and always gives
                    // displayName. Id 0 or an unknown id returns strDefault.
                    if (bTestLearned && !IsSkillUnlocked(id))
                    {
                        return skill.lockedName;
                    }

                    return skill.displayName;
                }
            }

            return strDefault;
        }

        /// <summary>
        /// 找到职业的技能列表
        /// </summary>
        public List<FightSkillEntry> GetVocationSkills(Flags en, Glow type)
        {
            // The result is a new list, but its entries are the same objects as in the catalogue,
            // so changing one changes the catalogue too.
            List<FightSkillEntry> listSkillInfo = new List<FightSkillEntry>();

            List<FightSkillEntry> listSkill = m_listVocationSkills[(byte)en];
            for (int i = 0, count = listSkill.Count; i < count; i++)
            {
                FightSkillEntry skillInfo = listSkill[i];

                // Each flag test needs all bits of that flag. Combining LEARNED and UNLEARNED
                // therefore returns an empty list, and so does combining PASSIVE and ACTIVE.
                if ((type & Glow.LEARNED) == Glow.LEARNED)
                {
                    if (!skillInfo.bLearned)
                    {
                        continue;
                    }
                }

                if ((type & Glow.UNLEARNED) == Glow.UNLEARNED)
                {
                    if (skillInfo.bLearned)
                    {
                        continue;
                    }
                }

                SkillConfig skill = Singleton<TableLoader>.Instance.GetRow<SkillConfig>(skillInfo.id);

                // Passive means activeType 0. Any other value counts as active.
                if ((type & Glow.PASSIVE) == Glow.PASSIVE)
                {
                    if (skill.activeType != 0)
                    {
                        continue;
                    }
                }

                if ((type & Glow.ACTIVE) == Glow.ACTIVE)
                {
                    if (skill.activeType == 0)
                    {
                        continue;
                    }
                }

                // The entry is compared only with the last one kept. This collapses a series to
                // one entry only because the sorted lists keep each series contiguous.
                if ((type & Glow.STAGE) == Glow.STAGE)
                {
                    int last = listSkillInfo.Count;
                    if (listSkillInfo.Count > 0)
                    {
                        FightSkillEntry lastSkillInfo = listSkillInfo[last - 1];
                        SkillConfig lastSkill = Singleton<TableLoader>.Instance.GetRow<SkillConfig>(lastSkillInfo.id);
                        if (skill.series == lastSkill.series)
                        {
                            // A later learned stage overwrites the kept entry, and an unlearned
                            // one is dropped. Example: stages 1 and 2 learned and stage 3 not
                            // learned leave the stage-2 entry.
                            if (skillInfo.bLearned)
                            {
                                listSkillInfo[last - 1] = skillInfo;
                            }

                            continue;
                        }
                    }
                }

                listSkillInfo.Add(skillInfo);
            }

            return listSkillInfo;
        }

        /// <summary>
        /// 得到独立的某个技能
        /// </summary>
        public FightSkillEntry GetVocationSkillAt(Flags en, int index)
        {
            Glow listType = Glow.STAGE;
            // The collapsed list is rebuilt on every call, so index counts series rather than raw
            // entries. An index at or past the end gives null.
            List<FightSkillEntry> listSkillInfo = GetVocationSkills(en, listType);

            if (index < listSkillInfo.Count)
            {
                return listSkillInfo[index];
            }

            return null;
        }

        /// <summary>
        /// 得到主动技能
        /// </summary>
        public FightSkillEntry GetCurrentSkill()
        {
            Player player = MonoSingleton<SceneMng>.Instance.m_localPlayer;
            if (player != null)
            {
                // A new entry is built from the player's active skill id and marked learned; it is
                // not the catalogue's object. Without a local player, or with id 0, the result is
                // null.
                ushort activeSkillId = player.m_roleInfo.m_baseInfo.getActiveId();
                if (activeSkillId != 0)
                {
                    FightSkillEntry skillInfo = new FightSkillEntry();
                    skillInfo.id = activeSkillId;
                    skillInfo.bLearned = true;
                    return skillInfo;
                }
            }

            return null;
        }

        /// <summary>
        /// 得到基础技能
        /// </summary>
        public FightSkillEntry CreateBasicSkill()
        {
            FightSkillEntry skillInfo = new FightSkillEntry();
            // Each call returns a new entry with fixed id 1, marked learned.
            skillInfo.id = 1;
            skillInfo.bLearned = true;
            return skillInfo;
        }

        /// <summary>
        /// 得到备用技能
        /// </summary>
        public FightSkillEntry CreateAlternateSkill()
        {
            FightSkillEntry skillInfo = new FightSkillEntry();
            // Each call returns a new entry with fixed id 3, marked learned.
            skillInfo.id = 3;
            skillInfo.bLearned = true;
            return skillInfo;
        }

        /// <summary>
        /// 缓存已经生效的被动技能
        /// </summary>
        public void RebuildPassiveSkills()
        {
            // The cache holds one entry per passive series: the highest learned stage. It comes
            // from the player's own vocation, followed by the COMMON list.
            Glow listType = Glow.PASSIVE | Glow.LEARNED | Glow.STAGE;

            // The field is replaced with a new list, not filled in place, so a list obtained from
            // it earlier is not changed.
            m_listPassiveSkills = GetVocationSkills(MonoSingleton<SceneMng>.Instance.m_localPlayer.m_roleInfo.m_baseInfo.vocation, listType);
            m_listPassiveSkills.AddRange(GetVocationSkills(Flags.COMMON, listType));
        }

        /// <summary>
        /// 计算当前可学习的技能数量
        /// </summary>
        public void RecountLearnableSkills()
        {
            learnableSkillCount = 0;

            // UNLEARNED with STAGE keeps the lowest unlearned stage of each series. Series that
            // are fully learned add nothing.
            Glow listType = Glow.UNLEARNED | Glow.STAGE;

            List<FightSkillEntry> skillList = GetVocationSkills(MonoSingleton<SceneMng>.Instance.m_localPlayer.m_roleInfo.m_baseInfo.vocation, listType);
            skillList.AddRange(GetVocationSkills(Flags.COMMON, listType));

            foreach (FightSkillEntry skillInfo in skillList)
            {
                // Each series is mapped to the stage that applies, so CanLearnSkill tests either
                // that stage or its next one. Example: stage 1 learned and stage 2 needing level
                // 20, with the player at level 22, adds one to the count.
                ushort targetId = GetBestSkillId(skillInfo.id);

                if (!CanLearnSkill(targetId))
                {
                    continue;
                }

                learnableSkillCount++;
            }
        }

        /// <summary>
        /// 计算已经生效的被动技能数值
        /// </summary>
        public void SumPassiveStats(Frame wpc, out int result1, out int result2)
        {
            // Both totals start at 0 and stay 0 when the passive cache is empty.
            result1 = 0;
            result2 = 0;

            foreach (FightSkillEntry skillInfo in m_listPassiveSkills)
            {
                SkillConfig skill = Singleton<TableLoader>.Instance.GetRow<SkillConfig>(skillInfo.id);

                int temp1;
                int temp2;
                // wpc is passed unchanged to every skill's own calculation, and the two outputs
                // are summed separately.
                skill.GetPassiveStats(wpc, out temp1, out temp2);

                result1 += temp1;
                result2 += temp2;
            }
        }

        /// <summary>
        /// 批量的协议接收
        /// </summary>
        public void onNetProtocol(int flag, CommandCode type, object[] values)
        {
            // Every message is ignored while there is no local player, because both handlers write
            // to its role data.
            if (MonoSingleton<SceneMng>.Instance.m_localPlayer == null)
            {
                return;
            }

            switch (type)
            {
                case CommandCode.GET_SKILL_LIST:
                    recvRefreshAllSkill(values);
                    break;
                case CommandCode.REFRESH_SKILL:
                    recvRefreshSingleSkill(values);
                    break;
            }
        }

        /// <summary>
        /// 本地监听器
        /// </summary>
        public void onLocalProtocol(ResultCode type, object[] values)
        {
        }

        /// <summary>
        /// 全部技能刷新
        /// </summary>
        void recvRefreshAllSkill(object[] recvData)
        {
            ClearSkillFlags();

            // The whole values array is cast to the entry array, so each element is one received
            // skill.
            FightSkillEntry[] skillInfoArr = (FightSkillEntry[])recvData;
            foreach (FightSkillEntry skillInfo in skillInfoArr)
            {
                // Received ids with no row, or missing from the catalogue (for example series 0),
                // are dropped.
                SkillConfig skill = Singleton<TableLoader>.Instance.GetRow<SkillConfig>(skillInfo.id);
                if (skill != null)
                {
                    List<FightSkillEntry> listSkill = m_listVocationSkills[(byte)skill.vocation];
                    for (int i = 0, count = listSkill.Count; i < count; i++)
                    {
                        if (skillInfo.id == listSkill[i].id)
                        {
                            // The received object replaces the catalogue entry outright. Skills
                            // absent from the message stay unlearned after ClearSkillFlags.
                            listSkill[i] = skillInfo;
                            break;
                        }
                    }
                }
            }

            // Derived state is rebuilt before the property refresh and the UI message, so
            // listeners see the updated lists.
            RebuildPassiveSkills();
            RecountLearnableSkills();

            MonoSingleton<SceneMng>.Instance.m_localPlayer.m_roleInfo.m_baseInfo.refreshPropertyUp();

            MonoSingleton<UIManager>.Instance.sendLocalMsg(ResultCode.REFRESH_SKILL_ALL);
        }

        /// <summary>
        /// 单个技能刷新
        /// </summary>
        void recvRefreshSingleSkill(object[] recvData)
        {
            // values[0] holds the changed skill entry and values[1] the player skill id as a
            // ushort.
            FightSkillEntry skillInfo = (FightSkillEntry)recvData[0];
            ushort playerSkillId = (ushort)recvData[1];

            SkillConfig skill = Singleton<TableLoader>.Instance.GetRow<SkillConfig>(skillInfo.id);
            if (skill != null)
            {
                List<FightSkillEntry> listSkill = m_listVocationSkills[(byte)skill.vocation];
                for (int i = 0, count = listSkill.Count; i < count; i++)
                {
                    if (skillInfo.id == listSkill[i].id)
                    {
                        listSkill[i] = skillInfo;
                        break;
                    }
                }

                // A tip with the new stage and the name is shown; its text comes from a
                // string-table template.
                MonoSingleton<Text2DMng>.Instance.addText2DTip(string.Format(StringTable.GetString1202(), skill.stage, skill.name), 28f);

                // Learning a skill with a nonzero activeType switches auto fight off.
                if (skill.activeType != 0)
                {
                    MonoSingleton<FightMng>.Instance.m_autoFight = false;
                }
            }

            // The player skill id is stored even when the skill has no table row. Unlike the full
            // refresh, other learned flags are left as they are.
            MonoSingleton<SceneMng>.Instance.m_localPlayer.m_roleInfo.m_baseInfo.playerSkillId = playerSkillId;

            RebuildPassiveSkills();
            RecountLearnableSkills();

            MonoSingleton<SceneMng>.Instance.m_localPlayer.m_roleInfo.m_baseInfo.refreshPropertyUp();

            MonoSingleton<UIManager>.Instance.sendLocalMsg(ResultCode.REFRESH_SKILL);
        }
    }
}
