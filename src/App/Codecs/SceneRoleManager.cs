/*
 * Keeps a client-side table of scene roles keyed by PackedDbId, pairing each role's synced data
 * with an optional scene object, and updates that table from server messages routed through
 * onNetProtocol. Position messages create or refresh entries and may spawn objects through
 * SpawnRole, while info messages fill in names, equipment and online data and rebuild objects that
 * are already full. SpawnRole and RefreshVisibility share fullRoleCount and emptyRoleCount to cap
 * how many full and empty objects exist. ReleaseRole and ResetRoles destroy objects in a way that
 * keeps those counters in step. Most handlers read the local player, so onNetProtocol drops
 * messages until one exists.
 */
using System.Collections.Generic;
using UnityEngine;
using Game;
using App.PetPlacement;
using App.Display;
using App.Net;
using StringResources;

namespace App.Codecs
{
	public class SceneRoleManager : Singleton<SceneRoleManager>, IProtocolHandler
	{
		/// <summary>
		/// Number of objects counted as full; SpawnRole raises it, ReleaseRole lowers it and
		/// ResetRoles zeroes it.
		/// </summary>
		public int fullRoleCount;

		/// <summary>
		/// Number of objects counted as empty (isEmpty); SpawnRole moves one from this count to
		/// fullRoleCount when it upgrades an empty object.
		/// </summary>
		public int emptyRoleCount;

		/// <summary>
		/// Cap on full objects: at or above it SpawnRole makes only empty objects for
		/// non-teammates, and RefreshVisibility releases full non-teammate objects beyond it.
		/// </summary>
		public int maxFullRoles = 10;

		/// <summary>
		/// Backing field for ShowRoleName; when false, SpawnRole creates no empty objects and
		/// RefreshVisibility releases the empty objects of non-teammates.
		/// </summary>
		protected bool mShowRoleName = true;

		/// <summary>
		/// Decides in RefreshVisibility whether other full roles get their pet and angel spawned or
		/// destroyed.
		/// </summary>
		public bool keepCompanions = true;

		/// <summary>
		/// Every known role, with or without a scene object; entries survive ReleaseRole(dbid,
		/// false), so their data outlives the destroyed object.
		/// </summary>
		protected Dictionary<PackedDbId, RoleInfoSync> m_mapSceneRole = new Dictionary<PackedDbId, RoleInfoSync>();

		/// <summary>
		/// Scratch list for RefreshVisibility: removals are gathered here and done after the loop,
		/// because removing from a Dictionary while enumerating it throws.
		/// </summary>
		protected List<PackedDbId> m_listReleaseDbid = new List<PackedDbId>();

		/// <summary>
		/// Role whose info panel is waiting for data; OnRoleEquipInfo opens the panel and clears
		/// this key when that role's equipment info arrives.
		/// </summary>
		public PackedDbId pendingInfoRoleKey = (PackedDbId)0;

		/// <summary>
		/// Reset to 0 by ResetRoles when role data is dropped.
		/// </summary>
		public PackedDbId selectedRoleKey = (PackedDbId)0;

		/// <summary>
		/// Registers with NetMng so that onNetProtocol receives server messages.
		/// </summary>
		public SceneRoleManager()
		{
			MonoSingleton<NetMng>.Instance.regeditNetEvent(this);
		}

		public static int MinRoleLimit = 1;

		public static int MidRoleLimit = 30;

		/// <summary>
		/// Cap on empty objects, used by SpawnRole, OnRolePositionChanged and RefreshVisibility.
		/// </summary>
		public static int maxEmptyRoles = 50;

		/// <summary>
		/// Setting a different value shows or hides the 3D name text of every other role that has
		/// an object; the local player's text is left alone, and setting the current value does
		/// nothing.
		/// </summary>
		public bool ShowRoleName
		{
			get { return mShowRoleName; }
			set
			{
				if (mShowRoleName != value)
				{
					mShowRoleName = value;
					foreach (KeyValuePair<PackedDbId, RoleInfoSync> kvp in m_mapSceneRole)
					{
						RoleInfoSync role_data = kvp.Value;
						if (role_data.Owner != null && MonoSingleton<SceneMng>.Instance.m_localPlayer.m_roleInfo.m_dbid != kvp.Key)
						{
							MonoSingleton<Text3DMng>.Instance.setActiveText3D(role_data.Owner, mShowRoleName);
						}
					}
				}
			}
		}

		/// <summary>
		/// Creates or updates the entry for role_info and returns its object as T; a new entry is
		/// marked needsRefresh. A missing or empty object is subject to the caps: once
		/// fullRoleCount reaches maxFullRoles, a role outside the local player's team gets at most
		/// an empty object. That return value can be null when names are hidden or the empty cap is
		/// reached. Otherwise the role is counted as full, and BuildRole fills the object, which is
		/// then reparented, stamped with server_time and set idle.
		/// </summary>
		public T SpawnRole<T>(RoleData role_info, uint server_time, bool b_local_player) where T : Role
		{
			RoleInfoSync role_data;
			if (m_mapSceneRole.ContainsKey(role_info.m_dbid))
			{
				role_data = m_mapSceneRole[role_info.m_dbid];
			}
			else
			{
				role_data = new RoleInfoSync();
				role_data.needsRefresh = true;
				m_mapSceneRole.Add(role_info.m_dbid, role_data);
			}
			if (role_data.Owner == null || role_data.Owner.isEmpty)
			{
				if (fullRoleCount >= maxFullRoles && MonoSingleton<SceneMng>.Instance.m_localPlayer != null)
				{
					// A local team id of 0 counts as no team, so every role falls under the cap;
					// teammates skip this branch and are built full.
					if (MonoSingleton<SceneMng>.Instance.m_localPlayer.m_roleInfo.m_teamId == 0 || MonoSingleton<SceneMng>.Instance.m_localPlayer.m_roleInfo.m_teamId != role_info.m_teamId)
					{
						// An existing empty object is returned unchanged; a new empty object is
						// made only when there is none yet.
						if (mShowRoleName && emptyRoleCount < maxEmptyRoles && role_data.Owner == null)
						{
							role_data.Owner = Singleton<RoleEquipTable>.Instance.CreateRole(role_info, b_local_player);
							role_data.Owner.m_cachedTransform.parent = MonoSingleton<SceneMng>.Instance.m_normalRoot;
							role_data.Data = role_info;
							role_data.lastUpdateTime = server_time;
							emptyRoleCount++;
						}
						return (T)role_data.Owner;
					}
				}
				// Upgrading an empty object to full: it leaves the empty count and gets its shadow
				// enabled before fullRoleCount is raised below.
				if (role_data.Owner != null)
				{
					role_data.Owner.m_enableShadow = true;
					emptyRoleCount--;
				}
				fullRoleCount++;
			}
			// An object that is already full reaches this point with the counts unchanged and is
			// simply rebuilt from the new data.
			role_data.Owner = Singleton<RoleEquipTable>.Instance.BuildRole<T>((T)role_data.Owner, role_info, b_local_player);
			role_data.Owner.m_cachedTransform.parent = MonoSingleton<SceneMng>.Instance.m_normalRoot;
			role_data.Data = role_info;
			role_data.lastUpdateTime = server_time;
			role_data.Owner.idle(-1f, true);
			return (T)role_data.Owner;
		}

