/*
 * Keeps the client-side copy of the player's inventory: a flat 160-entry slot array split into a
 * bag range starting at 0 and an equipment range starting at 80, three currency totals, and
 * per-template owned counts stored on the shared ItemTemplate rows. The constructor registers the
 * instance for network events, and onNetProtocol routes them to handlers. Those handlers replace
 * the whole bag, single slots, worn equipment or currency. They keep ItemTemplate.Count equal to
 * the summed stack sizes in the slots, then post a local UI refresh message. Index helpers convert
 * between flat slot indices and (page position, route, scope) triples. Query methods check
 * usability, free capacity and stat totals, and BuildDescription assembles tooltip text from an
 * item, its template and the local role.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using App.PetPlacement;
using App.Net;
using App.Codecs;
using App.Display;
using StringResources;

namespace Game
{
	/// <summary>
	/// Singleton that also implements IProtocolHandler, so the same instance both answers UI
	/// queries and receives server updates for the inventory it holds.
	/// </summary>
	public class BagManager : Singleton< BagManager >, IProtocolHandler
	{
		#region const

		/// <summary>
		/// Equipment slots begin at flat index 80, so bag items use 0..79 and equipment uses
		/// 80..159; TotalSlotCount is the sum of both ranges.
		/// </summary>
		public const int EquipStartIndex = 80;
		public const int FirstSlotIndex = 0;
		public const int EquipCapacity = 80;
		public const int TotalSlotCount = 160;
		/// <summary>
		/// One scope value selects one page of 20 slots, so scope 2 with in-page index 5 maps to
		/// offset 45 inside a route.
		/// </summary>
		public const int SlotsPerPage = 20;
		/// <summary>
		/// Minimum number of seconds, measured with GameTime.Now, between two near-full warnings
		/// raised in recvRefreshBagSlot.
		/// </summary>
		public const float NotifyCooldown = 30f;

		#endregion

		#region var
		/// <summary>
		/// These two values feed ElapsedTime only: current time minus PauseStartTime, plus whatever
		/// was already accumulated in PausedDuration.
		/// </summary>
		public float PausedDuration;
		public float PauseStartTime;

		public uint Gold;
		public uint Gem;
		public uint Silver;

		public bool HasNewEquipment;
		public bool AutoUseEnabled;
		/// <summary>
		/// Bit flags tested by AutoUseItems; a material, potion or artifact whose matching flag is
		/// clear is skipped.
		/// </summary>
		public Scale2 AutoUseFilter;

		/// <summary>
		/// Indexed by (byte)Grade in BuildItemName and BuildDescription and by the fixed indices 1,
		/// 2 and 4 elsewhere; with six entries, any grade byte of 6 or more would index past the
		/// end.
		/// </summary>
		public readonly string[] RoleLabels = { StringTable.GetString587(), StringTable.GetString848(), StringTable.GetString849(), StringTable.GetString850(), StringTable.GetString213(), StringTable.GetString851() };
		public readonly string[] RoleShortLabels = { StringTable.GetString852(), StringTable.GetString853(), StringTable.GetString854(), StringTable.GetString855(), StringTable.GetString856(), StringTable.GetString857() };
		/// <summary>
		/// Indexed by (byte)data.Category in BuildDescription; entry 0 is empty, so category 0
		/// contributes no text.
		/// </summary>
		public readonly string[] CategoryLabels = { "", StringTable.GetString858(), StringTable.GetString859(), StringTable.GetString860(), StringTable.GetString861(), StringTable.GetString862(), StringTable.GetString863(), StringTable.GetString859(), StringTable.GetString864(), StringTable.GetString865(), StringTable.GetString866() };
		public readonly string[] QualityLabels = { StringTable.GetString867(), StringTable.GetString868(), StringTable.GetString869(), StringTable.GetString870(), StringTable.GetString871(), StringTable.GetString872() };
		public readonly string[] SlotKindLabels = { StringTable.GetString210(), StringTable.GetString873(), StringTable.GetString874(), StringTable.GetString875(), StringTable.GetString876(), StringTable.GetString877(), StringTable.GetString878() };
		public readonly string[] PageLabels = { StringTable.GetString879(), StringTable.GetString880(), StringTable.GetString881(), StringTable.GetString882(), StringTable.GetString883(), StringTable.GetString884(), StringTable.GetString885() };
		public readonly string[] StatLabels =
		{
			StringTable.GetString886(), StringTable.GetString887(), StringTable.GetString888(), StringTable.GetString889(), StringTable.GetString890(), StringTable.GetString891(), StringTable.GetString892(), StringTable.GetString893()
		};

		/// <summary>
		/// Number of unlocked bag slots; ResetBag sets it back to 20, recvRefreshBag replaces it
		/// with the server value, and the bag capacity and bag page count are derived from it.
		/// </summary>
		public int CapacityLimit = 20;
		/// <summary>
		/// A null entry is an empty slot; handlers store each item at the position given by its own
		/// Index field.
		/// </summary>
		public ItemInstance[] Slots = new ItemInstance[TotalSlotCount];

		/// <summary>
		/// Starts at -1, which lies outside the valid 0..159 slot range.
		/// </summary>
		public int SelectedIndex = -1;

		/// <summary>
		/// 60 * 60 gives 3600 seconds.
		/// </summary>
		public float ExpireSeconds = 60 * 60;

		/// <summary>
		/// Filled by recvItemHandleNotify for successful item results; ImprovedItems takes the
		/// artifacts whose fight force beats the one currently worn, and ResetBag clears both
		/// lists.
		/// </summary>
		public List<ItemNotice> NewItems = new List<ItemNotice>();

		public List<ItemNotice> ImprovedItems = new List<ItemNotice>();

		/// <summary>
		/// Starts far in the past so that the first near-full check already satisfies the 30-second
		/// cooldown.
		/// </summary>
		public float LastTipTime = -999;
		#endregion

		#region Unity method

		/// <summary>
		/// Registering here means that every instance created through the singleton gets
		/// onNetProtocol callbacks from NetMng from construction on.
		/// </summary>
		public BagManager()
		{
			MonoSingleton<NetMng>.Instance.regeditNetEvent(this);
		}

		#endregion

		#region func

		/// <summary>
		/// Template counts are totals accumulated from slot contents, so they are zeroed here along
		/// with the slots; without that, the next full refresh would add each stack on top of the
		/// old totals.
		/// </summary>
		public void ResetBag()
		{
			for (int i = 0; i < TotalSlotCount; ++i)
			{
				Slots[i] = null;
			}

			Dictionary<ushort, ItemTemplate> itemDics = Singleton<TableLoader>.Instance.GetTable<ItemTemplate>();
			foreach ( KeyValuePair< ushort, ItemTemplate> data in itemDics )
			{
				data.Value.Count = 0;
			}

			CapacityLimit = 20;

			NewItems.Clear();
			ImprovedItems.Clear();

			HasNewEquipment = false;
		}

		/// <summary>
		/// Example: Now 100, PauseStartTime 90 and PausedDuration 5 give 15.
		/// </summary>
		public float ElapsedTime()
		{
			return GameTime.Now - PauseStartTime + PausedDuration;
		}

		/// <summary>
		/// Routes other than Bag and Equip fall back to 0, the same start as the bag.
		/// </summary>
		public int GetKindStartIndex( Route kind )
		{
			if ( kind == Route.Bag )
			{
				return FirstSlotIndex;
			}
			else if ( kind == Route.Equip )
			{
				return EquipStartIndex;
			}
			return 0;
		}

		/// <summary>
		/// Equipment has a fixed capacity of 80; every other route uses the current CapacityLimit.
		/// </summary>
		public int GetKindCapacity( Route kind )
		{
			if (kind == Route.Equip)
			{
				return EquipCapacity;
			}
			return CapacityLimit;
		}

		/// <summary>
		/// Equipment always has 4 pages (4 × 20 = 80); the bag uses integer division, so a
		/// CapacityLimit of 50 gives 2 pages and the last 10 slots fall on no full page.
		/// </summary>
		public int GetKindPageCount(Route kind)
		{
			if (kind == Route.Equip)
			{
				return 4;
			}
			return CapacityLimit / SlotsPerPage;
		}

		/// <summary>
		/// Only the unlocked part of a route is scanned; a non-null item whose count is 0 still
		/// counts as empty here.
		/// </summary>
		public int CountFilledSlots(Route kind)
		{
			int startIdx = this.GetKindStartIndex(kind);
			int lastIdx = startIdx + this.GetKindCapacity(kind);
			int usedCount = 0;
			for (int i = startIdx; i < lastIdx; ++i)
			{
				ItemInstance item = this.Slots[i];
				if (item != null && item.GetCount() > 0)
				{
					++usedCount;
				}
			}
			return usedCount;
		}

		/// <summary>
		/// Example: bag capacity 40 with 35 filled slots leaves 5.
		/// </summary>
		public int CountEmptySlots(Route kind)
		{
			return this.GetKindCapacity(kind) - this.CountFilledSlots(kind);
		}

		/// <summary>
		/// The in-page index must be 0..19, and the scope byte picks the page. Example: index 5,
		/// scope 2 on Equip gives offset 45, which is below 80, so the result is 125. With a bag
		/// capacity of 40 the same input gives offset 45 ≥ 40, so the result is -1.
		/// </summary>
		public int ToSlotIndex(int index, Route kind, Scope scope)
		{
			if (index >= 0 && index < SlotsPerPage)
			{
				index += ( byte )scope * SlotsPerPage;
				if (index < GetKindCapacity(kind))
				{
					return index + GetKindStartIndex(kind);
				}
			}
			return -1;
		}

		/// <summary>
		/// This is the inverse of ToSlotIndex but ignores capacity: 125 gives temp 45, page index
		/// 5, scope 2, route Equip. Indices outside 0..159 return false with page index -1, Bag and
		/// Scope.Role.
		/// </summary>
		public bool TryResolveIndex( int index, out int pageIndex, out Route kind, out Scope scope )
		{
			if (index >= 0 && index < EquipStartIndex)
			{
				int temp = index;
				pageIndex = temp % SlotsPerPage;
				kind = Route.Bag;
				scope = ( Scope )( byte )( temp / SlotsPerPage );
				return true;
			}
			else if (index >= EquipStartIndex && index < TotalSlotCount)
			{
				int temp = index - EquipStartIndex;
				pageIndex = temp % SlotsPerPage;
				kind = Route.Equip;
				scope = ( Scope )( byte )( temp / SlotsPerPage );
				return true;
			}
			else
			{
				pageIndex = -1;
				kind = Route.Bag;
				scope = Scope.Role;
				return false;
			}
		}

		/// <summary>
		/// Bounds-checked access; the -1 from ToSlotIndex and the 255 not-found value both yield
		/// null.
		/// </summary>
		public ItemInstance GetSlot( int index )
		{
			if (index >= 0 && index < TotalSlotCount)
			{
				return this.Slots[index];
			}
			return null;
		}

		/// <summary>
		/// A page position outside the unlocked capacity becomes -1 and therefore null.
		/// </summary>
		public ItemInstance GetSlotAt( int index, Route kind, Scope scope )
		{
			int relIdx = ToSlotIndex( index, kind, scope );
			return GetSlot( relIdx );
		}

		/// <summary>
		/// Adds the capacity test that TryResolveIndex skips. With a bag capacity of 40, index 39
		/// is unlocked and index 40 is not. Equipment indices are always unlocked because its
		/// capacity covers the whole range.
		/// </summary>
		public bool IsSlotUnlocked(int index)
		{
			int nPageIdx;
			Route kind;
			Scope scope;
			if (this.TryResolveIndex(index, out nPageIdx, out kind, out scope))
			{
				return index < this.GetKindStartIndex(kind) + this.GetKindCapacity(kind);
			}
			return false;
		}

		/// <summary>
		/// An invalid page position converts to -1, which TryResolveIndex rejects, so the result is
		/// false.
		/// </summary>
		public bool IsSlotUnlockedAt(int index, Route kind, Scope scope)
		{
			return IsSlotUnlocked( ToSlotIndex( index, kind, scope ) );
		}

		/// <summary>
		/// Reads the running total that the refresh handlers keep on the template row; an unknown
		/// id gives 0.
		/// </summary>
		public int GetItemCount( ushort itemID)
		{
			ItemTemplate data = Singleton<TableLoader>.Instance.GetRow<ItemTemplate>(itemID);
			if (data != null) return data.Count;
			return 0;
		}

		/// <summary>
		/// Adds the owned counts of the recipe's material templates, counting each distinct
		/// template once. Example: materials A, B, A with owned counts 3 and 2 give 5, not 8.
		/// </summary>
		public int GetComposedCount( ushort itemID)
		{
			ItemComposition data = Singleton<TableLoader>.Instance.GetRow<ItemComposition>(itemID);
			if (data != null)
			{
				int total = 0;
				List<ushort> registIDs = new List<ushort>();
				for (int i = 0, Count = data.Materials.Count; i < Count; ++i)
				{
					ItemTemplate temp = Singleton<TableLoader>.Instance.GetRow<ItemTemplate>(data.Materials[i].itemID);
					if (temp != null && !registIDs.Contains(temp.Id))
					{
						total += temp.Count;
						registIDs.Add(temp.Id);
					}
				}

				return total;
			}
			return 0;
		}

		/// <summary>
		/// Sums stack counts, not slots, over both ranges for items whose template exists and
		/// matches the filter.
		/// </summary>
		public int CountMatching( ItemFilter condition )
		{
			int num = 0;
			for (int i = 0; i < TotalSlotCount; ++i)
			{
				ItemInstance item = Slots[i];
				if (item != null)
				{
					ItemTemplate data = Singleton<TableLoader>.Instance.GetRow<ItemTemplate>( item.ItemId );
					if (data != null && condition.Matches( item, data ) )
					{
						num += item.Count;
					} 
				}
			}

			return num;
		}

		/// <summary>
		/// Each item is refreshed with its own stack count.
		/// </summary>
		public void RefreshDurability()
		{
			for (int i = 0; i < TotalSlotCount; ++i)
			{
				ItemInstance item = Slots[i];
				if (item != null)
				{
					item.RefreshDurability((int)item.Count);
				}
			}
		}

		/// <summary>
		/// Returns 255 when the item is absent. That value lies outside 0..159, so GetSlot returns
		/// null for it and TryResolveIndex returns false.
		/// </summary>
		public byte FindFirstSlot( ushort itemID )
		{
			byte slotIndex;
			ushort count;
			this.TryFindNthSlot(itemID, 0, out slotIndex, out count);
			return slotIndex;
		}

		public bool TryFindSlot( ushort itemID, out int pageIndex, out Route kind, out Scope scope )
		{
			byte slotIndex = this.FindFirstSlot(itemID);
			if (this.TryResolveIndex((int)slotIndex, out pageIndex, out kind, out scope))
			{
				return true;
			}
			return false;
		}

		public ItemInstance FindSlot( ushort itemID )
		{
			byte slotIndex = this.FindFirstSlot(itemID);
			return this.GetSlot((int)slotIndex);
		}

		/// <summary>
		/// skip is the number of matching slots to pass over first. Example: the item sits in slots
		/// 3, 10 and 90; skip 1 returns slot 10 with that slot's count. The byte cast holds because
		/// indices stay below 160.
		/// </summary>
		public bool TryFindNthSlot( ushort itemID, int skip, out byte slotIndex, out ushort count )
		{
			slotIndex = 255;
			count = 0;
			for (int i = 0; i < TotalSlotCount; ++i)
			{
				ItemInstance item = Slots[i];
				if (item != null && item.ItemId == itemID)
				{
					if (skip > 0)
					{
						--skip;
					}
					else
					{
						slotIndex = (byte)i;
						count = item.Count;
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Reads the local player's role data directly; slots whose byte value is past the array
		/// length give null.
		/// </summary>
		public ItemInstance GetPartnerEquip( Group slot )
		{
			RoleData role = MonoSingleton<SceneMng>.Instance.m_localPlayer.m_roleInfo;
			if ((byte)slot < role.PartnerEquips.Length)
			{
				return role.PartnerEquips[(byte)slot];
			}
			return null;
		}

		public ItemInstance GetRoleEquip( Group slot )
		{
			EquipmentSet equipment = MonoSingleton<SceneMng>.Instance.m_localPlayer.m_roleInfo.Equipment;
			if ((byte)slot < equipment.Equips.Length)
			{
				return equipment.Equips[(byte)slot];
			}
			return null;
		}

		/// <summary>
		/// Builds the text from the grade label (when colored), then the title, then a forge-level
		/// suffix when the forge level is above 0; a null template gives an empty string.
		/// </summary>
		public string BuildItemName( ItemInstance item, ItemTemplate data, bool colored )
		{
			StringBuilder sb = new StringBuilder();
			if (data != null)
			{
				if (colored)
				{
					sb.Append(RoleLabels[(byte)data.Grade]);
				}
				sb.Append(data.Title);
				if (item != null && item.ForgeLevel > 0)
				{
					sb.AppendFormat(StringTable.GetString894(), (int)item.ForgeLevel);
				}
			}
			return sb.ToString();
		}

		/// <summary>
		/// A bound instance reports Bound unless the template is already Locked; an unbound or null
		/// instance reports the template's own state. data must not be null.
		/// </summary>
		public Layer GetUseState( ItemInstance item, ItemTemplate data )
		{
			if (item != null && item.Bound)
			{
				if (data.UseState == Layer.Locked)
				{
					return Layer.Locked;
				}
				return Layer.Bound;
			}
			return data.UseState;
		}

		/// <summary>
		/// True only for the Bound and Locked states that GetUseState can produce; BuildDescription
		/// uses it when trading is enabled.
		/// </summary>
		public bool IsUsable( ItemInstance item, ItemTemplate data )
		{
			Layer state = this.GetUseState(item, data);
			return state == Layer.Bound || state == Layer.Locked;
		}

		public string GetItemName( ushort itemID )
		{
			ItemTemplate data = Singleton<TableLoader>.Instance.GetRow<ItemTemplate>(itemID);
			if (data != null)
			{
				return data.Name.ToString();
			}
			return string.Empty;
		}

		/// <summary>
		/// Currency types other than these three give 0.
		/// </summary>
		public uint GetCurrency( Priority2 type )
		{
			if (type == Priority2.Gold)
			{
				return Gold;
			}
			if (type == Priority2.Silver)
			{
				return Silver;
			}
			if (type == Priority2.Gem)
			{
				return Gem;
			}
			return 0;
		}

		public string GetCurrencyName( Priority2 type )
		{
			if (type == Priority2.Gold)
			{
				return StringTable.GetString895();
			}
			if (type == Priority2.Silver)
			{
				return StringTable.GetString896();
			}
			if (type == Priority2.Gem)
			{
				return StringTable.GetString897();
			}
			return string.Empty;
		}

		/// <summary>
		/// Distinct ids, in slot order, of owned items whose template is marked usable in battle.
		/// </summary>
		public List<ushort> GetOwnedItemIds()
		{
			List<ushort> ids = new List<ushort>();
			for (int i = 0; i < TotalSlotCount; ++i)
			{
				ItemInstance item = Slots[i];
				if (item != null)
				{
					ItemTemplate data = Singleton<TableLoader>.Instance.GetRow<ItemTemplate>(item.ItemId);
					if (data != null && data.UsableInBattle && !ids.Contains(item.ItemId))
					{
						ids.Add(item.ItemId);
					}
				}
			}
			return ids;
		}

		/// <summary>
		/// With itemID 0 the requested route just needs one free slot. Otherwise the kind argument
		/// is not used: equipment templates need a free equipment slot and every other category
		/// needs a free bag slot. An unknown template returns false without any tip.
		/// </summary>
		public bool HasEnoughCost( Route kind, ushort itemID, bool showTip = true )
		{
			if (itemID == 0)
			{
				if (this.CountEmptySlots(kind) <= 0)
				{
					if (showTip)
					{
						if (kind == Route.Equip)
						{
							MonoSingleton< Text2DMng >.Instance.addText2DTip( StringTable.GetString898(), 28f);
						}
						else
						{
							MonoSingleton< Text2DMng >.Instance.addText2DTip( StringTable.GetString899(), 28f);
						}
					}
					return false;
				}
				return true;
			}
			ItemTemplate data = Singleton<TableLoader>.Instance.GetRow<ItemTemplate>(itemID);
			if (data != null)
			{
				if (data.Category == Stage.Equipment)
				{
					if (this.CountEmptySlots(Route.Equip) <= 0)
					{
						if (showTip)
						{
							MonoSingleton< Text2DMng >.Instance.addText2DTip( StringTable.GetString898(), 28f);
						}
						return false;
					}
				}
				else if (this.CountEmptySlots(Route.Bag) <= 0)
				{
					if (showTip)
					{
						MonoSingleton< Text2DMng >.Instance.addText2DTip( StringTable.GetString899(), 28f);
					}
					return false;
				}
				return true;
			}
			return false;
		}

		/// <summary>
		/// Checks run in order and the first failure returns false. Gender Any and vocation 0 mean
		/// no restriction. Level and star must not exceed the role's. Out of battle the item needs
		/// a nonzero UsableOutOfBattle; in battle it needs UsableInBattle. item must not be null.
		/// </summary>
		public bool CanUse( ItemInstance item )
		{
			ItemTemplate data = Singleton<TableLoader>.Instance.GetRow<ItemTemplate>(item.ItemId);
			if (data != null)
			{
				RoleData role = MonoSingleton<SceneMng>.Instance.m_localPlayer.m_roleInfo;
				if (item.IsExpired())
				{
					return false;
				}
				if (data.Gender != Pad.Any && data.Gender != role.Gender)
				{
					return false;
				}
				if ((byte)data.Vocation != 0 && data.Vocation != role.Equipment.Vocation)
				{
					return false;
				}
				if (data.Level > role.Equipment.Level)
				{
					return false;
				}
				if ((byte)data.Star > (byte)role.Equipment.Star)
				{
					return false;
				}
				if (!MonoSingleton<FightMng>.Instance.IsFighting && (byte)data.UsableOutOfBattle == 0)
				{
					return false;
				}
				if (MonoSingleton<FightMng>.Instance.IsFighting && !data.UsableInBattle)
				{
					return false;
				}
				// Current and maximum HP and MP plus all three currencies go to the template's own
				// condition check.
				if (!data.MeetsCondition(role.Equipment.Hp, role.Equipment.GetMaxHp(), role.Equipment.Mp, role.Equipment.GetMaxMp(), Singleton<BagManager>.Instance.Gold, Singleton<BagManager>.Instance.Silver, Singleton<BagManager>.Instance.Gem))
				{
					return false;
				}
				// For skill books the first effect's value is a skill id; a required level of 0
				// from PlayerSkills rejects the book, and so does a role level below it.
				if (data.Category == Stage.SkillBook)
				{
					ushort skillId = (ushort)data.Effects[0].Value;
					byte requiredLevel = Singleton<PlayerSkills>.Instance.GetRequiredLevel(skillId);
					if (requiredLevel == 0)
					{
						return false;
					}
					if (role.Equipment.Level < requiredLevel)
					{
						return false;
					}
				}
				else if (data.Category == Stage.MissionScroll)
				{
					// A mission scroll is usable only while its mission is Available and fewer
					// than TrackLimit missions are tracked.
					if (data.Effects.Count > 0)
					{
						ItemEffectEntry effect = data.Effects[0];
						if (effect.GetEffectType() == Frame.Mission)
						{
							ushort missionId = (ushort)effect.Value;
							if (Singleton<MissionManager>.Instance.GetMissionState(missionId) != Ring.Available)
							{
								return false;
							}
							if (Singleton<MissionManager>.Instance.CountMissionsByKind(Bit.Tracked) >= MissionManager.TrackLimit)
							{
								return false;
							}
						}
					}
				}
				else if (data.Category == Stage.Potion && data.Effects.Count > 0)
				{
					// A potion is rejected when the stat its first effect targets is currently 0;
					// other effect types pass.
					switch (data.Effects[0].GetEffectType())
					{
						case Frame.Attack:
							if (role.Equipment.GetAttack() == 0)
							{
								return false;
							}
							break;
						case Frame.MagicAttack:
							if (role.Equipment.GetMagicAttack() == 0)
							{
								return false;
							}
							break;
						case Frame.Defense:
							if (role.Equipment.GetDefense() == 0)
							{
								return false;
							}
							break;
						case Frame.MagicDefense:
							if (role.Equipment.GetMagicDefense() == 0)
							{
								return false;
							}
							break;
						case Frame.Health:
							if (role.Equipment.GetHealth() == 0)
							{
								return false;
							}
							break;
					}
				}
				return true;
			}
			return false;
		}

		/// <summary>
		/// For each non-empty item the result adds the template stat, a forge addition when the
		/// base value is positive, each affix stat at the template's star, and the gem stat behind
		/// each nonzero QualityUp id. Flat values and percentages accumulate separately.
		/// </summary>
		public void SumStats( ItemInstance[] items, Frame stat, out int total, out int percent )
		{
			total = 0;
			percent = 0;
			int value, rate;
			foreach (ItemInstance item in items)
			{
				if (item != null && item.ItemId != 0)
				{
					ItemTemplate data = Singleton<TableLoader>.Instance.GetRow<ItemTemplate>(item.ItemId);
					if (data != null)
					{
						data.GetStat(stat, out value, out rate);
						total += value;
						percent += rate;
						if (value > 0 && item.ForgeLevel > 0)
						{
							total += UICardForge.calculateForgeAddition(data.Star, data.Grade, data.Slot, value, item.ForgeLevel);
						}
					}
					if (item.Affixes != null)
					{
						for (int i = 0, Count = item.Affixes.Length; i < Count; ++i)
						{
							Affix affix = item.Affixes[i];
							ItemEffect affixData = Singleton<TableLoader>.Instance.GetRow<ItemEffect>(affix.Id);
							if (affixData != null)
							{
								AttributeParser affixInfo = affixData.GetAttributes(data.Star);
								// SetLevel is applied after affixInfo is fetched and before its
								// stat is read.
								affixData.SetLevel(data.Star, (uint)affix.Level);
								affixInfo.GetStat(stat, out value, out rate);
								total += value;
								percent += rate;
							}
						}
					}
					// Each nonzero QualityUp id is an ItemTemplate whose first effect value is a
					// GemData id; zero entries are skipped.
					ushort[] qualityUps = { item.QualityUp1, item.QualityUp2, item.QualityUp3 };
					foreach (ushort qualityUp in qualityUps)
					{
						if (qualityUp == 0)
						{
							continue;
						}
						ItemTemplate datum = Singleton<TableLoader>.Instance.GetRow<ItemTemplate>(qualityUp);
						if (datum != null)
						{
							ushort gemId = (ushort)datum.Effects[0].Value;
							GemData gem = Singleton<TableLoader>.Instance.GetRow<GemData>(gemId);
							if (gem != null)
							{
								gem.GetStat(stat, out value, out rate);
								total += value;
								percent += rate;
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Counts the free slots a compose result needs in each range. Entries with RandomGroup
		/// &gt; 0 count once per range, whatever the group number. Example: fixed equipment,
		/// equipment group 1, equipment group 2 and material group 3 give equipSlots 2 and bagSlots
		/// 1.
		/// </summary>
		public void CountEquipmentSlots( ushort itemID, out int bagSlots, out int equipSlots )
		{
			bagSlots = 0;
			equipSlots = 0;
			ItemTemplate data = Singleton<TableLoader>.Instance.GetRow<ItemTemplate>(itemID);
			if (data == null)
			{
				return;
			}
			List<ItemEffectEntry> effects = data.GetEffects(Frame.Compose);
			bool bagGroupCounted = false;
			bool equipGroupCounted = false;
			foreach (ItemEffectEntry effect in effects)
			{
				ItemTemplate output = Singleton<TableLoader>.Instance.GetRow<ItemTemplate>((ushort)effect.Value);
				if (output.Category == Stage.Equipment)
				{
					if (effect.RandomGroup > 0)
					{
						if (equipGroupCounted)
						{
							continue;
						}
						equipGroupCounted = true;
					}
					++equipSlots;
				}
				else
				{
					if (effect.RandomGroup > 0)
					{
						if (bagGroupCounted)
						{
							continue;
						}
						bagGroupCounted = true;
					}
					++bagSlots;
				}
			}
		}

		/// <summary>
		/// Per-use needs are multiplied by amount. Example: 1 bag slot per use with amount 5 needs
		/// 5 free bag slots, and the tip shows 5.
		/// </summary>
		public bool HasEnoughMaterials( ushort itemID, int amount, bool showTip = true )
		{
			int bagSlots = 0;
			int equipSlots = 0;
			Singleton<BagManager>.Instance.CountEquipmentSlots(itemID, out bagSlots, out equipSlots);
			if (bagSlots * amount > Singleton<BagManager>.Instance.CountEmptySlots(Route.Bag))
			{
				if (showTip)
				{
					MonoSingleton< Text2DMng >.Instance.addText2DTip( string.Format(StringTable.GetString393(), bagSlots * amount), 28f);
				}
				return false;
			}
			if (equipSlots * amount > Singleton<BagManager>.Instance.CountEmptySlots(Route.Equip))
			{
				if (showTip)
				{
					MonoSingleton< Text2DMng >.Instance.addText2DTip( string.Format(StringTable.GetString900(), equipSlots * amount), 28f);
				}
				return false;
			}
			return true;
		}

		/// <summary>
		/// Describes the partner's item in that slot with comparison and stack count hidden; an
		/// empty slot gives an empty string.
		/// </summary>
		public string GetEquippedDescription( Group slot, bool hidePrice = true )
		{
			ItemInstance item = this.GetPartnerEquip(slot);
			if (item != null && item.ItemId != 0)
			{
				ItemTemplate data = Singleton<TableLoader>.Instance.GetRow<ItemTemplate>(item.ItemId);
				return this.BuildDescription(item, data, true, hidePrice, true);
			}
			return string.Empty;
		}

		/// <summary>
		/// Describes the role's currently worn item in the slot named by data.Slot, not the item
		/// passed in.
		/// </summary>
		public string GetSlotDescription( ItemInstance item, ItemTemplate data, bool hidePrice = true )
		{
			ItemInstance equipped = this.GetRoleEquip(data.Slot);
			if (equipped != null && equipped.ItemId != 0)
			{
				ItemTemplate equippedData = Singleton<TableLoader>.Instance.GetRow<ItemTemplate>(equipped.ItemId);
				return this.BuildDescription(equipped, equippedData, true, hidePrice, true);
			}
			return string.Empty;
		}
		
		/// <summary>
		/// Sections are appended in a fixed order: name, mission state, category, trade marker,
		/// description, requirements, category-specific details, stack and price, battle use, and
		/// expiry. GameTime.FormatLabel then post-processes the whole string.
		/// </summary>
		public string BuildDescription(ItemInstance item, ItemTemplate data, bool hideCompare = false, bool hidePrice = false, bool hideStack = false )
		{
			if (data == null)
			{
				return string.Empty;
			}

			StringBuilder sb = new StringBuilder();
			RoleData role = MonoSingleton<SceneMng>.Instance.m_localPlayer.m_roleInfo;

			sb.Append(BuildItemName(item, data, true));

			// The mission text is the track-limit message when the limit is reached; otherwise it
			// is the category text indexed by the mission's state byte.
			if ( data.Category == Stage.MissionScroll && data.Effects.Count > 0)
			{
				ItemEffectEntry effect = data.Effects[0];
				if (effect.GetEffectType() == Frame.Mission)
				{
					ushort missionId = (ushort)effect.Value;
					Ring state = Singleton<MissionManager>.Instance.GetMissionState(missionId);
					if (Singleton<MissionManager>.Instance.CountMissionsByKind(Bit.Tracked) >= MissionManager.TrackLimit)
					{
						sb.Append( StringTable.GetString901() );
					}
					else
					{
						sb.Append( Singleton<MissionManager>.Instance.CategoryTexts[(byte)state] );
					}
				}
			}

			sb.Append(StringTable.GetString902());

			sb.Append(CategoryLabels[(byte)data.Category]);

			// The trade marker appears only when the UI has trading enabled.
			if ( MonoSingleton< UIManager >.Instance.m_tradeEnable )
			{
				if ( IsUsable(item, data))
				{
					sb.Append( StringTable.GetString903() );
				} 
				else if ( data.UseState == Layer.Tradable )
				{
					sb.Append( StringTable.GetString904() );
				}
			} 

			if (!string.IsNullOrEmpty(data.Description))
			{
				sb.Append(StringTable.GetString905());
				sb.Append(data.Description);
			}

			sb.Append(StringTable.GetString234());

			// The prefix depends on whether the role matches the requirement, and the required
			// gender or vocation name follows.
			if ( data.Gender != Pad.Any )
			{
				if ( role.Gender == data.Gender )
				{
					sb.Append( StringTable.GetString906() );
				} 
				else
				{
					sb.Append( StringTable.GetString907() );
				}
				sb.Append(data.Gender == Pad.Male ? StringTable.GetString908() : StringTable.GetString909());
			}

			if ( (byte)data.Vocation != 0 )
			{
				if ( role.Equipment.Vocation == data.Vocation )
				{
					sb.Append( StringTable.GetString910() );
				} 
				else
				{
					sb.Append( StringTable.GetString911() );
				}
				sb.Append(Singleton<IconResolver>.Instance.GetVocationName(data.Vocation));
			}

			// The first requirement gets one separator string and later ones another; level and
			// star choose their label by whether the role meets them.
			bool comma = true;
			if (data.Level > 0)
			{
				sb.Append( comma ? StringTable.GetString33() : StringTable.GetString27() );
				comma = false;
				sb.AppendFormat(StringTable.GetString912(),
					role.Equipment.Level >= data.Level
						? StringTable.GetString587()
						: StringTable.GetString212(), data.Level);
			}
			if ((byte)data.Star != 0)
			{
				sb.Append( comma ? StringTable.GetString33() : StringTable.GetString27() );
				comma = false;
				sb.AppendFormat(StringTable.GetString913(),
					(byte)role.Equipment.Star >= (byte)data.Star
					? StringTable.GetString587()
					: StringTable.GetString212(), (byte)data.Star);
			}
			if (data.Category == Stage.Artifact)
			{
				sb.Append( comma ? StringTable.GetString33() : StringTable.GetString27() );
				comma = false;
				sb.AppendFormat(StringTable.GetString914(), RoleLabels[(byte)data.Grade], RoleShortLabels[(byte)data.Grade]);
				sb.AppendFormat(StringTable.GetString915(), PageLabels[(byte)data.Slot]);
			}
			if (data.Category == Stage.Potion ||  data.Category == Stage.Package)
			{
				// Potions and packages list every non-empty effect text, then show the role's
				// current value of the stat targeted by the first effect, then any costs.
				int linkCount = data.Effects.Count;
				if (linkCount > 0)
				{
					sb.Append(RoleLabels[1]);
					for (int i = 0; i < linkCount; ++i)
					{
						ItemEffectEntry link = data.Effects[i];
						string linkTips = link.GetContent();
						if (!string.IsNullOrEmpty(linkTips))
						{
							sb.Append(StringTable.GetString33());
							sb.Append(linkTips);
						}
					}

					switch (data.Effects[0].GetEffectType())
					{
						case Frame.Attack:
							uint iAtkPivot = role.Equipment.GetAttack();
							sb.AppendFormat(StringTable.GetString916(), iAtkPivot > 0 ? StringTable.GetString494() : StringTable.GetString212(), iAtkPivot);
							break;
						case Frame.MagicAttack:
							uint iMatkPivot = role.Equipment.GetMagicAttack();
							sb.AppendFormat(StringTable.GetString917(), iMatkPivot > 0 ? StringTable.GetString494() : StringTable.GetString212(), iMatkPivot);
							break;
						case Frame.Defense:
							uint iDefPivot = role.Equipment.GetDefense();
							sb.AppendFormat(StringTable.GetString918(), iDefPivot > 0 ? StringTable.GetString494() : StringTable.GetString212(), iDefPivot);
							break;
						case Frame.MagicDefense:
							uint iMdefPivot = role.Equipment.GetMagicDefense();
							sb.AppendFormat(StringTable.GetString919(), iMdefPivot > 0 ? StringTable.GetString494() : StringTable.GetString212(), iMdefPivot);
							break;
						case Frame.Health:
							uint iHpPivot = role.Equipment.GetHealth();
							sb.AppendFormat(StringTable.GetString920(), iHpPivot > 0 ? StringTable.GetString494() : StringTable.GetString212(), iHpPivot);
							break;
						default:
							break;
					}
				}

				int lCost, rCost;
				data.GetCost(Frame.GoldCost, out lCost, out rCost);
				// GetCost reports a cost as a negative lCost. Example: -500 becomes 500; with Gold
				// 300 the second, unmet string is chosen.
				if (lCost < 0)
				{
					lCost = -lCost;
					sb.Append((Singleton<BagManager>.Instance.Gold >= lCost ? StringTable.GetString921() : StringTable.GetString922()));
					sb.Append(Singleton<LinkTextFormatter>.Instance.FormatDate((uint)lCost, false));
				}
				data.GetCost(Frame.GemCost, out lCost, out rCost);
				if (lCost < 0)
				{
					lCost = -lCost;
					sb.Append((Singleton<BagManager>.Instance.Gem >= lCost ? StringTable.GetString921() : StringTable.GetString922()));
					sb.Append(Singleton<LinkTextFormatter>.Instance.FormatRank((uint)lCost));
				}
			} 
			else if ( data.Category == Stage.Equipment || data.Category == Stage.Artifact )
			{
				// Equipment and artifacts list every effect with its bonus marker, plus a forge
				// addition for forgeable effects when the instance is forged.
				if (data.Effects.Count > 0)
				{
					sb.Append(StringTable.GetString234());
					foreach (ItemEffectEntry link in data.Effects)
					{
						sb.Append(StringTable.GetString33());
						sb.Append(link.IsBonus() ? RoleLabels[1] : StringTable.GetString212());
						sb.Append(link.GetContent());
						
						if (link.IsForgeable() && item != null && item.ForgeLevel > 0)
						{
							sb.AppendFormat( StringTable.GetString923(), UICardForge.calculateForgeAddition( data.Star, data.Grade, data.Slot, (int)link.Value, item.ForgeLevel ) ); 
						}
					}
				}

				if ( data.Category == Stage.Artifact )
				{
					// Artifacts above grade 0 list each affix on the instance, or a single
					// placeholder line when there is no instance or no affixes.
					if ( (byte)data.Grade > 0 )
					{
						sb.Append( StringTable.GetString458() );
						sb.Append(StringTable.GetString924());

						if ( item != null && item.Affixes != null)
						{
							for (int i = 0, Count = item.Affixes.Length; i < Count; ++i)
							{
								Affix affix = item.Affixes[i];
								ItemEffect affixData = Singleton<TableLoader>.Instance.GetRow<ItemEffect>(affix.Id);
								if (affixData != null)
								{
									AttributeParser affixInfo = affixData.GetAttributes(data.Star);
									ItemEffectEntry linkValue = affixInfo.Effects[0];
									affixData.SetLevel(data.Star, (uint)affix.Level);
									sb.Append(StringTable.GetString33());
									sb.Append(StringTable.GetString925());
									sb.Append(linkValue.IsBonus() ? RoleLabels[2] : StringTable.GetString212());
									sb.Append(linkValue.GetContent());
								}
							}
						} else
						{
							sb.Append(StringTable.GetString33());
							sb.Append(StringTable.GetString926());
						}
					}
					// The template's QualityUp1 gates the whole gem section. For each socket the
					// instance's gem is shown when present, otherwise an empty-socket line; the
					// values 2 and 3 select alternate labels and any other value selects the
					// default.
					if ( data.QualityUp1 != 0 )
					{
						sb.Append( StringTable.GetString458() );
						sb.Append(StringTable.GetString927());

						if ( item != null && item.QualityUp1 != 0 )
						{
							ItemTemplate datum = Singleton<TableLoader>.Instance.GetRow<ItemTemplate>( item.QualityUp1 );
							if ( datum != null )
							{
								ushort gemId = (ushort)datum.Effects[0].Value;
								GemData gem = Singleton<TableLoader>.Instance.GetRow<GemData>( gemId );
								if ( gem != null)
								{
									sb.Append(StringTable.GetString928());
									sb.AppendFormat(StringTable.GetString929(), data.QualityUp1 == 2 ? StringTable.GetString250() : data.QualityUp1 == 3 ? StringTable.GetString251() : StringTable.GetString249() );
									
									sb.Append(gem.Effects[0].IsBonus() ? RoleLabels[4] : StringTable.GetString212() );
									sb.Append(gem.Effects[0].GetContent());
								}
							}
						} else if (data.QualityUp1 != 0 )
						{
							sb.Append(StringTable.GetString928());
							sb.AppendFormat(StringTable.GetString930(), data.QualityUp1 == 2 ? StringTable.GetString247() : data.QualityUp1 == 3 ? StringTable.GetString248() : StringTable.GetString246());
						}
						if (item != null && item.QualityUp2 != 0 )
						{
							ItemTemplate datum = Singleton<TableLoader>.Instance.GetRow<ItemTemplate>( item.QualityUp2 );
							if ( datum != null )
							{
								ushort gemId = (ushort)datum.Effects[0].Value;
								GemData gem = Singleton<TableLoader>.Instance.GetRow<GemData>( gemId );
								if ( gem != null)
								{
									sb.Append(StringTable.GetString928());
									sb.AppendFormat(StringTable.GetString929(), data.QualityUp2 == 2 ? StringTable.GetString250() : data.QualityUp2 == 3 ? StringTable.GetString251() : StringTable.GetString249() );
									
									sb.Append(gem.Effects[0].IsBonus() ? RoleLabels[4] : StringTable.GetString212() );
									sb.Append(gem.Effects[0].GetContent());
								}
							}
						} else if (data.QualityUp2 != 0 )
						{
							sb.Append(StringTable.GetString928());
							sb.AppendFormat(StringTable.GetString930(), data.QualityUp2 == 2 ? StringTable.GetString247() : data.QualityUp2 == 3 ? StringTable.GetString248() : StringTable.GetString246());
						}
						if (item != null && item.QualityUp3 != 0 )
						{
							ItemTemplate datum = Singleton<TableLoader>.Instance.GetRow<ItemTemplate>( item.QualityUp3 );
							if ( datum != null )
							{
								ushort gemId = (ushort)datum.Effects[0].Value;
								GemData gem = Singleton<TableLoader>.Instance.GetRow<GemData>( gemId );
								if ( gem != null)
								{
									sb.Append(StringTable.GetString928());
									sb.AppendFormat(StringTable.GetString929(), data.QualityUp3 == 2 ? StringTable.GetString250() : data.QualityUp3 == 3 ? StringTable.GetString251() : StringTable.GetString249() );
									
									sb.Append(gem.Effects[0].IsBonus() ? RoleLabels[4] : StringTable.GetString212() );
									sb.Append(gem.Effects[0].GetContent());
								}
							}
						} else if (data.QualityUp3 != 0 )
						{
							sb.Append(StringTable.GetString928());
							sb.AppendFormat(StringTable.GetString930(), data.QualityUp3 == 2 ? StringTable.GetString247() : data.QualityUp3 == 3 ? StringTable.GetString248() : StringTable.GetString246());
						}
					}

					if ( item != null && item.SkillId != 0 )
					{
						SkillConfig skill = Singleton<TableLoader>.Instance.GetRow<SkillConfig>(item.SkillId);
						if (skill != null)
						{
							sb.Append( StringTable.GetString458() );
							sb.AppendFormat( StringTable.GetString931(), skill.Name);
						}
					}

					// Compares the fight force of this instance with the one worn in the same
					// slot. The subtraction is ordered so the uint result never wraps. Example:
					// worn 1200 and this 1500 give the gain text with 300.
					if (!hideCompare)
					{
						if ( item != null )
						{
							uint curCombat = role.Equipment.Equips[(byte)data.Slot].CalcFightForce(role.Equipment);
							uint curMetarialCombat = item.CalcFightForce(role.Equipment);
							if ( curMetarialCombat >= curCombat )
							{
								sb.AppendFormat( StringTable.GetString932(), ( int )( curMetarialCombat - curCombat ) );
							} else
							{
								sb.AppendFormat( StringTable.GetString933(), ( int )( curCombat - curMetarialCombat ) );
							}
						} else
						{
							sb.Append( StringTable.GetString934() );
						}
					}
				}
			}

			sb.Append(StringTable.GetString234());

			if ( data.Category == Stage.Artifact && item == null )
			{
				sb.Append( StringTable.GetString935() );
			}

			// The stack count is shown only for stackable templates (MaxStack > 1) when not
			// hidden; the price text differs between that case and the single-item case.
			if (item != null && item.Count > 0 && data.MaxStack > 1 && !hideStack )
			{
				sb.AppendFormat(StringTable.GetString936(), item.Count);
				if (!hidePrice)
				{
					if (data.Price > 0)
					{
						sb.Append(StringTable.GetString937());
						sb.Append(Singleton<LinkTextFormatter>.Instance.FormatDate(data.Price, false));
					}
					else
					{
						sb.Append(StringTable.GetString938());
					}
				}
			} else {
				if (!hidePrice)
				{
					if (data.Price > 0)
					{
						sb.Append(StringTable.GetString939());
						sb.Append(Singleton<LinkTextFormatter>.Instance.FormatDate(data.Price, false));
					}
					else
					{
						sb.Append(StringTable.GetString940());
					}
				}
			}

			if ( data.UsableInBattle )
			{
				sb.Append( StringTable.GetString941() );
			}
			// An instance expiry date takes precedence; otherwise the template's Duration is
			// shown.
			if ( item != null && item.ExpireTime > 0)
			{
				if (item.IsExpired())
				{
					sb.Append( StringTable.GetString942() );
				} else
				{
					sb.AppendFormat(StringTable.GetString943(), MonoSingleton<NetMng>.Instance.secondsToDate(item.ExpireTime, StringTable.GetString695()));
				}
			} else if (data.Duration > 0)
			{
				sb.AppendFormat( StringTable.GetString944(), Singleton<LinkTextFormatter>.Instance.FormatDuration(data.Duration, false, true)); 
			}

			string result = sb.ToString();

			// The separator is passed to FormatLabel, which rewrites result in place.
			GameTime.FormatLabel(ref result, StringTable.GetString234());

			return result;
		}

		/// <summary>
		/// For every slot that passes the filters, sends an ItemOperation with operation byte 2,
		/// the slot index and the full stack count. The filters drop zero-price items, categories
		/// other than material, potion and artifact, flag-disabled categories, and artifacts whose
		/// grade is neither 0 nor Common. Slots is not changed here. The byte counter suffices
		/// because 160 &lt; 256.
		/// </summary>
		public void AutoUseItems()
		{
			if ( AutoUseEnabled )
			{
				for (byte i = 0; i < TotalSlotCount; ++i)
				{
					ItemInstance item = this.Slots[i];
					if (item == null)
					{
						continue;
					}
					ItemTemplate data = Singleton<TableLoader>.Instance.GetRow<ItemTemplate>(item.ItemId);
					if ( data == null )
					{
						continue;
					}
					if (data.Price == 0)
					{
						continue;
					}
					if ( data.Category != Stage.Material && data.Category != Stage.Potion && data.Category != Stage.Artifact )
					{
						continue;
					}
					if ((data.Category == Stage.Material && ((AutoUseFilter & Scale2.Material) != Scale2.Material)))
					{
						continue;
					}
					if ((data.Category == Stage.Potion && ((AutoUseFilter & Scale2.Potion) != Scale2.Potion)))
					{
						continue;
					}
					if (data.Category == Stage.Artifact)
					{
						if ((byte)data.Grade != 0 && data.Grade != Width.Common)
						{
							continue;
						}
						if ((byte)data.Grade == 0 && ((AutoUseFilter & Scale2.Plain) != Scale2.Plain))
						{
							continue;
						}
						if (data.Grade == Width.Common && ((AutoUseFilter & Scale2.Common) != Scale2.Common))
						{
							continue;
						}
					}
					MonoSingleton<NetMng>.Instance.m_tcpSession.Send(CommandCode.ItemOperation, new object[] { MonoSingleton<NetMng>.Instance.CurServerTime32, (byte)2, i, item.Count });
				}
			}
		}

		#endregion

		#region proto

		/// <summary>
		/// Messages are dropped while there is no local player, because several handlers read
		/// m_localPlayer; only these five commands are handled.
		/// </summary>
		public void onNetProtocol(int iPType, CommandCode eProtocol, object[] argv)
		{
			if ( MonoSingleton<SceneMng>.Instance.m_localPlayer == null)
			{
				return;
			}
			switch (eProtocol)
			{
				case CommandCode.BagEquipSlot:
					recvRefreshEquipSlotBag( argv );
					break;
				case CommandCode.Bag:
					recvRefreshBag( argv );
					break;
				case CommandCode.BagSlot:
					recvRefreshBagSlot( argv );
					break;
				case CommandCode.Money:
					recvMoney( argv );
					break;
				case CommandCode.ItemHandleResult:
					recvItemHandleNotify( argv );
					break;
			}
		}

		public void onLocalProtocol( ResultCode eLocalEventID, object[] argv )
		{

		}

		/// <summary>
		/// argv[0] is the owner byte and argv[1] the item, whose Index selects the entry in the
		/// role or partner array. Role equipment is refreshed before the UI is told.
		/// </summary>
		private void recvRefreshEquipSlotBag(object[] argv )
		{
			Rank eParentType = (Rank)(byte)argv[0];
			ItemInstance item = (ItemInstance)argv[1];
			if ( eParentType == Rank.Role)
			{
				MonoSingleton<SceneMng>.Instance.m_localPlayer.m_roleInfo.Equipment.Equips[item.Index] = item;
				MonoSingleton<SceneMng>.Instance.m_localPlayer.m_roleInfo.Equipment.Refresh();
				MonoSingleton< UIManager >.Instance.sendLocalMsg(ResultCode.EquipRefresh, new object[] { item.Index } );
			}
			else if ( eParentType == Rank.Partner )
			{
				MonoSingleton<SceneMng>.Instance.m_localPlayer.m_roleInfo.PartnerEquips[item.Index] = item;
				MonoSingleton<UIManager>.Instance.sendLocalMsg(ResultCode.PartnerEquipRefresh, new object[] { item.Index });
			}
		}

		/// <summary>
		/// ResetBag runs first so the template totals restart from zero. Items with an unknown
		/// template are neither placed nor counted.
		/// </summary>
		private void recvRefreshBag(object[] argv)
		{
			this.ResetBag();
			this.CapacityLimit = (byte)argv[0];
			ItemInstance[] items = (ItemInstance[])argv[1];

			foreach ( ItemInstance item in items )
			{
				ItemTemplate data = Singleton<TableLoader>.Instance.GetRow<ItemTemplate>(item.ItemId);
				if ( data != null )
				{
					Slots[item.Index] = item;
					data.Count += item.Count;
				}
			}
			MonoSingleton< UIManager >.Instance.sendLocalMsg(ResultCode.BagRefresh, new object[0]);
		}

		/// <summary>
		/// Keeps template totals consistent by subtracting the old stack and adding the new one.
		/// Example: slot 4 holds 3 of A and receives 5 of B, so A loses 3 and B gains 5. An ItemId
		/// of 0 leaves the slot empty.
		/// </summary>
		private void recvRefreshBagSlot( object[] argv )
		{
			ItemInstance itemAfter = (ItemInstance)argv[0];
			ItemInstance itemPre = Slots[itemAfter.Index];

			Slots[itemAfter.Index] = null;

			if (itemPre != null)
			{
				ItemTemplate dataPre = Singleton<TableLoader>.Instance.GetRow<ItemTemplate>(itemPre.ItemId);
				if (dataPre != null)
				{
					dataPre.Count -= itemPre.Count;
				}
			}

			if (itemAfter.ItemId != 0)
			{
				Slots[itemAfter.Index] = itemAfter;
				ItemTemplate dataAfter = Singleton<TableLoader>.Instance.GetRow<ItemTemplate>(itemAfter.ItemId);
				if (dataAfter != null)
				{
					dataAfter.Count += itemAfter.Count;
					// 容量紧张提示
					Route tokenSlot = dataAfter.Category == Stage.Equipment ? Route.Equip : Route.Bag;
					int usedCount = Singleton<BagManager>.Instance.CountFilledSlots(tokenSlot);
					int avaliable = Singleton<BagManager>.Instance.GetKindCapacity(tokenSlot);
					// Example: 35 used of 40 gives 0.875, which meets the threshold, so a tip
					// shows if 30 seconds have passed since the last one.
					float precent = ((float)usedCount / (float)avaliable) + float.Epsilon;
					if ( precent >= 0.875f && ( GameTime.Now - LastTipTime >= NotifyCooldown ) )
					{
						LastTipTime = GameTime.Now;
						MonoSingleton< Text2DMng >.Instance.addText2DTip( StringTable.GetString945(), 28f);
					}
				}
			}
			// Both the new and the previous item go to the UI so it can tell what changed.
			MonoSingleton< UIManager >.Instance.sendLocalMsg(ResultCode.BagSlotRefresh, new object[] { itemAfter, itemPre } );
		}

		private void recvMoney(object[] argv)
		{
			// The old total is compared with the new one so a gain or loss tip can show the
			// difference, subtracted in an order that never wraps, before the stored value is
			// replaced.
			Priority2 eType = (Priority2)(byte)argv[0];
			uint iCount = (uint)argv[1];

			// 飘起来提示
			if (eType == Priority2.Gold)
			{
				if (Gold < iCount)
				{
					MonoSingleton< Text2DMng >.Instance.addText2DTipBottom(string.Format( StringTable.GetString946(), Singleton<LinkTextFormatter>.Instance.FormatDate(iCount - Gold, false)), 28f);
				}
				else if (Gold > iCount)
				{
					MonoSingleton< Text2DMng >.Instance.addText2DTipBottom(string.Format(StringTable.GetString947(), Singleton<LinkTextFormatter>.Instance.FormatDate(Gold - iCount, false)), 28f);
				}
				Gold = iCount;
			}
			else if (eType == Priority2.Silver)
			{
				if (Silver < iCount)
				{
					MonoSingleton< Text2DMng >.Instance.addText2DTipBottom(string.Format(StringTable.GetString946(), Singleton<LinkTextFormatter>.Instance.FormatCount(iCount - Silver)), 28f);
				}
				else if (Silver > iCount)
				{
					MonoSingleton< Text2DMng >.Instance.addText2DTipBottom(string.Format(StringTable.GetString947(), Singleton<LinkTextFormatter>.Instance.FormatCount(Silver - iCount)), 28f);
				}
				Silver = iCount;
			}
			else if (eType == Priority2.Gem)
			{
				if (Gem < iCount)
				{
					MonoSingleton< Text2DMng >.Instance.addText2DTipBottom(string.Format(StringTable.GetString946(), Singleton<LinkTextFormatter>.Instance.FormatRank(iCount - Gem)), 28f);
				}
				else if (Gem > iCount)
				{
					MonoSingleton< Text2DMng >.Instance.addText2DTipBottom(string.Format(StringTable.GetString947(), Singleton<LinkTextFormatter>.Instance.FormatRank(Gem - iCount)), 28f);
				}
				Gem = iCount;
			}

			MonoSingleton< UIManager >.Instance.sendLocalMsg( ResultCode.MoneyRefresh, new object[0] );
		}

		/// <summary>
		/// On success the reward is filed into NewItems, or into ImprovedItems when it is a usable
		/// artifact whose fight force is strictly greater than the worn one; equipment rewards also
		/// set HasNewEquipment.
		/// </summary>
		private void recvItemHandleNotify( object[] argv )
		{
			ItemNotice eResult = (ItemNotice)argv[0];
			switch (eResult.Result)
			{
				case Tier.BagFull:
				{
					MonoSingleton< Text2DMng >.Instance.addText2DTip( StringTable.GetString899(), 28f); //背包已满
					Singleton<ChatMng>.Instance.AddLocalMessage( ChatChannelText.ChatChannel.System, StringTable.GetString948() );
				}
				break;
				case Tier.EquipBagFull:
				{
					MonoSingleton< Text2DMng >.Instance.addText2DTip( StringTable.GetString898(), 28f); //背包不足
					Singleton<ChatMng>.Instance.AddLocalMessage( ChatChannelText.ChatChannel.System, StringTable.GetString949() );
				}
				break;
				case Tier.Success:
				{
					if (eResult.RewardItem != null)
					{
						ItemTemplate rewardData = Singleton<TableLoader>.Instance.GetRow<ItemTemplate>(eResult.RewardItem.ItemId);
						// 入背包
						if ( rewardData.Category == Stage.Equipment )
						{
							HasNewEquipment = true;
							NewItems.Add( eResult );
						} else if (rewardData.Category == Stage.Artifact && MonoSingleton< SceneMng >.Instance.m_localPlayer != null && this.CanUse(eResult.RewardItem))
						{
							uint iAtkPivot = MonoSingleton< SceneMng >.Instance.m_localPlayer.m_roleInfo.Equipment.Equips[(byte)rewardData.Slot].CalcFightForce(MonoSingleton< SceneMng >.Instance.m_localPlayer.m_roleInfo.Equipment);
							uint iMatkPivot = eResult.RewardItem.CalcFightForce(MonoSingleton< SceneMng >.Instance.m_localPlayer.m_roleInfo.Equipment);
							if ( iMatkPivot > iAtkPivot )
							{
								ImprovedItems.Add(eResult);
							} else
							{
								NewItems.Add(eResult);
							}
						}
						else
						{
							NewItems.Add(eResult);
						}
					}
					else
					{
						// A success result without a reward item only logs a warning.
						Debug.LogWarning( StringTable.GetString950() );
					}
				}
				break;
				case Tier.Forged:
				{
					MonoSingleton< Text2DMng >.Instance.addText2DTip( StringTable.GetString951() , 28f); //锻造成功
					Singleton<ChatMng>.Instance.AddLocalMessage( ChatChannelText.ChatChannel.System, StringTable.GetString952() );
				}
					break;
			}
		}
		#endregion
	}
}
