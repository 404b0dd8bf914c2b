/*
 * Tracks scene NPCs as entries keyed by template id, each holding spawn data and possibly a live
 * Npc model. LoadSceneNpcs seeds data-only entries from the scene config, and network refresh
 * messages create, restate or drop entries. UpdateNpcVisibility, given the viewer position and a
 * time value, spawns models for walking or running entries that come within sight range. It also
 * despawns models that have stayed out of range long enough, saving their position first. The
 * constructor subscribes the manager to both local and network events.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Game;
using App.PetPlacement;
using App.Net;
using App.Display;
using StringResources;

namespace App.Codecs
{
	public class SceneNpcManager : Singleton<SceneNpcManager>, IProtocolHandler
	{
		public readonly string[] DisplayNames = new string[]
		{
			StringTable.GetString1157(),
			StringTable.GetString1157(),
			StringTable.GetString1157(),
			StringTable.GetString1157(),
			StringTable.GetString1157(),
			StringTable.GetString1157(),
			StringTable.GetString1157()
		};


		public readonly string[] EffectNames = new string[]
		{
			StringTable.GetString828(),
			StringTable.GetString826(),
			StringTable.GetString827(),
			StringTable.GetString824(),
			StringTable.GetString825(),
			StringTable.GetString823(),
			StringTable.GetString828()
		};


		public readonly string[] StateLabels = new string[]
		{
			string.Empty,
			StringTable.GetString1158(),
			StringTable.GetString1159(),
			StringTable.GetString1160(),
			StringTable.GetString1160(),
			StringTable.GetString1160(),
			StringTable.GetString1160()
		};


		public readonly string[] StateTags = new string[]
		{
			string.Empty,
			StringTable.GetString1161(),
			StringTable.GetString1162(),
			StringTable.GetString1163(),
			StringTable.GetString1164(),
			StringTable.GetString1165(),
			StringTable.GetString1166()
		};

		/// <summary>
		/// Registering with both managers is what routes local results to onLocalProtocol and
		/// network commands to onNetProtocol.
		/// </summary>
		public SceneNpcManager()
		{
			MonoSingleton<UIManager>.Instance.regeditLocalEvent(this);
			MonoSingleton<NetMng>.Instance.regeditNetEvent(this);
		}

		/// <summary>
		/// The entry is created or updated with A before any table lookup, so a failed mission,
		/// model or bundle lookup returns null but still leaves a data-only entry. On success the
		/// model gets its info, height, animations, position, facing and uniform scale,
		/// LastActiveTime becomes a, and it starts idling.
		/// </summary>
		public Npc SpawnNpc(NpcInfo A, uint a)
		{
			NpcEntry r;
			if (this.m_mapSceneNpc.ContainsKey(A.Template.Id))
			{
				r = this.m_mapSceneNpc[A.Template.Id];
				r.SpawnData = A;
			}
			else
			{
				r = new NpcEntry();
				r.SpawnData = A;
				this.m_mapSceneNpc.Add(A.Template.Id, r);
			}
			MissionTemplate x = Singleton<TableLoader>.Instance.GetRow<MissionTemplate>(A.Template.Id);
			if (x != null)
			{
				ModelData w = Singleton<TableLoader>.Instance.GetRow<ModelData>(x.ModelId);
				if (w != null)
				{
					AssetBundle assetBundle = MonoSingleton<WWWResourceMng>.Instance.loadResBackstage(w.BundlePath, w.BundleKey);
					if (assetBundle != null)
					{
						GameObject gameObject = Singleton<ModelLoader>.Instance.LoadModelFromBundle(assetBundle, w.MainAssetName, w.SubAssetName);
						// A model that fails to load is logged and replaced by an empty object, so
						// an Npc component is still created.
						if (gameObject == null)
						{
							Log.LogInfo(Rate.Warning, string.Format(StringTable.GetString1167(), w.BundlePath, w.MainAssetName));
							gameObject = new GameObject(StringTable.GetString1168());
						}
						r.NpcComponent = gameObject.AddComponent<Npc>();
						r.NpcComponent.m_cachedTransform.parent = MonoSingleton<SceneMng>.Instance.m_normalRoot;
						r.NpcComponent.m_npcInfo = A;
						r.NpcComponent.m_fixHeight = (float)w.GetFixHeight();
						r.NpcComponent.refreshNpcInfo();
						r.NpcComponent.importModelAni(x.ModelId);
						r.NpcComponent.setPosition(A.Position);
						r.NpcComponent.setFaceAngle(A.FaceAngle);
						r.NpcComponent.m_cachedTransform.localScale = new Vector3(w.Scale, w.Scale, w.Scale);
						r.LastActiveTime = a;
						r.NpcComponent.idle(-1f, false);
						return r.NpcComponent;
					}
				}
			}
			return null;
		}

		public NpcEntry GetNpc(ushort A)
		{
			if (this.m_mapSceneNpc.ContainsKey(A))
			{
				return this.m_mapSceneNpc[A];
			}
			return null;
		}

		/// <summary>
		/// All live models are destroyed and the map emptied first. Dictionary.Add then throws if
		/// the scene lists the same template id twice. The scene row must exist. No model is
		/// spawned here.
		/// </summary>
		public void LoadSceneNpcs(ushort A)
		{
			this.ClearNpcs(true);
			SceneConfig f = Singleton<TableLoader>.Instance.GetRow<SceneConfig>(A);
			List<MissionTemplate> npcs = f.Npcs;
			using (List<MissionTemplate>.Enumerator enumerator = npcs.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					MissionTemplate x = enumerator.Current;
					NpcEntry r = new NpcEntry();
					r.SpawnData = new NpcInfo();
					r.SpawnData.Template = x;
					r.SpawnData.Position = x.Position;
					r.SpawnData.FaceAngle = x.FaceAngle;
					this.m_mapSceneNpc.Add(x.Id, r);
				}
			}
		}

		/// <summary>
		/// With a true the entry is dropped as well; with false it stays as data only and can be
		/// spawned again.
		/// </summary>
		public void RemoveNpc(ushort A, bool a)
		{
			if (this.m_mapSceneNpc.ContainsKey(A))
			{
				NpcEntry r = this.m_mapSceneNpc[A];
				if (r.NpcComponent != null)
				{
					UnityEngine.Object.Destroy(r.NpcComponent.gameObject);
					r.NpcComponent = null;
				}
				if (a)
				{
					this.m_mapSceneNpc.Remove(A);
				}
			}
		}

		public void ClearNpcs(bool A)
		{
			foreach (KeyValuePair<ushort, NpcEntry> keyValuePair in this.m_mapSceneNpc)
			{
				NpcEntry value = keyValuePair.Value;
				if (value.NpcComponent != null)
				{
					UnityEngine.Object.Destroy(value.NpcComponent.gameObject);
					value.NpcComponent = null;
				}
			}
			if (A)
			{
				this.m_mapSceneNpc.Clear();
			}
		}

		/// <summary>
		/// For an entry with a model, being inside SightRange of a sets LastActiveTime to B.
		/// Outside that range, once B minus LastActiveTime exceeds MaxBatchSize, position and yaw
		/// are saved and the model is destroyed. The subtraction is unsigned, so a B below
		/// LastActiveTime wraps to a large value. An entry without a model respawns only in Walk or
		/// Run state and only when its stored position is in range.
		/// </summary>
		public void UpdateNpcVisibility(RoleData A, Vector3 a, uint B)
		{
			foreach (KeyValuePair<ushort, NpcEntry> keyValuePair in this.m_mapSceneNpc)
			{
				NpcEntry value = keyValuePair.Value;
				if (value.NpcComponent != null)
				{
					if (!GameTime.IsInRange(value.NpcComponent.m_cachedTransform.position, a, AOIMng.SightRange))
					{
						if (B - value.LastActiveTime > AOIMng.MaxBatchSize)
						{
							value.SpawnData.Position = value.NpcComponent.m_cachedTransform.position;
							value.SpawnData.FaceAngle = value.NpcComponent.m_cachedTransform.rotation.eulerAngles.y;
							UnityEngine.Object.Destroy(value.NpcComponent.gameObject);
							value.NpcComponent = null;
						}
					}
					else
					{
						value.LastActiveTime = B;
					}
				}
				else if (value.SpawnData.State == Tap.Walk || value.SpawnData.State == Tap.Run)
				{
					if (GameTime.IsInRange(value.SpawnData.Position, a, AOIMng.SightRange))
					{
						this.SpawnNpc(value.SpawnData, B);
					}
				}
			}
			// Queued ids are removed after the scan, because removing them during the dictionary
			// loop would invalidate its enumerator.
			foreach (ushort a2 in this.m_listReleaseDbid)
			{
				this.RemoveNpc(a2, true);
			}
			this.m_listReleaseDbid.Clear();
		}

		public void AttachShadows()
		{
			foreach (KeyValuePair<ushort, NpcEntry> keyValuePair in this.m_mapSceneNpc)
			{
				NpcEntry value = keyValuePair.Value;
				if (value.NpcComponent != null)
				{
					value.NpcComponent.attachShadow();
				}
			}
		}

		/// <summary>
		/// With a false this is a plain lookup. With a true, a missing id is built from its mission
		/// row as an Idle entry with no position and no model. It returns null if that row is
		/// absent.
		/// </summary>
		public NpcEntry GetOrCreateNpc(ushort A, bool a = false)
		{
			if (this.m_mapSceneNpc.ContainsKey(A))
			{
				return this.m_mapSceneNpc[A];
			}
			if (a)
			{
				MissionTemplate x = Singleton<TableLoader>.Instance.GetRow<MissionTemplate>(A);
				if (x != null)
				{
					NpcInfo r = new NpcInfo();
					r.Template = x;
					r.State = Tap.Idle;
					NpcEntry r2 = new NpcEntry();
					r2.SpawnData = r;
					this.m_mapSceneNpc.Add(r.Template.Id, r2);
					return r2;
				}
			}
			return null;
		}

		public void onNetProtocol(int A, CommandCode a, object[] B)
		{
			CommandCode m = a;
			if (m == CommandCode.DynamicRefresh)
			{
				this.recvDynamicRefreshNpc(B);
			}
		}

		/// <summary>
		/// Any of the three refresh results re-reads info on every live model; other codes are
		/// ignored.
		/// </summary>
		public void onLocalProtocol(ResultCode A, object[] a)
		{
			switch (A)
			{
			case ResultCode.Refresh:
			case ResultCode.RefreshAlt:
			case ResultCode.RefreshAll:
				foreach (KeyValuePair<ushort, NpcEntry> keyValuePair in this.m_mapSceneNpc)
				{
					NpcEntry value = keyValuePair.Value;
					if (value.NpcComponent != null)
					{
						value.NpcComponent.refreshNpcInfo();
					}
				}
				break;
			default:
				return;
			}
		}

		/// <summary>
		/// The payload is [0] ushort template id, [1] byte state, [2] ushort scene id and [3..5]
		/// float x, y, z. Unboxing needs these exact types or throws InvalidCastException. The
		/// mission row itself receives the new scene and position.
		/// </summary>
		private void recvDynamicRefreshNpc(object[] A)
		{
			ushort ushortValue = (ushort)A[0];
			Tap b = (Tap)(byte)A[1];
			ushort ushortValue2 = (ushort)A[2];
			float floatValue = (float)A[3];
			float floatValue2 = (float)A[4];
			float floatValue3 = (float)A[5];
			MissionTemplate x = Singleton<TableLoader>.Instance.GetRow<MissionTemplate>(ushortValue);
			if (x != null)
			{
				x.SceneId = ushortValue2;
				x.Position = new Vector3(floatValue, floatValue2, floatValue3);
				// State 0, or a scene other than the current one, drops the entry. Otherwise the
				// entry is created if needed, gets the new stored position and takes the state,
				// which refreshes a live model only on change.
				if ((byte)b == 0 || ushortValue2 != MonoSingleton<SceneMng>.Instance.m_curSceneID)
				{
					this.RemoveNpc(ushortValue, true);
				}
				else
				{
					NpcEntry r = this.GetOrCreateNpc(ushortValue, true);
					if (r != null)
					{
						r.SpawnData.Position = x.Position;
						r.SetState(b);
					}
				}
			}
		}

		/// <summary>
		/// Keyed by template id; an entry may lack a component while it is out of sight or not yet
		/// spawned.
		/// </summary>
		protected Dictionary<ushort, NpcEntry> m_mapSceneNpc = new Dictionary<ushort, NpcEntry>();

		protected List<ushort> m_listReleaseDbid = new List<ushort>();
	}
}