		/// <summary>
		/// Destroys the role's object along with its pet and angel and lowers the counter that
		/// matches the object's kind; the entry itself is removed only when delRole is true.
		/// Unknown ids are ignored.
		/// </summary>
		public void ReleaseRole(PackedDbId dbid, bool delRole)
		{
			if (m_mapSceneRole.ContainsKey(dbid))
			{
				RoleInfoSync role_data = m_mapSceneRole[dbid];
				if (role_data.Owner != null)
				{
					// isEmpty is read before the object is destroyed, so the counter lowered here
					// is the one SpawnRole raised for this object.
					if (role_data.Owner.isEmpty)
					{
						emptyRoleCount--;
					}
					else
					{
						fullRoleCount--;
					}
					if (role_data.Owner.m_pet != null)
					{
						Object.Destroy(role_data.Owner.m_pet.gameObject);
					}
					if (role_data.Owner.m_angel != null)
					{
						Object.Destroy(role_data.Owner.m_angel.gameObject);
					}
					Object.Destroy(role_data.Owner.gameObject);
					role_data.Owner = null;
				}
				if (delRole)
				{
					m_mapSceneRole.Remove(dbid);
				}
			}
		}

		/// <summary>
		/// Destroys every object, pet and angel and zeroes both counters, since no object remains.
		/// Entries and their data are kept unless clearRoleData is true, which also resets
		/// selectedRoleKey. pendingInfoRoleKey is cleared in both cases, so a waiting info panel
		/// will not open.
		/// </summary>
		public void ResetRoles(bool clearRoleData)
		{
			foreach (KeyValuePair<PackedDbId, RoleInfoSync> kvp in m_mapSceneRole)
			{
				RoleInfoSync role_data = kvp.Value;
				if (role_data.Owner != null)
				{
					if (role_data.Owner.m_pet != null)
					{
						Object.Destroy(role_data.Owner.m_pet.gameObject);
					}
					if (role_data.Owner.m_angel != null)
					{
						Object.Destroy(role_data.Owner.m_angel.gameObject);
					}
					Object.Destroy(role_data.Owner.gameObject);
					role_data.Owner = null;
				}
			}
			if (clearRoleData)
			{
				m_mapSceneRole.Clear();
				selectedRoleKey = (PackedDbId)0;
			}
			fullRoleCount = 0;
			emptyRoleCount = 0;
			pendingInfoRoleKey = (PackedDbId)0;
		}

		/// <summary>
		/// Periodic pass over all entries that enforces the caps and timeouts and keeps companions
		/// in step. The local role's object counts as full and gets its pet and angel when its data
		/// names one. Other objects are released, with the entry kept, when their last update is
		/// too old (ObserverLimit for teammates, MaxBatchSize for others). Non-teammate objects are
		/// also released when their kind's cap is already filled in this pass. Entries without an
		/// object that are older than FullRefreshTicks are deleted, unless the role is social or in
		/// the local team.
		/// </summary>
		public void RefreshVisibility(RoleData local_role_info, Vector3 local_pos, uint server_time)
		{
			// Full objects kept so far in this pass, the local one included; compared against
			// maxFullRoles.
			int other_role_count = 0;
			// Empty objects kept so far in this pass; compared against maxEmptyRoles.
			int other_role_toomany_count = 0;
			foreach (KeyValuePair<PackedDbId, RoleInfoSync> kvp in m_mapSceneRole)
			{
				PackedDbId dbid = kvp.Key;
				RoleInfoSync role_data = kvp.Value;
				if (dbid == local_role_info.m_dbid)
				{
					if (role_data.Owner != null)
					{
						// For the local role, companions depend on the ids in its online data, not
						// on keepCompanions.
						if (role_data.Owner.m_pet == null && role_data.Data.m_onlineData.getPetId() != 0)
						{
							Singleton<CompanionSpawner>.Instance.SpawnPet(role_data.Owner);
						}
						if (role_data.Owner.m_angel == null && role_data.Data.m_onlineData.getAngelId() != 0)
						{
							Singleton<CompanionSpawner>.Instance.SpawnAngel(role_data.Owner);
						}
						other_role_count++;
					}
				}
				else if (role_data.Owner != null)
				{
					// Teammates (same team id, and both in a team) are only timed out here; the
					// caps below do not release them.
					if (local_role_info.m_teamId == role_data.Data.m_teamId && local_role_info.isInTeam() && role_data.Data.isInTeam())
					{
						// With, say, ObserverLimit 100 and lastUpdateTime 900, the object is
						// released once server_time passes 1000.
						if (server_time - role_data.lastUpdateTime > AOIMng.ObserverLimit)
						{
							// The release keeps the entry, so the dictionary being enumerated does
							// not change; continue skips the counting below.
							ReleaseRole(dbid, false);
							continue;
						}
					}
					else
					{
						if (server_time - role_data.lastUpdateTime > AOIMng.MaxBatchSize)
						{
							ReleaseRole(dbid, false);
							continue;
						}
						if (role_data.Owner.isEmpty)
						{
							// Non-teammate empty objects are released when names are hidden or
							// when maxEmptyRoles of them are already kept; enumeration order
							// decides which ones stay.
							if (other_role_toomany_count >= maxEmptyRoles || mShowRoleName == false)
							{
								ReleaseRole(dbid, false);
								continue;
							}
						}
						else if (other_role_count >= maxFullRoles)
						{
							ReleaseRole(dbid, false);
							continue;
						}
					}
					// Kept objects are counted only after the release checks, so each cap applies
					// to the objects seen earlier in the pass.
					if (role_data.Owner.isEmpty)
					{
						other_role_toomany_count++;
					}
					else
					{
						// Full objects, teammates included, get missing companions spawned, or
						// existing ones destroyed and cleared, according to keepCompanions.
						if (keepCompanions)
						{
							if (role_data.Owner.m_pet == null)
							{
								Singleton<CompanionSpawner>.Instance.SpawnPet(role_data.Owner);
							}
							if (role_data.Owner.m_angel == null)
							{
								Singleton<CompanionSpawner>.Instance.SpawnAngel(role_data.Owner);
							}
						}
						else
						{
							if (role_data.Owner.m_pet != null)
							{
								Object.Destroy(role_data.Owner.m_pet.gameObject);
								role_data.Owner.m_pet = null;
							}
							if (role_data.Owner.m_angel != null)
							{
								Object.Destroy(role_data.Owner.m_angel.gameObject);
								role_data.Owner.m_angel = null;
							}
						}
						other_role_count++;
					}
				}
				else if (server_time - role_data.lastUpdateTime > AOIMng.FullRefreshTicks)
				{
					if (MonoSingleton<SocialMng>.Instance.isSocial(dbid))
					{
						continue;
					}
					if (local_role_info.m_teamId != 0 && local_role_info.m_teamId == role_data.Data.m_teamId)
					{
						continue;
					}
					m_listReleaseDbid.Add(dbid);
				}
			}
			// ReleaseRole(dbid, true) removes each gathered entry; clearing the list lets the next
			// pass start empty.
			foreach (PackedDbId dbid in m_listReleaseDbid)
			{
				ReleaseRole(dbid, true);
			}
			m_listReleaseDbid.Clear();
		}

