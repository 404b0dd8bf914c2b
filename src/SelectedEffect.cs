/*
 * Wraps a selection highlight as a hidden child object that create builds and reset moves onto a
 * target UI sprite, copying its layer and resetting its local position and scale. A null target
 * hides it instead. m_curOwner records the current target, so isValid tells whether the effect is
 * attached.
 */
using System;
using UnityEngine;

//--------------------------------------
// 选中特效：挂到被选中的图标上；reset(null, ...) 时隐藏
//--------------------------------------
public class SelectedEffect : MonoBehaviour
{
	public enum EType
	{
		eNormal
	}

	// 调用者对同一类型的几种写法
	public static class A { public const EType eNormal = EType.eNormal; }
	public static class Type { public const EType eNormal = EType.eNormal; }
	public static class TYPE { public const EType eNormal = EType.eNormal; }

	public string[] m_effectNames;
	public EType m_type;
	public object m_curOwner;

	public bool isValid
	{
		get { return m_curOwner != null; }
	}

	// 单个粒子特效
	public static SelectedEffect createParticle(Transform parent, string effectName)
	{
		return SelectedEffect.create(parent, new string[] { effectName }, EType.eNormal);
	}

	public static SelectedEffect create(Transform parent, string[] effectNames, EType type)
	{
		GameObject go = new GameObject(typeof(SelectedEffect).ToString());
		go.transform.parent = parent;
		SelectedEffect effect = go.AddComponent<SelectedEffect>();
		effect.m_effectNames = effectNames;
		effect.m_type = type;
		go.SetActive(false);
		return effect;
	}

	public void reset(UISprite target, EType type)
	{
		m_type = type;
		m_curOwner = target;
		if (target == null)
		{
			gameObject.SetActive(false);
			return;
		}
		gameObject.layer = target.gameObject.layer;
		transform.parent = target.cachedTransform;
		transform.localPosition = Vector3.zero;
		transform.localScale = Vector3.one;
		gameObject.SetActive(true);
	}
}
