/*
 * Shows one fight skill's icon and name from SkillConfig, drawing the icon at half alpha until the
 * skill is learned, and forwards clicks to a target object by SendMessage with itself as argument.
 * A null skill or missing config clears both icon and name.
 */
using System;
using UnityEngine;
using App.Net;
using App.PetPlacement;

// 技能按钮：显示一个技能的图标；点击时向 m_target 发送 m_function(本按钮)
[AddComponentMenu("Scripts/GUI/Widget/SkillMenuItem")]
public class SkillMenuItem : MonoBehaviour
{
	public UISprite back;
	public UISprite icon;
	public UILabel m_name;
	public GameObject m_target;
	public string m_function = string.Empty;

	public FightSkillEntry skill;

	public void setData(FightSkillEntry skill)
	{
		this.skill = skill;
		SkillConfig config = (skill != null) ? Game.Singleton<TableLoader>.Instance.GetRow<SkillConfig>(skill.id) : null;
		if (icon != null)
		{
			icon.spriteName = (config != null) ? config.Icon : string.Empty;
			icon.alpha = (skill != null && skill.bLearned) ? 1f : 0.5f;
		}
		if (m_name != null) m_name.text = (config != null) ? config.Name : string.Empty;
	}

	void OnClick()
	{
		if (m_target != null && !m_target.Equals(null) && !string.IsNullOrEmpty(m_function))
		{
			m_target.SendMessage(m_function, this, SendMessageOptions.DontRequireReceiver);
		}
	}
}