		/// <summary>
		/// Reattaches shadows to every role object and its pet; angels are left untouched.
		/// </summary>
		public void AttachShadows()
		{
			foreach (KeyValuePair<PackedDbId, RoleInfoSync> kvp in m_mapSceneRole)
			{
				RoleInfoSync role_data = kvp.Value;
				if (role_data.Owner != null)
				{
					role_data.Owner.attachShadow();
					if (role_data.Owner.m_pet != null)
					{
						role_data.Owner.m_pet.attachShadow();
					}
				}
			}
		}

		/// <summary>
		/// Name from the stored data, or an empty string for an unknown id.
		/// </summary>
		public string GetRoleName(PackedDbId dbid)
		{
			if (m_mapSceneRole.ContainsKey(dbid))
			{
				return m_mapSceneRole[dbid].Data.m_name;
			}
			return string.Empty;
		}

		/// <summary>
		/// Linear scan by exact, case-sensitive name; returns the first match in dictionary order,
		/// or 0 when nothing matches.
		/// </summary>
		public PackedDbId FindRoleKeyByName(string name)
		{
			foreach (KeyValuePair<PackedDbId, RoleInfoSync> kvp in m_mapSceneRole)
			{
				if (kvp.Value.Data.m_name.Equals(name))
				{
					return kvp.Key;
				}
			}
			return (PackedDbId)0;
		}

		/// <summary>
		/// Level from the stored Data.m_lv, or 0 for an unknown id.
		/// </summary>
		public byte GetRoleLevel(PackedDbId dbid)
		{
			if (m_mapSceneRole.ContainsKey(dbid))
			{
				return m_mapSceneRole[dbid].Data.m_lv;
			}
			return 0;
		}

		/// <summary>
		/// Returns the entry's needsRefresh flag, which SpawnRole, OnRoleEquipInfo and
		/// OnRoleAppearanceInfo set; false for unknown ids.
		/// </summary>
		public bool HasRoleInfo(PackedDbId dbid)
		{
			if (m_mapSceneRole.ContainsKey(dbid))
			{
				return m_mapSceneRole[dbid].needsRefresh;
			}
			return false;
		}

		/// <summary>
		/// Returns the entry for dbid, first adding one that holds only the id if it is missing.
		/// Unless requestLastInfo is false, it also asks the server for the role's info. No request
		/// is made for id 0, before the local player exists, or for the local player itself, and
		/// requestRoleInfo throttles the requests that are made.
		/// </summary>
		public RoleInfoSync GetRoleEntry(PackedDbId dbid, bool requestLastInfo = true)
		{
			RoleInfoSync role_data;
			if (m_mapSceneRole.ContainsKey(dbid))
			{
				role_data = m_mapSceneRole[dbid];
			}
			else
			{
				RoleData role_info = new RoleData();
				role_info.m_dbid = dbid;
				role_data = new RoleInfoSync();
				role_data.Data = role_info;
				m_mapSceneRole.Add(role_info.m_dbid, role_data);
			}
			if (requestLastInfo &&
				dbid != (PackedDbId)0 &&
				MonoSingleton<SceneMng>.Instance.m_localPlayer != null &&
				dbid != MonoSingleton<SceneMng>.Instance.m_localPlayer.m_roleInfo.m_dbid)
			{
				requestRoleInfo(role_data);
			}
			return role_data;
		}

		/// <summary>
		/// Sends both the info request and the detail request only when more than AOIMng.MaxWeight
		/// has passed since the last request for this role. The time is recorded first, so repeated
		/// calls inside that window send nothing.
		/// </summary>
		private void requestRoleInfo(RoleInfoSync role_data)
		{
			if (GameTime.CurrentTime - role_data.lastEventTime > AOIMng.MaxWeight)
			{
				role_data.lastEventTime = GameTime.CurrentTime;
				MonoSingleton<NetMng>.Instance.m_tcpSession.Send(CommandCode.RoleInfoRequest, new object[] { role_data.Data.m_dbid });
				MonoSingleton<NetMng>.Instance.m_tcpSession.Send(CommandCode.RoleDetailRequest, new object[] { role_data.Data.m_dbid });
			}
		}

