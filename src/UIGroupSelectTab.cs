/*
 * Runs a group of tab items. setItems stores each tab's value text and user data, clones the first
 * tab when more are needed, and hides the unused ones. Tabs report clicks back through onClickItem
 * and onDoubleClickItem, which look up the tab's index. setSelectIndex updates every tab's look
 * and notifies m_receiver when the selection changes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//--------------------------------------
// 页签组：选中一个页签时向 m_receiver 发送 m_function，
// 参数为该页签的用户数据（有则发），否则为页签序号
//--------------------------------------
[AddComponentMenu("Scripts/GUI/Group/UIGroupSelectTab")]
public class UIGroupSelectTab : MonoBehaviour
{
	// 预设中已有的页签；setItems 需要更多时复制第一个，按 m_itemSpace 排开
	public List<UIGroupSelectTabItem> m_listItem = new List<UIGroupSelectTabItem>();
	public Vector3 m_itemSpace = new Vector3(0f, -50f, 0f);
	public GameObject m_receiver;
	public string m_function = "onSelectTab";
	// 双击页签时发送（参数为页签序号）；为空不发
	public string m_doubleFunction = string.Empty;

	List<string> m_listText = new List<string>();
	List<object> m_listUserData = new List<object>();
	/// <summary>
	/// -1 means setItems has not been called yet; getItemCount then counts the tab objects instead.
	/// </summary>
	int m_itemCount = -1;
	int m_curSelectIndex = -1;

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

	/// <summary>
	/// Preset tabs get their group link here; clones get it in setItems.
	/// </summary>
	void Awake()
	{
		foreach (UIGroupSelectTabItem item in m_listItem)
		{
			if (item != null) item.m_group = this;
		}
	}

	// texts：取值文字（getItemText 返回）；showTexts：显示的文字（为空时显示 texts）；userDatas：各页签的用户数据
	public void setItems(List<string> texts, List<string> showTexts, List<object> userDatas)
	{
		int count = (texts != null) ? texts.Count : 0;
		m_listText.Clear();
		m_listUserData.Clear();
		for (int i = 0; i < count; i++)
		{
			m_listText.Add(texts[i]);
			m_listUserData.Add((userDatas != null && i < userDatas.Count) ? userDatas[i] : null);
		}
		// Cloning needs at least one preset tab. With an empty list no tabs are made, but the
		// count is still recorded.
		while (m_listItem.Count < count && m_listItem.Count > 0)
		{
			UIGroupSelectTabItem first = m_listItem[0];
			GameObject go = UnityEngine.Object.Instantiate(first.gameObject) as GameObject;
			UIGroupSelectTabItem copy = go.GetComponent<UIGroupSelectTabItem>();
			copy.m_cachedTransform.parent = first.m_cachedTransform.parent;
			copy.m_cachedTransform.localScale = first.m_cachedTransform.localScale;
			// Example: with spacing (0, -50, 0) and three tabs present, the new tab sits at the
			// first tab's position plus (0, -150, 0).
			copy.m_cachedTransform.localPosition = first.m_cachedTransform.localPosition + m_itemSpace * m_listItem.Count;
			// Clearing the flag makes setItemFlag do nothing for cloned tabs.
			copy.m_flag = null;
			copy.m_group = this;
			m_listItem.Add(copy);
		}
		for (int i = 0; i < m_listItem.Count; i++)
		{
			UIGroupSelectTabItem item = m_listItem[i];
			// Extra tabs are hidden, not destroyed, so a later setItems can reuse them.
			item.gameObject.SetActive(i < count);
			if (i < count && item.m_text != null)
			{
				item.m_text.text = (showTexts != null && i < showTexts.Count) ? showTexts[i] : texts[i];
			}
		}
		m_itemCount = count;
		// The selection is cleared without notifying anyone; the caller has to call setSelectIndex
		// afterwards.
		m_curSelectIndex = -1;
	}

	public int getItemCount()
	{
		return (m_itemCount >= 0) ? m_itemCount : m_listItem.Count;
	}

	public string getItemText(int index)
	{
		// Text from setItems comes first; the label's own text is used only for tabs beyond that
		// list.
		if (index >= 0 && index < m_listText.Count) return m_listText[index];
		if (index >= 0 && index < m_listItem.Count && m_listItem[index].m_text != null) return m_listItem[index].m_text.text;
		return string.Empty;
	}

	public object getItemUserData(int index)
	{
		return (index >= 0 && index < m_listUserData.Count) ? m_listUserData[index] : null;
	}

	public void setItemFlag(int index, string flag)
	{
		if (index >= 0 && index < m_listItem.Count && m_listItem[index].m_flag != null)
		{
			m_listItem[index].m_flag.text = flag;
		}
	}

	public int getCurSelectIndex()
	{
		return m_curSelectIndex;
	}

	// index 为 -1 时不选中任何页签；选中改变且 notify 时通知接收者
	public void setSelectIndex(int index, bool notify = true)
	{
		int last = m_curSelectIndex;
		// Any index out of range becomes -1, which deselects every tab.
		m_curSelectIndex = (index >= 0 && index < getItemCount()) ? index : -1;
		for (int i = 0; i < m_listItem.Count; i++)
		{
			m_listItem[i].setSelected(i == m_curSelectIndex);
		}
		// Selecting the tab that is already selected, or deselecting, sends nothing.
		if (notify && m_curSelectIndex != last && m_curSelectIndex >= 0 && m_receiver != null && !string.IsNullOrEmpty(m_function))
		{
			object userData = getItemUserData(m_curSelectIndex);
			// User data is sent when present; otherwise the index is sent as a boxed int.
			m_receiver.SendMessage(m_function, (userData != null) ? userData : (object)m_curSelectIndex, SendMessageOptions.DontRequireReceiver);
		}
	}

	public void onClickItem(UIGroupSelectTabItem item)
	{
		int index = m_listItem.IndexOf(item);
		if (index >= 0)
		{
			setSelectIndex(index, true);
		}
	}

	public void onDoubleClickItem(UIGroupSelectTabItem item)
	{
		int index = m_listItem.IndexOf(item);
		if (index >= 0 && m_receiver != null && !string.IsNullOrEmpty(m_doubleFunction))
		{
			// The double-click message always carries the index, even when the tab has user data.
			m_receiver.SendMessage(m_doubleFunction, index, SendMessageOptions.DontRequireReceiver);
		}
	}
}
