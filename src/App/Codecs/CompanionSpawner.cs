/*
 * Creates, reuses or replaces the pet and angel companions attached to a role, based on model ids
 * read from the role's equipment info. SpawnPet and SpawnAngel share one path: return null on a
 * null role or a zero id, refresh the existing companion when its model id already matches, and
 * otherwise destroy it and build a new one from LoadModelPrefab. The new object takes its
 * component, parent, scale and height from the model table before it is positioned, animated,
 * synced and set to follow. The other getters each read one field of the same table row and fall
 * back to a neutral value when the row is missing.
 */
using UnityEngine;
using Game;
using App.PetPlacement;
using App.Net;
using App.Display;
using StringResources;

namespace App.Codecs
{
    public class CompanionSpawner : Singleton<CompanionSpawner>
    {

        /// <summary>
        /// Returns the role's pet, or null when the role is null, its equipment shows no pet model
        /// (id 0) or the prefab cannot be loaded.
        /// </summary>
        public Pet SpawnPet(Role target)
        {
            if (target == null)
            {
                return null;
            }

            ushort modelId = target.m_roleInfo.equipInfo.petShow();
            if (modelId == 0)
            {
                return null;
            }

            // A matching model id keeps the current instance and only refreshes its info. A
            // different id destroys the old object and clears the reference, so a fresh one is
            // built below.
            if (target.m_pet != null)
            {
                if (modelId == target.m_pet.m_curModelID)
                {
                    target.m_pet.updatePetInfo(target);
                    return target.m_pet;
                }
                else
                {
                    UnityEngine.Object.Destroy(target.m_pet.gameObject);
                    target.m_pet = null;
                }
            }

            GameObject robject = LoadModelPrefab(modelId);
            if (robject != null)
            {
                // Scale and height are applied right after the component is added, before
                // setPosition and importModelAni run on it.
                target.m_pet = robject.AddComponent<Pet>();
                target.m_pet.m_cachedTransform.parent = MonoSingleton<SceneMng>.Instance.m_normalRoot;
                target.m_pet.m_cachedTransform.localScale = GetModelScale(modelId);
                target.m_pet.m_fixHeight = GetFixHeight(modelId);

                target.m_pet.setPosition(target.m_cachedTransform.position);

                target.m_pet.importModelAni(modelId);

                target.m_pet.updatePetInfo(target);

                // Pets pass 1.3f as the last follow argument where angels pass 0.7f. The idle call
                // then starts the pet in its idle state.
                target.m_pet.follow(target, true, true, 1.3f);
                target.m_pet.idle(-1, false);
                return target.m_pet;
            }

            return null;
        }

        /// <summary>
        /// Follows the same steps as SpawnPet for the angel slot, using angelShow, m_angel and
        /// updateAngelInfo.
        /// </summary>
        public Angel SpawnAngel(Role target)
        {
            if (target == null)
            {
                return null;
            }

            ushort modelId = target.m_roleInfo.equipInfo.angelShow();
            if (modelId == 0)
            {
                return null;
            }

            if (target.m_angel != null)
            {
                if (modelId == target.m_angel.m_curModelID)
                {
                    target.m_angel.updateAngelInfo(target);
                    return target.m_angel;
                }
                else
                {
                    UnityEngine.Object.Destroy(target.m_angel.gameObject);
                    target.m_angel = null;
                }
            }
            GameObject robject = LoadModelPrefab(modelId);
            if (robject != null)
            {
                target.m_angel = robject.AddComponent<Angel>();
                target.m_angel.m_cachedTransform.parent = MonoSingleton<SceneMng>.Instance.m_normalRoot;
                target.m_angel.m_cachedTransform.localScale = GetModelScale(modelId);
                target.m_angel.m_fixHeight = GetFixHeight(modelId);

                target.m_angel.setPosition(target.m_cachedTransform.position);

                target.m_angel.importModelAni(modelId);

                target.m_angel.updateAngelInfo(target);

                target.m_angel.follow(target, true, true, 0.7f);
                target.m_angel.idle(-1, false);
                return target.m_angel;
            }

            return null;
        }