		/// <summary>
		/// Routes each server message to its handler; messages that arrive before the local player
		/// exists are dropped, because most handlers read it directly. Codes not listed are
		/// ignored.
		/// </summary>
		public void onNetProtocol(int sessionId, CommandCode code, object[] param)
		{
			if (MonoSingleton<SceneMng>.Instance.m_localPlayer == null)
			{
				return;
			}
			switch (code)
			{
				case CommandCode.RolePosition:
					this.OnRolePositionChanged(param);
					break;
				// RoleLeave goes to OnRoleTimeSynced, which shortens the role's timeout instead of
				// removing the role at once.
				case CommandCode.RoleLeave:
					this.OnRoleTimeSynced(param);
					break;
				case CommandCode.RoleFullInfo:
					this.OnRoleFullInfo(param);
					break;
				case CommandCode.RoleDetailInfo:
					this.OnRoleDetailInfo(param);
					break;
				case CommandCode.RoleEquipInfo:
					this.OnRoleEquipInfo(param);
					break;
				case CommandCode.RoleAppearanceInfo:
					this.OnRoleAppearanceInfo(param);
					break;
				case CommandCode.MoneyUpdate:
					OnMoneyUpdated(param);
					break;
				case CommandCode.RoleUpgrade:
					this.OnRoleUpgraded(param);
					break;
				case CommandCode.EquipSlotsUpdate:
					this.OnEquipSlotsUpdated(param);
					break;
				case CommandCode.CounterUpdate:
					this.OnCounterUpdated(param);
					break;
				case CommandCode.PointsUpdate:
					this.OnPointsUpdated(param);
					break;
				case CommandCode.PetChange:
					this.OnPetChanged(param);
					break;
				case CommandCode.EquipmentChange:
					this.OnEquipmentChanged(param);
					break;
				case CommandCode.StateChange:
					this.OnStateChanged(param);
					break;
				case CommandCode.ServerTimeUpdate:
					this.OnServerTimeUpdated(param);
					break;
				case CommandCode.AngelChange:
					this.OnAngelChanged(param);
					break;
			}
		}

		public void onLocalProtocol(ResultCode protocol, object[] param)
		{
		}

		/// <summary>
		/// param holds dbid, team id, x, y and z, a mode value and a level. The entry is fetched
		/// without requesting info, because the request at the end of this method has its own
		/// throttle and cap checks.
		/// </summary>
		public void OnRolePositionChanged(object[] param)
		{
			RoleInfoSync role_data = GetRoleEntry((PackedDbId)param[0], false);
			role_data.lastUpdateTime = MonoSingleton<NetMng>.Instance.CurServerTime32;
			role_data.Data.m_teamId = (ushort)param[1];
			role_data.Data.m_scene = MonoSingleton<SceneMng>.Instance.m_curSceneID;
			role_data.Data.m_pos = new Vector3((float)param[2], (float)param[3], (float)param[4]);
			role_data.SetFlags((Mode2)(ushort)param[5], (Mode2)255);
			role_data.SetLevel((byte)param[6]);
			if (role_data.Owner != null)
			{
				// Moves within SightRangeInner are animated with moveTo; targets beyond it are
				// jumped to with setPosition.
				if (GameTime.IsWithinDistance(role_data.Owner.m_cachedTransform.position, role_data.Data.m_pos, AOIMng.SightRangeInner))
				{
					role_data.Owner.moveTo(role_data.Data.m_pos);
				}
				else
				{
					role_data.Owner.setPosition(role_data.Data.m_pos);
				}
			}
			// While AccountStore reports loading, the data is stored but nothing is spawned or
			// requested.
			if (Singleton<AccountStore>.Instance.isLoading)
				return;
			// Spawns when there is no object yet but the entry is flagged needsRefresh, or when
			// the object is empty and could be upgraded; either way only within SightRange of an
			// active local player, and SpawnRole's caps still apply.
			if (role_data.Owner == null && role_data.needsRefresh ||
				role_data.Owner != null && role_data.Owner.isEmpty)
			{
				if (MonoSingleton<SceneMng>.Instance.m_localPlayerActive &&
					GameTime.IsWithinDistance(role_data.Data.m_pos, MonoSingleton<SceneMng>.Instance.m_localPlayer.m_cachedTransform.position, AOIMng.SightRange))
				{
					SpawnRole<Role>(role_data.Data, role_data.lastUpdateTime, false);
				}
			}
			// Info is requested only while a cap has room or the role is a teammate, so roles
			// beyond the caps cause no request traffic.
			if (fullRoleCount < maxFullRoles || mShowRoleName && emptyRoleCount < maxEmptyRoles ||
				MonoSingleton<SceneMng>.Instance.m_localPlayer.m_roleInfo.m_teamId != 0 &&
				MonoSingleton<SceneMng>.Instance.m_localPlayer.m_roleInfo.m_teamId == role_data.Data.m_teamId)
			{
				requestRoleInfo(role_data);
			}
		}

