/*
 * Loads effect prefabs from WWWResourceMng.effectBundle through ModelLoader and places them in the
 * scene. generateEffect works at once and returns the transform, and can parent the effect and
 * schedule its destruction. playEffect always goes through the playEffectDelay coroutine, which
 * parents the effect to the given transform or to m_cachedTransform and never destroys it.
 */
using UnityEngine;
using System.Collections;

public class EffectMng : MonoSingleton<EffectMng>
{
    public Transform generateEffect(string effectName, Transform parent = null, float lifeTime = -1f)
    {
        // Returns null until the effect bundle is loaded.
        if (WWWResourceMng.effectBundle == null) return null;
        GameObject obj = global::Game.Singleton<global::App.PetPlacement.ModelLoader>.Instance.LoadModelFromBundle(WWWResourceMng.effectBundle, effectName);
        if (null != obj)
        {
            Transform trans = obj.transform;
            if (null != parent)
            {
                trans.parent = parent;
                trans.localPosition = new Vector3(0, 0, -0.1f);
                trans.localRotation = Quaternion.identity;
                trans.localScale = Vector3.one;
            }
            // Without a positive lifeTime the caller owns the object and must destroy it.
            if (lifeTime > 0f)
            {
                UnityEngine.Object.Destroy(obj, lifeTime);
            }
            return trans;
        }
        return null;
    }

    public void playEffect(string effectName, Transform parent, float delay = -1f)
    {
        if (effectName.Length <= 0)
        {
            return;
        }
        // Non-positive delays become zero, but the effect is still loaded inside the coroutine,
        // not during this call.
        if (delay > 0f)
        {
            StartCoroutine(playEffectDelay(effectName, parent, delay));
        }
        else
        {
            StartCoroutine(playEffectDelay(effectName, parent, 0f));
        }
    }

    IEnumerator playEffectDelay(string effectName, Transform parent, float delay)
    {
        yield return new WaitForSeconds(delay);
        var obj = global::Game.Singleton<global::App.PetPlacement.ModelLoader>.Instance.LoadModelFromBundle(WWWResourceMng.effectBundle, effectName);
        if (null != obj)
        {
            Transform trans = obj.transform;
            trans.parent = null != parent ? parent : m_cachedTransform;
            trans.localPosition = Vector3.zero;
            trans.localRotation = Quaternion.identity;
            trans.localScale = Vector3.one;
        }
    }
}
