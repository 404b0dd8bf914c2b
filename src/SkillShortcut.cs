/*
 * Builds or configures a clickable fight-skill shortcut. dynamicCreate makes the object with back
 * and icon sprites under the parent, sharing its layer and the UI atlas, then setData picks the
 * icon from SkillConfig and stores in consumeEnable whether the skill's own availability check
 * passes. Clicks go to m_target by SendMessage, passing this shortcut.
 */
using System;
using UnityEngine;
using App.Net;

//--------------------------------------
// 战斗技能快捷键：技能图标；点击时向 m_target 发送 m_function(本快捷键)；
// consumeEnable：技能当前可用（HP/MP 等够付消耗）
//--------------------------------------
[AddComponentMenu("Scripts/GUI/Widget/SkillShortcut")]
public class SkillShortcut : MonoBehaviour
{
	public UISprite back;
	public UISprite icon;
	public GameObject m_target;
	public string m_function = string.Empty;

	public ushort skillID;
	public bool consumeEnable;

	public static SkillShortcut dynamicCreate(int depth, bool enable, Transform parent, Vector3 pos, Vector3 scale, GameObject target, string function, ushort skillID, uint value1, uint value2, uint value3, uint value4, uint gold, uint silver, uint gem)
	{
		GameObject go = new GameObject(typeof(SkillShortcut).ToString());
		// With no parent the object stays on layer 0.
		go.layer = (parent != null) ? parent.gameObject.layer : 0;
		go.transform.parent = parent;
		go.transform.localPosition = pos;
		go.transform.localScale = Vector3.one;
		SkillShortcut shortcut = go.AddComponent<SkillShortcut>();
		shortcut.back = new GameObject("back").AddComponent<UISprite>();
		shortcut.icon = new GameObject("icon").AddComponent<UISprite>();
		foreach (UISprite sprite in new UISprite[] { shortcut.back, shortcut.icon })
		{
			sprite.gameObject.layer = go.layer;
			sprite.atlas = MonoSingleton<UIManager>.Instance.m_uiAtlas;
			sprite.cachedTransform.parent = go.transform;
			sprite.cachedTransform.localPosition = Vector3.zero;
			sprite.cachedTransform.localScale = scale;
		}
		shortcut.back.depth = depth;
		// The icon draws one depth above the back so it stays on top.
		shortcut.icon.depth = depth + 1;
		shortcut.m_target = target;
		shortcut.m_function = function;
		shortcut.setData(skillID, value1, value2, value3, value4, gold, silver, gem);
		// Activation comes last, after setData, so a disabled shortcut still holds its skill and
		// consumeEnable.
		go.SetActive(enable);
		return shortcut;
	}

	// value1..value4：施放者的 HP、HP 上限、MP、MP 上限；连同后三项原样交给技能自己的可用判断（SkillConfig.isAvailable）
	public void setData(ushort skillID, uint value1, uint value2, uint value3, uint value4, uint gold, uint silver, uint gem)
	{
		this.skillID = skillID;
		// Skill 0 or a missing config clears the icon and leaves consumeEnable false.
		SkillConfig config = (skillID != 0) ? Game.Singleton<TableLoader>.Instance.GetRow<SkillConfig>(skillID) : null;
		if (icon != null) icon.spriteName = (config != null) ? config.Icon : string.Empty;
		consumeEnable = config != null && config.isAvailable(value1, value2, value3, value4, gold, silver, gem);
	}

	public void setAlpha(float alpha)
	{
		if (back != null) back.alpha = alpha;
		if (icon != null) icon.alpha = alpha;
	}

	void OnClick()
	{
		if (m_target != null && !m_target.Equals(null) && !string.IsNullOrEmpty(m_function))
		{
			m_target.SendMessage(m_function, this, SendMessageOptions.DontRequireReceiver);
		}
	}
}
