/*
 * Draws a cooldown cover: create adds a dark translucent filled sprite, and reset attaches it just
 * in front of the target sprite, one depth above it, and records a start time backdated by
 * elapsed. Update then sets the fill to one minus progress each frame and hides the cover once
 * progress reaches 1 or the target is null.
 */
using System;
using UnityEngine;

//--------------------------------------
// 冷却效果：在目标图标上盖一层按剩余时间填充的遮罩；getProcess() 为 0..1 的冷却进度
//--------------------------------------
public class SkillCDEffect : MonoBehaviour
{
	public UIFilledSprite m_cover;
	public UISprite m_target;
	public float m_cdTime;
	public float m_startTime;

	public static SkillCDEffect create(UISprite target, float cdTime, float elapsed, string atlasName)
	{
		GameObject go = new GameObject(typeof(SkillCDEffect).ToString());
		SkillCDEffect effect = go.AddComponent<SkillCDEffect>();
		effect.m_cover = go.AddComponent<UIFilledSprite>();
		UIAtlas atlas;
		MonoSingleton<UIManager>.Instance.tryGetAtlas(atlasName, out atlas);
		effect.m_cover.atlas = atlas;
		effect.m_cover.color = new Color(0f, 0f, 0f, 0.6f);
		effect.reset(target, cdTime, elapsed);
		return effect;
	}

	public void reset(UISprite target, float cdTime, float elapsed = 0f)
	{
		m_target = target;
		m_cdTime = cdTime;
		// With cdTime 10 and elapsed 4, progress starts at 0.4 and the fill at 0.6.
		m_startTime = Time.realtimeSinceStartup - elapsed;
		if (target != null)
		{
			gameObject.layer = target.gameObject.layer;
			transform.parent = target.cachedTransform;
			transform.localPosition = new Vector3(0f, 0f, -1f);
			transform.localScale = Vector3.one;
			m_cover.depth = target.depth + 1;
		}
		refresh();
	}

	public float getProcess()
	{
		// A zero or negative cooldown counts as finished, which also avoids dividing by zero.
		if (m_cdTime <= 0f) return 1f;
		return Mathf.Clamp01((Time.realtimeSinceStartup - m_startTime) / m_cdTime);
	}

	void Update()
	{
		refresh();
	}

	void refresh()
	{
		float process = getProcess();
		m_cover.fillAmount = 1f - process;
		m_cover.enabled = m_target != null && process < 1f;
	}
}
