/*
 * Creates a header cell as a new GameObject with a UILabel using the UI manager's shared font;
 * setData then parents, places and styles it.
 */
using System;
using UnityEngine;

// 多列列表的表头格：一个标题文字
[AddComponentMenu("Scripts/GUI/Widget/MultiColumnListHead")]
public class MultiColumnListHead : MonoBehaviour
{
	public UILabel m_label;

	public static MultiColumnListHead dynamicCreate()
	{
		GameObject go = new GameObject(typeof(MultiColumnListHead).ToString());
		MultiColumnListHead head = go.AddComponent<MultiColumnListHead>();
		head.m_label = go.AddComponent<UILabel>();
		head.m_label.font = MonoSingleton<UIManager>.Instance.m_uiFont;
		return head;
	}

	public void setData(string title, int depth, Transform parent, Vector3 pos, float fontSize, bool center)
	{
		// The header takes the parent's layer so it is on the same layer as the parent; with no
		// parent it uses layer 0.
		gameObject.layer = (parent != null) ? parent.gameObject.layer : 0;
		transform.parent = parent;
		transform.localPosition = pos;
		// The font size is applied through the transform's x and y scale, with z left at 1.
		transform.localScale = new Vector3(fontSize, fontSize, 1f);
		m_label.depth = depth;
		m_label.pivot = center ? UIWidget.WidgetPivot.Center : UIWidget.WidgetPivot.Left;
		m_label.text = title;
	}
}