		/// <summary>
		/// Handles the leave message by backdating lastUpdateTime, so that RefreshVisibility
		/// releases the object once ObserverStep has passed. With a limit of 100, a step of 5 and a
		/// current time of 1000, lastUpdateTime becomes 905, and the object goes once server_time
		/// exceeds 1005. Unknown ids are ignored, and for the local player only a log line is
		/// written.
		/// </summary>
		public void OnRoleTimeSynced(object[] param)
		{
			PackedDbId dbid = (PackedDbId)param[0];
			RoleData local_role = MonoSingleton<SceneMng>.Instance.m_localPlayer.m_roleInfo;
			if (dbid == local_role.m_dbid)
			{
				Log.LogInfo(Rate.Role, StringTable.GetSelfLeaveSightTip());
				return;
			}
			if (!m_mapSceneRole.ContainsKey(dbid))
			{
				return;
			}
			RoleInfoSync role_data = m_mapSceneRole[dbid];
			// The limit matches the one RefreshVisibility uses for this kind of role:
			// ObserverLimit for teammates, MaxBatchSize for others.
			if (local_role.m_teamId == role_data.Data.m_teamId &&
				local_role.isInTeam() && role_data.Data.isInTeam())
			{
				role_data.lastUpdateTime = MonoSingleton<NetMng>.Instance.CurServerTime32 - AOIMng.ObserverLimit + AOIMng.ObserverStep;
			}
			else
			{
				role_data.lastUpdateTime = MonoSingleton<NetMng>.Instance.CurServerTime32 - AOIMng.MaxBatchSize + AOIMng.ObserverStep;
			}
		}

		/// <summary>
		/// param holds dbid, name, sex, mode bits, six equipment entries, level and camp. The entry
		/// is created if missing, and only a full object is rebuilt, so an empty object keeps its
		/// look until SpawnRole upgrades it.
		/// </summary>
		public void OnRoleFullInfo(object[] param)
		{
			PackedDbId dbid = (PackedDbId)param[0];
			RoleInfoSync role_data;
			if (m_mapSceneRole.ContainsKey(dbid))
			{
				role_data = m_mapSceneRole[dbid];
			}
			else
			{
				RoleData role_info = new RoleData();
				role_info.m_dbid = dbid;
				role_data = new RoleInfoSync();
				role_data.Data = role_info;
				m_mapSceneRole.Add(role_info.m_dbid, role_data);
			}
			role_data.Data.m_name = (string)param[1];
			role_data.Data.m_sex = (Pad)(byte)param[2];
			// Keeps the high byte of the current mode and ORs in the received value: mode 0x1200
			// with 0x0034 gives 0x1234.
			role_data.Data.m_mode = (Mode2)(((ushort)role_data.Data.m_mode & 0xFF00) | (ushort)param[3]);
			role_data.Data.m_eqPos[0] = (ItemInstance)param[4];
			role_data.Data.m_eqPos[1] = (ItemInstance)param[5];
			role_data.Data.m_eqPos[2] = (ItemInstance)param[6];
			role_data.Data.m_eqPos[3] = (ItemInstance)param[7];
			role_data.Data.m_eqPos[4] = (ItemInstance)param[8];
			role_data.Data.m_eqPos[5] = (ItemInstance)param[9];
			role_data.Data.m_lv = (byte)param[10];
			role_data.Data.m_onlineData.m_camp = (Weight)(byte)param[11];
			role_data.lastUpdateTime = MonoSingleton<NetMng>.Instance.CurServerTime32;
			if (role_data.Owner != null && !role_data.Owner.isEmpty)
			{
				role_data.Owner = Singleton<RoleEquipTable>.Instance.BuildRole<Role>(role_data.Owner, role_data.Data, true);
			}
			if (dbid == MonoSingleton<SceneMng>.Instance.m_localPlayer.m_roleInfo.m_dbid)
			{
				MonoSingleton<UIManager>.Instance.sendLocalMsg(ResultCode.RoleInfoChanged, new object[0]);
			}
		}

		/// <summary>
		/// Same fields as the full info, plus the scene id at index 2, with everything after the
		/// equipment shifted. Currencies, armed state and two times sit at 11 to 16, the level at
		/// 17 and the camp at 18. Indices 11 to 16 are read only for the local player.
		/// </summary>
		public void OnRoleDetailInfo(object[] param)
		{
			PackedDbId dbid = (PackedDbId)param[0];
			RoleInfoSync role_data;
			if (m_mapSceneRole.ContainsKey(dbid))
			{
				role_data = m_mapSceneRole[dbid];
			}
			else
			{
				RoleData role_info = new RoleData();
				role_info.m_dbid = dbid;
				role_data = new RoleInfoSync();
				role_data.Data = role_info;
				m_mapSceneRole.Add(role_info.m_dbid, role_data);
			}
			role_data.Data.m_name = (string)param[1];
			role_data.Data.m_scene = (ushort)param[2];
			role_data.Data.m_sex = (Pad)(byte)param[3];
			role_data.Data.m_mode = (Mode2)(((ushort)role_data.Data.m_mode & 0xFF00) | (ushort)param[4]);
			role_data.Data.m_eqPos[0] = (ItemInstance)param[5];
			role_data.Data.m_eqPos[1] = (ItemInstance)param[6];
			role_data.Data.m_eqPos[2] = (ItemInstance)param[7];
			role_data.Data.m_eqPos[3] = (ItemInstance)param[8];
			role_data.Data.m_eqPos[4] = (ItemInstance)param[9];
			role_data.Data.m_eqPos[5] = (ItemInstance)param[10];
			role_data.Data.m_lv = (byte)param[17];
			role_data.Data.m_onlineData.m_camp = (Weight)(byte)param[18];
			role_data.lastUpdateTime = MonoSingleton<NetMng>.Instance.CurServerTime32;
			if (role_data.Owner != null && !role_data.Owner.isEmpty)
			{
				role_data.Owner = Singleton<RoleEquipTable>.Instance.BuildRole<Role>(role_data.Owner, role_data.Data, true);
			}
			if (dbid == MonoSingleton<SceneMng>.Instance.m_localPlayer.m_roleInfo.m_dbid)
			{
				Singleton<BagManager>.Instance.Gold = (uint)param[11];
				Singleton<BagManager>.Instance.Silver = (uint)param[12];
				Singleton<BagManager>.Instance.Gem = (uint)param[13];
				role_data.Data.m_armed = (byte)param[14];
				// Both times pass through NetMng.amendWithTimeZone before they are stored, as in
				// OnServerTimeUpdated.
				role_data.Data.m_combatWarning = MonoSingleton<NetMng>.Instance.amendWithTimeZone((uint)param[15]);
				role_data.Data.m_combatErrTime = MonoSingleton<NetMng>.Instance.amendWithTimeZone((uint)param[16]);
				MonoSingleton<UIManager>.Instance.sendLocalMsg(ResultCode.RoleInfoChanged, new object[0]);
			}
		}

