/*
 * One tab: setSelected swaps the background sprite, and clicks and double clicks are passed to the
 * owning group, which finds this tab's index.
 */
using System;
using UnityEngine;

// 页签组中的一个页签：点击时告诉所属页签组
[AddComponentMenu("Scripts/GUI/Group/UIGroupSelectTabItem")]
public class UIGroupSelectTabItem : MonoBehaviour
{
	public UISprite m_background;
	public UILabel m_text;
	public UILabel m_flag;
	public string m_normalSprite = string.Empty;
	public string m_selectSprite = string.Empty;
	public UIGroupSelectTab m_group;

	Transform mTrans;
	public Transform m_cachedTransform
	{
		get
		{
			if (mTrans == null)
			{
				mTrans = transform;
			}
			return mTrans;
		}
	}

	public void setSelected(bool selected)
	{
		if (m_background == null) return;
		string sprite = selected ? m_selectSprite : m_normalSprite;
		// An empty sprite name leaves the current sprite in place.
		if (!string.IsNullOrEmpty(sprite)) m_background.spriteName = sprite;
	}

	void OnClick()
	{
		// A tab with no group ignores clicks.
		if (m_group != null)
		{
			m_group.onClickItem(this);
		}
	}

	void OnDoubleClick()
	{
		if (m_group != null)
		{
			m_group.onDoubleClickItem(this);
		}
	}
}
