/*
 * Keeps default equipment tables, loaded from CSV text, and turns a role's equipped items into a
 * combined skinned model. ResolveEquipIds maps each slot to a model ID: the item's template when
 * there is one, else the stage default for the role's sex. BuildRole and CreateModel look those
 * IDs up as ModelData rows and pass mesh and material names to ModelLoader.CombineSkinnedModel.
 * The Load methods must run before any resolve call, or the fallbacks stay zero.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Game;
using App.Codecs;
using App.Net;

namespace App.PetPlacement
{
	public class RoleEquipTable : Singleton<RoleEquipTable>
	{
		/// <summary>
		/// Six values from the first data row of the stat table. secondaryStats holds the second
		/// row.
		/// </summary>
		public ushort[] primaryStats = new ushort[6];

		public ushort[] secondaryStats = new ushort[6];

		/// <summary>
		/// Default model IDs as [stage - 1, slot]: 10 stages by 6 slots. The Second table serves
		/// sex Pad.a and the First table every other sex.
		/// </summary>
		public ushort[,] equipIdsFirst = new ushort[10, 6];

		public ushort[,] equipIdsSecond = new ushort[10, 6];

		/// <summary>
		/// Skips a header line and reads two comma-separated rows. Column 0 of each row is ignored,
		/// and columns 1 to 6 pass through GameTime.F and are cast to ushort. For example, a row
		/// "x,10,20,30,40,50,60" gives {10,20,30,40,50,60}. A null reader does nothing, and the
		/// reader is closed afterward.
		/// </summary>
		public void LoadStatTable(StringReader reader)
		{
			if (reader != null)
			{
				reader.ReadLine();
				string text = reader.ReadLine();
				char[] separator = new char[]
				{
					','
				};
				string[] tInput = text.Split(separator);
				string text2 = reader.ReadLine();
				char[] separator2 = new char[]
				{
					','
				};
				string[] tInput2 = text2.Split(separator2);
				// Writes index (int)group for each Group value from Group.a while its byte value
				// stays below 6.
				for (Group group = Group.a; (byte)group < 6; group++)
				{
					this.primaryStats[(int)group] = ((ushort)GameTime.F(tInput[(int)group + 1]));
					this.secondaryStats[(int)group] = ((ushort)GameTime.F(tInput2[(int)group + 1]));
				}
				reader.Close();
			}
		}

		/// <summary>
		/// After one header line, reads one row per Weight from Weight.a while its byte value is at
		/// most 10. Each row needs at least 13 fields: columns 1 to 6 fill equipIdsFirst and
		/// columns 7 to 12 fill equipIdsSecond.
		/// </summary>
		public void LoadEquipTable(StringReader reader)
		{
			if (reader != null)
			{
				reader.ReadLine();
				Weight weight = Weight.a;
				while ((byte)weight <= 10)
				{
					string text = reader.ReadLine();
					char[] separator = new char[]
					{
						','
					};
					string[] tInput = text.Split(separator);
					// Weight values are 1-based here, so weight 1 fills row 0 and weight 10 fills
					// row 9.
					int num = (byte)weight - 1;
					this.equipIdsFirst[num, 0] = ((ushort)GameTime.F(tInput[1]));
					this.equipIdsFirst[num, 1] = ((ushort)GameTime.F(tInput[2]));
					this.equipIdsFirst[num, 2] = ((ushort)GameTime.F(tInput[3]));
					this.equipIdsFirst[num, 3] = ((ushort)GameTime.F(tInput[4]));
					this.equipIdsFirst[num, 4] = ((ushort)GameTime.F(tInput[5]));
					this.equipIdsFirst[num, 5] = ((ushort)GameTime.F(tInput[6]));
					this.equipIdsSecond[num, 0] = ((ushort)GameTime.F(tInput[7]));
					this.equipIdsSecond[num, 1] = ((ushort)GameTime.F(tInput[8]));
					this.equipIdsSecond[num, 2] = ((ushort)GameTime.F(tInput[9]));
					this.equipIdsSecond[num, 3] = ((ushort)GameTime.F(tInput[10]));
					this.equipIdsSecond[num, 4] = ((ushort)GameTime.F(tInput[11]));
					this.equipIdsSecond[num, 5] = ((ushort)GameTime.F(tInput[12]));
					weight++;
				}
				reader.Close();
			}
		}

		/// <summary>
		/// Returns one model ID per item. A nonzero item ID with a known ItemTemplate yields
		/// template.C. Anything else falls back to the stage default for the slot. stage must have
		/// a byte value from 1 to 10, and items may hold at most 6 entries. Example: sex Pad.a,
		/// stage 3, empty slot 2 gives equipIdsSecond[2, 2].
		/// </summary>
		public ushort[] ResolveEquipIds(ItemInstance[] items, Pad sex, Weight stage)
		{
			int num = items.Length;
			ushort[] array = new ushort[num];
			for (int i = 0; i < num; i++)
			{
				ushort itemId = items[i].aaa;
				if (itemId != 0)
				{
					ItemTemplate template = Singleton<TableLoader>.Instance.GetRow<ItemTemplate>(itemId);
					if (template != null)
					{
						array[i] = template.C;
						continue;
					}
				}
				if (sex == Pad.a)
				{
					array[i] = this.equipIdsSecond[(byte)stage - 1, i];
				}
				else
				{
					array[i] = this.equipIdsFirst[(byte)stage - 1, i];
				}
			}
			return array;
		}

		/// <summary>
		/// Reuses role when given, or else creates a GameObject named data.alp with a new T. The
		/// mesh is rebuilt only when isSameEquips reports a difference. Position, facing angle and
		/// role info are applied after that.
		/// </summary>
		public T BuildRole<T>(T role, RoleData data, bool keepPosition) where T : Role
		{
			GameObject gameObject = null;
			if (role != null)
			{
				gameObject = role.gameObject;
			}
			else
			{
				gameObject = new GameObject(data.alp);
				role = gameObject.AddComponent<T>();
			}
			// A change of sex destroys the old base model. CombineSkinnedModel then instantiates a
			// new base from the bundle that matches the new sex.
			if (role.m_modelSex != data.alv)
			{
				role.m_modelSex = data.alv;
				if (role.m_baseModel != null)
				{
					UnityEngine.Object.Destroy(role.m_baseModel);
					role.m_baseModel = null;
				}
				role.m_roleInfo = null;
			}
			if (!role.isSameEquips(data))
			{
				role.m_modelStage = data.amf.ako;
				ushort[] array = this.ResolveEquipIds(data.ame, data.alv, data.amf.ako);
				List<string> list = new List<string>();
				List<string> list2 = new List<string>();
				int i = 0;
				int num = array.Length;
				while (i < num)
				{
					// Each slot is cleared first. m_modelEquips[i] is set again only when a
					// ModelData row exists, and the old effect object is always destroyed.
					role.m_modelEquips[i] = 0;
					if (role.m_modelEffects[i] != null)
					{
						UnityEngine.Object.Destroy(role.m_modelEffects[i]);
						role.m_modelEffects[i] = null;
					}
					ushort modelId = array[i];
					if (modelId != 0)
					{
						ModelData modelData = Singleton<TableLoader>.Instance.GetRow<ModelData>(modelId);
						if (modelData != null)
						{
							list.Add(modelData.a);
							list2.Add(modelData.B);
							role.m_modelEquips[i] = data.ame[i].aaa;
						}
					}
					// Effect objects follow the item template's aph name, not the model ID. An
					// item can therefore carry an effect even when it used the fallback model.
					ushort itemId = data.ame[i].aaa;
					if (itemId != 0)
					{
						ItemTemplate template = Singleton<TableLoader>.Instance.GetRow<ItemTemplate>(itemId);
						if (template != null && !string.IsNullOrEmpty(template.aph))
						{
							role.m_modelEffects[i] = Singleton<ModelLoader>.Instance.LoadModelFromResource(WWWResourceMng.c, template.aph, string.Empty);
							if (role.m_modelEffects[i] != null)
							{
								Transform transform = role.m_modelEffects[i].transform;
								transform.parent = role.m_cachedTransform;
								transform.localPosition = Vector3.zero;
								transform.localRotation = Quaternion.identity;
								transform.localScale = Vector3.one;
							}
						}
					}
					i++;
				}
				// Detaching from the parent and forcing the object active makes the whole
				// hierarchy active. GetComponentsInChildren inside CombineSkinnedModel skips
				// inactive Transforms and would otherwise miss bones. The parent and the active
				// state are restored at the end.
				Transform parent = role.m_cachedTransform.parent;
				role.m_cachedTransform.parent = null;
				bool activeSelf = role.gameObject.activeSelf;
				role.gameObject.SetActive(true);
				AssetBundle bundle = MonoSingleton<WWWResourceMng>.Instance.getRes((data.alv == Pad.a) ? WWWResourceMng.B : WWWResourceMng.b).A;
				role.m_baseModel = Singleton<ModelLoader>.Instance.CombineSkinnedModel(role.m_baseModel, bundle, list.ToArray(), list2.ToArray());
				Transform transform2 = role.m_baseModel.transform;
				transform2.parent = role.m_cachedTransform;
				transform2.localPosition = Vector3.zero;
				transform2.localRotation = Quaternion.identity;
				transform2.localScale = Vector3.one;
				// modelsChanged runs while the object is still active and detached, before the
				// state is restored.
				role.modelsChanged();
				role.gameObject.SetActive(activeSelf);
				role.m_cachedTransform.parent = parent;
			}
			// With keepPosition true, the role keeps its current transform and only its info is
			// refreshed.
			if (!keepPosition)
			{
				role.setPosition(data.alr);
				role.setFaceAngle(data.als);
			}
			role.updateRoleInfo(data);
			return role;
		}

		/// <summary>
		/// Creates a bare Role with shadow off and no equipment model. modelsChanged is called
		/// without any mesh being combined.
		/// </summary>
		public Role CreateRole(RoleData data, bool keepPosition)
		{
			GameObject gameObject = new GameObject(data.alp);
			Role role = gameObject.AddComponent<Role>();
			role.m_enableShadow = false;
			role.modelsChanged();
			if (!keepPosition)
			{
				role.setPosition(data.alr);
				role.setFaceAngle(data.als);
			}
			role.updateRoleInfo(data);
			return role;
		}

		/// <summary>
		/// Builds a standalone combined model from the same resolved IDs as BuildRole. It passes a
		/// null base, so a fresh base is instantiated, and it skips effects and role state.
		/// </summary>
		public GameObject CreateModel(RoleData data)
		{
			ushort[] array = this.ResolveEquipIds(data.ame, data.alv, data.amf.ako);
			int num = array.Length;
			List<string> list = new List<string>();
			List<string> list_ = new List<string>();
			for (int i = 0; i < num; i++)
			{
				ushort modelId = array[i];
				if (modelId != 0)
				{
					ModelData modelData = Singleton<TableLoader>.Instance.GetRow<ModelData>(modelId);
					if (modelData != null)
					{
						list.Add(modelData.a);
						list_.Add(modelData.B);
					}
				}
			}
			AssetBundle bundle = MonoSingleton<WWWResourceMng>.Instance.getRes((data.alv == Pad.a) ? WWWResourceMng.B : WWWResourceMng.b).A;
			return Singleton<ModelLoader>.Instance.CombineSkinnedModel(null, bundle, list.ToArray(), list_.ToArray());
		}
	}
}