        /// <summary>
        /// Looks up the model row, loads its asset bundle by the iOS and Android names, then
        /// extracts the named model. Returns null when the row or bundle is missing. When only the
        /// extraction fails, it logs a warning and returns a new empty GameObject named from the
        /// string table, so callers still get an object to add components to.
        /// </summary>
        public GameObject LoadModelPrefab(ushort modelId)
        {
            ModelData data = Singleton<TableLoader>.Instance.GetRow<ModelData>(modelId);
            if (data != null)
            {
                AssetBundle loadedAssetBundle = MonoSingleton<WWWResourceMng>.Instance.loadResBackstage(data.petAsset_ios, data.petAsset_android);
                if (loadedAssetBundle != null)
                {
                    GameObject cachedObject = Singleton<ModelLoader>.Instance.LoadModelFromBundle(loadedAssetBundle, data.petAssetName, data.modelPath);
                    if (cachedObject == null)
                    {
                        Log.LogInfo(Rate.Warning, string.Format(StringTable.GetAssetMissingFormat(), data.petAsset_ios, data.petAssetName));
                        cachedObject = new GameObject(StringTable.GetTempObjectName());
                    }
                    return cachedObject;
                }
            }
            return null;
        }

        /// <summary>
        /// Builds a uniform scale from petScale_p, so a value of 1.5 gives (1.5, 1.5, 1.5). An
        /// unknown id yields Vector3.one.
        /// </summary>
        public Vector3 GetModelScale(ushort modelId)
        {
            ModelData petinfovo = Singleton<TableLoader>.Instance.GetRow<ModelData>(modelId);
            if (petinfovo != null)
            {
                return new Vector3(petinfovo.petScale_p, petinfovo.petScale_p, petinfovo.petScale_p);
            }
            return Vector3.one;
        }

        /// <summary>
        /// Height comes from the row's getHeight, or 0 when the id has no row.
        /// </summary>
        public float GetFixHeight(ushort modelId)
        {
            ModelData petinfovo = Singleton<TableLoader>.Instance.GetRow<ModelData>(modelId);
            if (petinfovo != null)
            {
                return petinfovo.getHeight();
            }
            return 0;
        }

        /// <summary>
        /// Same pattern as GetModelScale, but reads petScale_ola.
        /// </summary>
        public Vector3 GetSecondaryScale(ushort modelId)
        {
            ModelData petinfovo = Singleton<TableLoader>.Instance.GetRow<ModelData>(modelId);
            if (petinfovo != null)
            {
                return new Vector3(petinfovo.petScale_ola, petinfovo.petScale_ola, petinfovo.petScale_ola);
            }
            return Vector3.one;
        }

        /// <summary>
        /// Returns ola_height, or 0 when there is no row.
        /// </summary>
        public float GetBaseOffset(ushort modelId)
        {
            ModelData petinfovo = Singleton<TableLoader>.Instance.GetRow<ModelData>(modelId);
            if (petinfovo != null)
            {
                return petinfovo.ola_height;
            }
            return 0;
        }

        /// <summary>
        /// Uniform scale from petScale_hat, or Vector3.one when the row is missing.
        /// </summary>
        public Vector3 GetTertiaryScale(ushort modelId)
        {
            ModelData petinfovo = Singleton<TableLoader>.Instance.GetRow<ModelData>(modelId);
            if (petinfovo != null)
            {
                return new Vector3(petinfovo.petScale_hat, petinfovo.petScale_hat, petinfovo.petScale_hat);
            }
            return Vector3.one;
        }

        /// <summary>
        /// Returns hat_height, or 0 when there is no row.
        /// </summary>
        public float GetBaseHeight(ushort modelId)
        {
            ModelData petinfovo = Singleton<TableLoader>.Instance.GetRow<ModelData>(modelId);
            if (petinfovo != null)
            {
                return petinfovo.hat_height;
            }
            return 0;
        }

    }
}