		/// <summary>
		/// Fills the online data of a known role (unknown ids are ignored) and marks the entry
		/// needsRefresh, so a later position message may spawn it. A full object is refreshed from
		/// the data. The method then notifies the team and self UI and, if this role is the one in
		/// pendingInfoRoleKey, opens UIRoleInfo with its data.
		/// </summary>
		public void OnRoleEquipInfo(object[] param)
		{
			PackedDbId dbid = (PackedDbId)param[0];
			if (!m_mapSceneRole.ContainsKey(dbid))
			{
				return;
			}
			RoleInfoSync role_data = m_mapSceneRole[dbid];
			role_data.Data.m_onlineData.m_flags = (Flags)(byte)param[1];
			role_data.Data.m_onlineData.m_camp = (Weight)(byte)param[2];
			role_data.Data.m_onlineData.m_title = (string)param[3];
			role_data.Data.m_onlineData.m_level = (byte)param[4];
			role_data.Data.m_onlineData.m_eqPos[0] = (ItemInstance)param[5];
			role_data.Data.m_onlineData.m_eqPos[1] = (ItemInstance)param[6];
			role_data.Data.m_onlineData.m_eqPos[2] = (ItemInstance)param[7];
			role_data.Data.m_onlineData.m_eqPos[3] = (ItemInstance)param[8];
			role_data.Data.m_onlineData.m_eqPos[4] = (ItemInstance)param[9];
			role_data.Data.m_onlineData.m_eqPos[5] = (ItemInstance)param[10];
			role_data.Data.m_onlineData.m_mountId = (Group)(byte)param[11];
			role_data.Data.m_onlineData.m_angelId = (byte)param[12];
			role_data.Data.m_onlineData.m_power = (uint)param[13];
			role_data.lastUpdateTime = MonoSingleton<NetMng>.Instance.CurServerTime32;
			role_data.needsRefresh = true;
			if (role_data.Owner != null && !role_data.Owner.isEmpty)
			{
				// Companions are spawned here only while the local player is active; otherwise
				// they are left to RefreshVisibility.
				if (MonoSingleton<SceneMng>.Instance.m_localPlayerActive)
				{
					Singleton<CompanionSpawner>.Instance.SpawnPet(role_data.Owner);
					Singleton<CompanionSpawner>.Instance.SpawnAngel(role_data.Owner);
				}
				role_data.Owner.updateRoleInfo(role_data.Data);
			}
			if (role_data.Data.m_teamId != 0 && role_data.Data.m_teamId == MonoSingleton<SceneMng>.Instance.m_localPlayer.m_roleInfo.m_teamId)
			{
				MonoSingleton<UIManager>.Instance.sendLocalMsg(ResultCode.TeamMemberChanged, new object[0]);
			}
			if (dbid == MonoSingleton<SceneMng>.Instance.m_localPlayer.m_roleInfo.m_dbid)
			{
				MonoSingleton<UIManager>.Instance.sendLocalMsg(ResultCode.RoleInfoChanged, new object[0]);
			}
			// The key is cleared before the panel is shown, so a later equipment message for the
			// same role does not reopen it.
			if (pendingInfoRoleKey == dbid)
			{
				pendingInfoRoleKey = (PackedDbId)0;
				IBaseUI<UIRoleInfo>.simpleShow(new object[] { role_data.Data });
			}
		}

		/// <summary>
		/// Fuller online-data update for a known role: flags, camp, level, title, money, points,
		/// counter and limit, seven slot values, six equipment entries, mount id and angel id. The
		/// level sits at index 3 and the title at 4, the reverse of the order in OnRoleEquipInfo.
		/// The refresh steps match OnRoleEquipInfo, without the team and pending-panel handling.
		/// </summary>
		public void OnRoleAppearanceInfo(object[] param)
		{
			PackedDbId dbid = (PackedDbId)param[0];
			if (!m_mapSceneRole.ContainsKey(dbid))
			{
				return;
			}
			RoleInfoSync role_data = m_mapSceneRole[dbid];
			role_data.Data.m_onlineData.m_flags = (Flags)(byte)param[1];
			role_data.Data.m_onlineData.m_camp = (Weight)(byte)param[2];
			role_data.Data.m_onlineData.m_level = (byte)param[3];
			role_data.Data.m_onlineData.m_title = (string)param[4];
			role_data.Data.m_onlineData.m_money = (uint)param[5];
			role_data.Data.m_onlineData.m_points = (uint)param[6];
			role_data.Data.m_onlineData.m_counter = (uint)param[7];
			role_data.Data.m_onlineData.m_counterLimit = (uint)param[8];
			role_data.Data.m_onlineData.m_equipSlot0 = (ushort)param[9];
			role_data.Data.m_onlineData.m_equipSlot1 = (ushort)param[10];
			role_data.Data.m_onlineData.m_equipSlot2 = (ushort)param[11];
			role_data.Data.m_onlineData.m_equipSlot3 = (ushort)param[12];
			role_data.Data.m_onlineData.m_equipSlot4 = (ushort)param[13];
			role_data.Data.m_onlineData.m_equipSlot5 = (ushort)param[14];
			role_data.Data.m_onlineData.m_equipSlot6 = (ushort)param[15];
			role_data.Data.m_onlineData.m_eqPos[0] = (ItemInstance)param[16];
			role_data.Data.m_onlineData.m_eqPos[1] = (ItemInstance)param[17];
			role_data.Data.m_onlineData.m_eqPos[2] = (ItemInstance)param[18];
			role_data.Data.m_onlineData.m_eqPos[3] = (ItemInstance)param[19];
			role_data.Data.m_onlineData.m_eqPos[4] = (ItemInstance)param[20];
			role_data.Data.m_onlineData.m_eqPos[5] = (ItemInstance)param[21];
			role_data.Data.m_onlineData.m_mountId = (Group)(byte)param[22];
			role_data.Data.m_onlineData.m_angelId = (byte)param[23];
			role_data.lastUpdateTime = MonoSingleton<NetMng>.Instance.CurServerTime32;
			role_data.needsRefresh = true;
			if (role_data.Owner != null && !role_data.Owner.isEmpty)
			{
				if (MonoSingleton<SceneMng>.Instance.m_localPlayerActive)
				{
					Singleton<CompanionSpawner>.Instance.SpawnPet(role_data.Owner);
					Singleton<CompanionSpawner>.Instance.SpawnAngel(role_data.Owner);
				}
				role_data.Owner.updateRoleInfo(role_data.Data);
			}
			if (dbid == MonoSingleton<SceneMng>.Instance.m_localPlayer.m_roleInfo.m_dbid)
			{
				MonoSingleton<UIManager>.Instance.sendLocalMsg(ResultCode.RoleInfoChanged, new object[0]);
			}
		}

