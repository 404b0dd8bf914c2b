/*
 * Builds one row of a multi-column list. dynamicCreate makes the row object under a parent, and
 * setData lays out one UILabel per column from left to right, reusing labels from earlier calls
 * and hiding any extra ones. Each column's payload is stored next to its label, and the getters
 * and setters index both lists by column. A click sends the configured message to the target, with
 * the row itself as the argument.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Game;

// 多列列表的一行：每列一个文字与用户数据；点击时向 m_target 发送 m_function(本行)
[AddComponentMenu("Scripts/GUI/Widget/MultiColumnListItem")]
public class MultiColumnListItem : MonoBehaviour
{
	public GameObject m_target;
	public string m_function = string.Empty;
	public int m_depth;

	List<UILabel> m_listLabel = new List<UILabel>();
	/// <summary>
	/// This list is rebuilt on each setData call, so its count equals the current column count and
	/// bounds the column getters and setters even when labels are left over from an earlier, wider
	/// row.
	/// </summary>
	List<object> m_listUserData = new List<object>();

	public static MultiColumnListItem dynamicCreate(int depth, Transform parent, GameObject target, string function)
	{
		GameObject go = new GameObject(typeof(MultiColumnListItem).ToString());
		go.layer = (parent != null) ? parent.gameObject.layer : 0;
		go.transform.parent = parent;
		go.transform.localPosition = Vector3.zero;
		go.transform.localScale = Vector3.one;
		MultiColumnListItem item = go.AddComponent<MultiColumnListItem>();
		item.m_depth = depth;
		item.m_target = target;
		item.m_function = function;
		return item;
	}

	// height、inDragPanel：调用者传入，布局只按列宽排开
	public void setData(List<ColumnData> columns, float height, float spaceX, float fontSize, bool center, bool inDragPanel, Vector3 pos)
	{
		transform.localPosition = pos;
		m_listUserData.Clear();
		float posX = 0f;
		for (int i = 0; i < columns.Count; i++)
		{
			// Labels are created only when this row has more columns than ever before; the new
			// ones share the row's layer and the UI font.
			if (i >= m_listLabel.Count)
			{
				UILabel created = new GameObject("column" + i).AddComponent<UILabel>();
				created.gameObject.layer = gameObject.layer;
				created.font = MonoSingleton<UIManager>.Instance.m_uiFont;
				created.cachedTransform.parent = transform;
				m_listLabel.Add(created);
			}
			UILabel label = m_listLabel[i];
			label.gameObject.SetActive(true);
			label.depth = m_depth;
			label.pivot = center ? UIWidget.WidgetPivot.Center : UIWidget.WidgetPivot.Left;
			// A centred label sits in the middle of its column: with widths 100 and 60 and a
			// spaceX of 10, the second label's x is 110 + 30 = 140, or 110 when left-aligned.
			label.cachedTransform.localPosition = new Vector3(posX + (center ? columns[i].Width * 0.5f : 0f), 0f, 0f);
			label.cachedTransform.localScale = new Vector3(fontSize, fontSize, 1f);
			label.text = columns[i].Title;
			m_listUserData.Add(columns[i].Payload);
			posX += columns[i].Width + spaceX;
		}
		// Labels beyond the current column count are deactivated, not destroyed, so a later wider
		// row can reuse them.
		for (int i = columns.Count; i < m_listLabel.Count; i++)
		{
			m_listLabel[i].gameObject.SetActive(false);
		}
	}

	public string getItemText(int column)
	{
		return (column >= 0 && column < m_listUserData.Count) ? m_listLabel[column].text : string.Empty;
	}

	public void setItemText(int column, string text)
	{
		if (column >= 0 && column < m_listUserData.Count) m_listLabel[column].text = text;
	}

	public object getItemUserData(int column)
	{
		return (column >= 0 && column < m_listUserData.Count) ? m_listUserData[column] : null;
	}

	public void setItemUserData(int column, object userData)
	{
		if (column >= 0 && column < m_listUserData.Count) m_listUserData[column] = userData;
	}

	void OnClick()
	{
		// Nothing is sent when the target is gone or no method name is set; DontRequireReceiver
		// means a target without that method is simply skipped.
		if (m_target != null && !m_target.Equals(null) && !string.IsNullOrEmpty(m_function))
		{
			m_target.SendMessage(m_function, this, SendMessageOptions.DontRequireReceiver);
		}
	}
}
