/*
 * Decides whether an item and its template pass a set of criteria, and fans item events out to one
 * GameObject. An ItemFilter holds optional criteria, each switched off by its default value.
 * Matches requires every active criterion to pass. A FilterGroup joins several filters with OR and
 * treats an empty list as accept-all. Broadcast and Refresh forward to the owner object through
 * Unity's SendMessage. MatchesWithCheck is a ready-made ExtraCheck callback that takes a boxed
 * byte level.
 */
using System.Collections.Generic;
using UnityEngine;
using App.Codecs;
using App.Net;
using App.PetPlacement;
using Game;
using StringResources;

namespace App.Display
{
    /// <summary>
    /// A criterion left at its default (None, Any, or a full range) is skipped. The rest are ANDed,
    /// so the first failing check rejects the item.
    /// </summary>
    public class ItemFilter
    {
        public Stage CategoryFilter = Stage.None;
        public Width MinRank;
        public Width MaxRank = Width.Max;
        public ushort MinLevel;
        /// <summary>
        /// Level, stars and the other ranges are inclusive at both ends. With MinLevel 10 and
        /// MaxLevel 20, level 20 passes and level 21 fails.
        /// </summary>
        public ushort MaxLevel = 100;
        public ushort MinStars;
        public ushort MaxStars = 100;
        public Weight MinGrade;
        public Weight MaxGrade = Weight.Max;
        public byte MinTier;
        /// <summary>
        /// 0..255 spans every byte value, so the default tier range never rejects an item.
        /// </summary>
        public byte MaxTier = 255;
        public Flags SlotFilter;
        public Pad SubTypeFilter = Pad.Any;
        public Layer ValueFilter = Layer.None;
        public bool RequirePrefix;
        public Frame StateFilter = Frame.None;
        public Group TemplateFilter = Group.None;
        /// <summary>
        /// Called with ExtraCheckArg as its third argument. It runs after the built-in include
        /// checks and before the two exclude checks.
        /// </summary>
        public MatchCallback ExtraCheck;
        public object ExtraCheckArg;
        /// <summary>
        /// The exclude fields turn a match into a rejection, unlike the include fields above that
        /// require a match.
        /// </summary>
        public Stage ExcludeCategory = Stage.None;
        public Layer ExcludeValue = Layer.None;

        /// <summary>
        /// Walks template.effects in order and returns true at the first effect whose GetState
        /// equals stateID. An empty effect list gives false.
        /// </summary>
        private bool hasStateID(Frame stateID, ItemInstance item, ItemTemplate template)
        {
            for (int iIndex = 0, count = template.effects.Count; iIndex < count; ++iIndex)
            {
                if (template.effects[iIndex].GetState() == stateID)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Checks run in a fixed order and return false at the first failure. Cheap field
        /// comparisons come first; the BagManager lookup, the effect scan and the callback come
        /// later.
        /// </summary>
        public bool Matches(ItemInstance item, ItemTemplate template)
        {
            if (CategoryFilter != Stage.None && template.type != CategoryFilter)
            {
                return false;	//道具类型不匹配
            }
            if (MinRank > template.rank || template.rank > MaxRank)
            {
                return false;
            }
            if (MinLevel > template.level || template.level > MaxLevel)
            {
                return false;
            }
            if (MinStars > template.stars || template.stars > MaxStars)
            {
                return false;
            }
            if (MinGrade > template.grade || template.grade > MaxGrade)
            {
                return false;
            }
            if (MinTier > item.tier || item.tier > MaxTier)
            {
                return false;
            }
            if (SlotFilter != Flags.None && template.slot != SlotFilter)
            {
                return false;
            }
            if (SubTypeFilter != Pad.Any && template.subType != SubTypeFilter)
            {
                return false;
            }
            // GetUseState is queried here and may be queried again for ExcludeValue below.
            if (ValueFilter != Layer.None && Singleton<BagManager>.Instance.GetUseState(item, template) != ValueFilter)
            {
                return false;
            }
            // Only tests prefixes for null, so a non-null but empty prefixes value still passes.
            if (RequirePrefix && item.prefixes == null)
            {
                return false;
            }
            if (StateFilter != Frame.None && !hasStateID(StateFilter, item, template))
            {
                return false;
            }
            if (TemplateFilter != Group.None && template.itemSetId != TemplateFilter)
            {
                return false;
            }
            if (ExtraCheck != null && !ExtraCheck(item, template, ExtraCheckArg))
            {
                return false;
            }
            if (ExcludeCategory != Stage.None && template.type == ExcludeCategory)
            {
                return false;
            }
            if (ExcludeValue != Layer.None && Singleton<BagManager>.Instance.GetUseState(item, template) == ExcludeValue)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// param is unboxed straight to byte, so a boxed int or any other type throws
        /// InvalidCastException. Level 0 rejects every item. Only the first template effect is
        /// read; it must have the Gem state, and its value cast to ushort is the GemData row id.
        /// The item matches only when that row's level equals the requested level.
        /// </summary>
        public static bool MatchesWithCheck(ItemInstance item, ItemTemplate template, object param)
        {
            byte level = (byte)param;
            if (level == 0)
            {
                return false;
            }
            if (template.effects.Count == 0)
            {
                return false;
            }
            ItemEffectEntry effect = template.effects[0];
            if (effect.GetState() != Frame.Gem)
            {
                return false;
            }
            ushort gemId = (ushort)effect.value;
            GemData gem = Singleton<TableLoader>.Instance.GetRow<GemData>(gemId);
            if (level != gem.level)
            {
                return false;
            }
            return true;
        }

        public delegate bool MatchCallback(ItemInstance item, ItemTemplate template, object param);
    }

    /// <summary>
    /// Holds a list of filters and the GameObject that receives this group's messages.
    /// </summary>
    public class FilterGroup
    {
        public GameObject OwnerObject;
        public List<ItemFilter> Filters = new List<ItemFilter>();

        public void Clear()
        {
            Filters.Clear();
        }

        /// <summary>
        /// ORs the filters. With filters for two different categories, an item of the second
        /// category fails the first filter and is accepted by the second. An empty list accepts
        /// every item.
        /// </summary>
        public bool Accepts(ItemInstance item, ItemTemplate template)
        {
            int countData = Filters.Count;
            if (countData > 0)
            {
                for (int iIndex = 0; iIndex < countData; ++iIndex)
                {
                    if (Filters[iIndex].Matches(item, template))
                    {
                        return true;
                    }
                }
                return false;
            }
            return true;
        }

        /// <summary>
        /// Sends the item as the message argument. DontRequireReceiver keeps SendMessage from
        /// logging an error when no component handles the method.
        /// </summary>
        public void Broadcast(ItemInstance item)
        {
            OwnerObject.SendMessage(StringTable.GetString205(), item, SendMessageOptions.DontRequireReceiver);
        }

        /// <summary>
        /// Same message path as Broadcast, but with a different method name and no argument.
        /// </summary>
        public void Refresh()
        {
            OwnerObject.SendMessage(StringTable.GetString206(), SendMessageOptions.DontRequireReceiver);
        }
    }
}