		/// <summary>
		/// Applies to the local player only; param[0] is the new money value.
		/// </summary>
		public void OnMoneyUpdated(object[] param)
		{
			MonoSingleton<SceneMng>.Instance.m_localPlayer.m_roleInfo.m_onlineData.m_money = (uint)param[0];
			MonoSingleton<UIManager>.Instance.sendLocalMsg(ResultCode.RoleInfoChanged, new object[0]);
		}

		/// <summary>
		/// Sets the online level of a known role and plays the upgrade effect on its object. For
		/// the local player it also plays the sound, shows a tip, refreshes the UI, recounts
		/// learnable skills and requests the upgrade reward.
		/// </summary>
		public void OnRoleUpgraded(object[] param)
		{
			PackedDbId dbid = (PackedDbId)param[0];
			if (!m_mapSceneRole.ContainsKey(dbid))
			{
				return;
			}
			RoleInfoSync role_data = m_mapSceneRole[dbid];
			role_data.Data.m_onlineData.m_level = (byte)param[1];
			if (role_data.Owner != null)
			{
				role_data.Owner.playEffect(StringTable.GetUpgradeEffect(), -1f);
			}
			if (dbid == MonoSingleton<SceneMng>.Instance.m_localPlayer.m_roleInfo.m_dbid)
			{
				MonoSingleton<AudioMng>.Instance.playUISE(MonoSingleton<AudioMng>.Instance.m_acDefaultUpgrade);
				MonoSingleton<Text2DMng>.Instance.addText2DTipBottom(StringTable.GetUpgradeTip(), 28f);
				MonoSingleton<UIManager>.Instance.sendLocalMsg(ResultCode.RoleInfoChanged, new object[0]);
				Singleton<PlayerSkills>.Instance.RecountLearnableSkills();
				Singleton<ActivityRewards>.Instance.RequestUpgradeReward(true);
			}
		}

		/// <summary>
		/// The seven values in param map in order to m_equipSlot0 through m_equipSlot6 of the local
		/// player.
		/// </summary>
		public void OnEquipSlotsUpdated(object[] param)
		{
			MonoSingleton<SceneMng>.Instance.m_localPlayer.m_roleInfo.m_onlineData.m_equipSlot0 = (ushort)param[0];
			MonoSingleton<SceneMng>.Instance.m_localPlayer.m_roleInfo.m_onlineData.m_equipSlot1 = (ushort)param[1];
			MonoSingleton<SceneMng>.Instance.m_localPlayer.m_roleInfo.m_onlineData.m_equipSlot2 = (ushort)param[2];
			MonoSingleton<SceneMng>.Instance.m_localPlayer.m_roleInfo.m_onlineData.m_equipSlot3 = (ushort)param[3];
			MonoSingleton<SceneMng>.Instance.m_localPlayer.m_roleInfo.m_onlineData.m_equipSlot4 = (ushort)param[4];
			MonoSingleton<SceneMng>.Instance.m_localPlayer.m_roleInfo.m_onlineData.m_equipSlot5 = (ushort)param[5];
			MonoSingleton<SceneMng>.Instance.m_localPlayer.m_roleInfo.m_onlineData.m_equipSlot6 = (ushort)param[6];
			MonoSingleton<UIManager>.Instance.sendLocalMsg(ResultCode.RoleInfoChanged, new object[0]);
		}

		public void OnCounterUpdated(object[] param)
		{
			MonoSingleton<SceneMng>.Instance.m_localPlayer.m_roleInfo.m_onlineData.m_counter = (uint)param[0];
			MonoSingleton<SceneMng>.Instance.m_localPlayer.m_roleInfo.m_onlineData.m_counterLimit = (uint)param[1];
			MonoSingleton<UIManager>.Instance.sendLocalMsg(ResultCode.RoleInfoChanged, new object[0]);
		}

		/// <summary>
		/// Stores the local player's points and plays the effect on every update; the tip,
		/// formatted with the points and getPointsTotal(), appears only when points are above zero.
		/// </summary>
		public void OnPointsUpdated(object[] param)
		{
			MonoSingleton<SceneMng>.Instance.m_localPlayer.m_roleInfo.m_onlineData.m_points = (uint)param[0];
			MonoSingleton<UIManager>.Instance.sendLocalMsg(ResultCode.RoleInfoChanged, new object[0]);
			MonoSingleton<SceneMng>.Instance.m_localPlayer.playEffect(StringTable.GetPointsEffect(), -1f);
			if (MonoSingleton<SceneMng>.Instance.m_localPlayer.m_roleInfo.m_onlineData.m_points > 0)
			{
				MonoSingleton<Text2DMng>.Instance.addText2DTipBottom(string.Format(StringTable.GetPointsTipFormat(),
																	MonoSingleton<SceneMng>.Instance.m_localPlayer.m_roleInfo.m_onlineData.m_points,
																	MonoSingleton<SceneMng>.Instance.m_localPlayer.m_roleInfo.m_onlineData.getPointsTotal()),
															28f);
			}
		}

