/*
 * Builds GameObjects from asset bundles. Resources are found through WWWResourceMng, either by
 * resource name or from a bundle the caller already holds. Single models are instantiated and can
 * get one material swapped in. Skinned parts are merged into one base model's SkinnedMeshRenderer,
 * with one mesh and material per part and bones matched by name. Missing assets are logged at
 * Rate.C and skipped, not thrown.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Game;
using App.Display;
using StringResources;

namespace App.PetPlacement
{
	public class ModelLoader : Singleton<ModelLoader>
	{
		/// <summary>
		/// Returns null when WWWResourceMng has no resource under this name; otherwise the result
		/// comes from LoadModelFromBundle.
		/// </summary>
		public GameObject LoadModelFromResource(string resourceName, string modelName, string materialName)
		{
			LoadedResource resource = MonoSingleton<WWWResourceMng>.Instance.getRes(resourceName);
			if (resource != null)
			{
				return this.LoadModelFromBundle(resource.Bundle, modelName, materialName);
			}
			return null;
		}

		/// <summary>
		/// An empty modelName returns null before the bundle is read. A missing material, or a
		/// model with no Renderer, is only logged, and the bare instance is still returned. Only
		/// the first Renderer that GetComponentInChildren finds gets the material.
		/// </summary>
		public GameObject LoadModelFromBundle(AssetBundle bundle, string modelName, string materialName = "")
		{
			if (string.IsNullOrEmpty(modelName))
			{
				return null;
			}
			UnityEngine.Object @object = bundle.Load(modelName, typeof(GameObject));
			if (@object == null)
			{
				Log.LogInfo(Rate.C, string.Format(StringTable.MK(), bundle.name, modelName));
				return null;
			}
			GameObject gameObject = UnityEngine.Object.Instantiate(@object) as GameObject;
			if (materialName.Length > 0)
			{
				Material material = bundle.Load(materialName, typeof(Material)) as Material;
				if (material == null)
				{
					Log.LogInfo(Rate.C, string.Format(StringTable.Mk(), bundle.name, materialName));
				}
				else
				{
					Renderer componentInChildren = gameObject.GetComponentInChildren<Renderer>();
					if (componentInChildren != null)
					{
						componentInChildren.material = material;
					}
					else
					{
						Log.LogInfo(Rate.C, string.Format(StringTable.ML(), bundle.name, modelName));
					}
				}
			}
			return gameObject;
		}

		/// <summary>
		/// meshNames and materialNames are paired by index, so materialNames must be at least as
		/// long as meshNames. Empty names are skipped. With a null baseModel, a base is
		/// instantiated from the bundle. The root of the base must carry a SkinnedMeshRenderer.
		/// Bones are looked up among all of the base's active Transforms, the root included.
		/// </summary>
		public GameObject CombineSkinnedModel(GameObject baseModel, AssetBundle bundle, string[] meshNames, string[] materialNames)
		{
			List<CombineInstance> list = new List<CombineInstance>();
			List<Material> list2 = new List<Material>();
			List<Transform> list3 = new List<Transform>();
			if (baseModel == null)
			{
				baseModel = (UnityEngine.Object.Instantiate(bundle.Load(StringTable.Ml(), typeof(GameObject))) as GameObject);
			}
			Transform[] componentsInChildren = baseModel.GetComponentsInChildren<Transform>();
			for (int i = 0; i < meshNames.Length; i++)
			{
				if (meshNames[i].Length > 0)
				{
					// Each non-empty mesh name gets the StringTable.MM() prefix before lookup. All
					// parts append to the same three lists, so the order of bones and materials
					// follows meshNames.
					this.collectSkinnedMeshInfo(bundle, StringTable.MM() + meshNames[i], materialNames[i], componentsInChildren, ref list, ref list2, ref list3);
				}
			}
			SkinnedMeshRenderer skinnedMeshRenderer = baseModel.GetComponent<SkinnedMeshRenderer>();
			skinnedMeshRenderer.sharedMesh = new Mesh();
			// mergeSubMeshes false keeps one submesh per combine entry, and useMatrices false
			// ignores each part's transform. Each submesh becomes a separate material slot of the
			// new mesh.
			skinnedMeshRenderer.sharedMesh.CombineMeshes(list.ToArray(), false, false);
			skinnedMeshRenderer.materials = list2.ToArray();
			skinnedMeshRenderer.bones = list3.ToArray();
			return baseModel;
		}

		/// <summary>
		/// Adds nothing when the part prefab or its companion StringHolder (meshName plus the
		/// StringTable.MN() suffix) is missing. That part is dropped whole, and its material and
		/// bones are skipped with it.
		/// </summary>
		private void collectSkinnedMeshInfo(AssetBundle bundle, string meshName, string materialName, Transform[] transforms, ref List<CombineInstance> combines, ref List<Material> materials, ref List<Transform> bones)
		{
			UnityEngine.Object @object = bundle.Load(meshName, typeof(GameObject));
			if (@object == null)
			{
				Log.LogInfo(Rate.C, string.Format(StringTable.Mm(), bundle.name, meshName));
				return;
			}
			StringHolder stringHolder = bundle.Load(meshName + StringTable.MN(), typeof(StringHolder)) as StringHolder;
			if (stringHolder == null)
			{
				Log.LogInfo(Rate.C, string.Format(StringTable.Mn(), bundle.name, meshName + StringTable.MN()));
				return;
			}
			GameObject gameObject = UnityEngine.Object.Instantiate(@object) as GameObject;
			// The instance is temporary. It only exposes the part's renderer, mesh and default
			// material, and is destroyed at the end.
			SkinnedMeshRenderer skinnedMeshRenderer = (SkinnedMeshRenderer)gameObject.renderer;
			// Adds one combine entry per submesh, all referencing the same shared mesh asset. A
			// part with two submeshes adds two entries but only one material below.
			for (int i = 0; i < skinnedMeshRenderer.sharedMesh.subMeshCount; i++)
			{
				CombineInstance item;
				item = new CombineInstance();
				item.mesh = skinnedMeshRenderer.sharedMesh;
				item.subMeshIndex = (i);
				combines.Add(item);
			}
			// Falls back to the renderer's own material when no material name is given or the
			// named one isn't in the bundle.
			if (materialName.Length > 0)
			{
				Material material = bundle.Load(materialName, typeof(Material)) as Material;
				if (material == null)
				{
					Log.LogInfo(Rate.C, string.Format(StringTable.Mk(), bundle.name, materialName));
					materials.Add(skinnedMeshRenderer.material);
				}
				else
				{
					materials.Add(material);
				}
			}
			else
			{
				materials.Add(skinnedMeshRenderer.material);
			}
			// Each bone name in the holder takes the first Transform with that exact name. Names
			// with no match are skipped silently, so the bone list can end up shorter than the
			// holder.
			foreach (string bindName in stringHolder.content)
			{
				for (int i = 0; i < transforms.Length; i++)
				{
					Transform transform = transforms[i];
					if (transform.name == bindName)
					{
						bones.Add(transform);
						break;
					}
				}
			}
			// The combine entries hold the shared mesh asset, not this instance, so destroying the
			// instance here leaves them usable.
			UnityEngine.Object.Destroy(gameObject);
		}
	}
}