		/// <summary>
		/// Updates a known role's camp and rebuilds a full object. The pet is destroyed on both
		/// full and empty objects, so the next companion spawn creates it afresh, and the effect
		/// plays either way.
		/// </summary>
		public void OnPetChanged(object[] param)
		{
			PackedDbId dbid = (PackedDbId)param[0];
			if (!m_mapSceneRole.ContainsKey(dbid))
			{
				return;
			}
			RoleInfoSync role_data = m_mapSceneRole[dbid];
			role_data.Data.m_onlineData.m_camp = (Weight)(byte)param[1];
			if (role_data.Owner != null)
			{
				if (!role_data.Owner.isEmpty)
				{
					role_data.Owner = Singleton<RoleEquipTable>.Instance.BuildRole<Role>(role_data.Owner, role_data.Data, true);
				}
				if (role_data.Owner.m_pet != null)
				{
					Object.Destroy(role_data.Owner.m_pet.gameObject);
					role_data.Owner.m_pet = null;
				}
				role_data.Owner.playEffect(StringTable.GetUpgradeEffect(), -1f);
			}
			if (dbid == MonoSingleton<SceneMng>.Instance.m_localPlayer.m_roleInfo.m_dbid)
			{
				MonoSingleton<AudioMng>.Instance.playUISE(MonoSingleton<AudioMng>.Instance.m_acDefaultUpgrade);
				MonoSingleton<Text2DMng>.Instance.addText2DTipBottom(StringTable.GetPetChangeTip(), 28f);
				MonoSingleton<UIManager>.Instance.sendLocalMsg(ResultCode.RoleInfoChanged, new object[0]);
			}
		}

		/// <summary>
		/// param[1] is the mount id and param[2] an item; the mount id, cast to byte, also serves
		/// as the m_eqPos index, and Group.None stores no item. The pet is then destroyed so that
		/// it can be spawned again.
		/// </summary>
		public void OnEquipmentChanged(object[] param)
		{
			PackedDbId dbid = (PackedDbId)param[0];
			if (!m_mapSceneRole.ContainsKey(dbid))
			{
				return;
			}
			RoleInfoSync role_data = m_mapSceneRole[dbid];
			role_data.Data.m_onlineData.m_mountId = (Group)(byte)param[1];
			if (role_data.Data.m_onlineData.m_mountId != Group.None)
			{
				role_data.Data.m_onlineData.m_eqPos[(byte)role_data.Data.m_onlineData.m_mountId] = (ItemInstance)param[2];
			}
			if (role_data.Owner != null)
			{
				if (role_data.Owner.m_pet != null)
				{
					Object.Destroy(role_data.Owner.m_pet.gameObject);
					role_data.Owner.m_pet = null;
				}
				role_data.Owner.playEffect(StringTable.GetEquipChangeEffect(), -1f);
			}
			if (dbid == MonoSingleton<SceneMng>.Instance.m_localPlayer.m_roleInfo.m_dbid)
			{
				MonoSingleton<UIManager>.Instance.sendLocalMsg(ResultCode.RoleInfoChanged, new object[0]);
			}
		}

		/// <summary>
		/// Stores the local player's armed state and refreshes the UI.
		/// </summary>
		public void OnStateChanged(object[] param)
		{
			MonoSingleton<SceneMng>.Instance.m_localPlayer.m_roleInfo.m_armed = (byte)param[0];
			MonoSingleton<UIManager>.Instance.sendLocalMsg(ResultCode.RoleInfoChanged, new object[0]);
		}

		/// <summary>
		/// param[0] picks which local-player field param[1] fills: error time, warning time, or a
		/// stage kind with its time, all adjusted for time zone. For BossAchieve, the raw value is
		/// truncated to a byte count and passed with the level to InterpolateReward, and a nonzero
		/// reward posts a system chat line. Other kinds change nothing, but the UI refresh is still
		/// sent.
		/// </summary>
		public void OnServerTimeUpdated(object[] param)
		{
			RoleData local_role = MonoSingleton<SceneMng>.Instance.m_localPlayer.m_roleInfo;
			ushort time_kind = (ushort)param[0];
			uint raw_time = (uint)param[1];
			uint amended_time = MonoSingleton<NetMng>.Instance.amendWithTimeZone(raw_time);
			switch ((Frame)time_kind)
			{
				case Frame.ErrorTime:
					local_role.m_combatErrTime = amended_time;
					break;
				case Frame.WarningTime:
					local_role.m_combatWarning = amended_time;
					break;
				case Frame.StageOne:
				case Frame.StageTwo:
				case Frame.StageThree:
					local_role.m_frameKind = (Frame)time_kind;
					local_role.m_frameTime = amended_time;
					break;
				case Frame.BossAchieve:
					local_role.m_bossAchieveCount = (byte)raw_time;
					ushort reward_count = Singleton<ActivityRewards>.Instance.InterpolateReward(local_role.m_onlineData.m_level, local_role.m_bossAchieveCount);
					if (reward_count > 0)
					{
						Singleton<ChatMng>.Instance.AddLocalMessage(ChatChannelText.ChatChannel.System, string.Format(StringTable.GetBossRewardFormat(), reward_count));
					}
					break;
			}
			MonoSingleton<UIManager>.Instance.sendLocalMsg(ResultCode.RoleInfoChanged, new object[0]);
		}

		/// <summary>
		/// Stores a known role's new angel id and destroys its current angel so that the next spawn
		/// uses the new id. It then plays the effect, and notifies the UI when the role is the
		/// local player.
		/// </summary>
		public void OnAngelChanged(object[] param)
		{
			PackedDbId dbid = (PackedDbId)param[0];
			if (!m_mapSceneRole.ContainsKey(dbid))
			{
				return;
			}
			RoleInfoSync role_data = m_mapSceneRole[dbid];
			role_data.Data.m_onlineData.m_angelId = (byte)param[1];
			if (role_data.Owner != null)
			{
				if (role_data.Owner.m_angel != null)
				{
					Object.Destroy(role_data.Owner.m_angel.gameObject);
					role_data.Owner.m_angel = null;
				}
				role_data.Owner.playEffect(StringTable.GetUpgradeEffect(), -1f);
			}
			if (dbid == MonoSingleton<SceneMng>.Instance.m_localPlayer.m_roleInfo.m_dbid)
			{
				MonoSingleton<UIManager>.Instance.sendLocalMsg(ResultCode.RoleInfoChanged, new object[0]);
			}
		}
	}
}
