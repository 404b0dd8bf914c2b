/*
 * Builds a clickable menu entry as a GameObject with a sliced-sprite background, a label one depth
 * above it and an optional divider line. All parts share the UI manager's atlas or font and the
 * parent's layer. A click passes the stored parameter to the named method on the callback object.
 */
using System;
using UnityEngine;

//--------------------------------------
// 通用菜单按钮：背景 + 文字；点击时向 callBackObj 发送 callBackFun(callBackParam)
//--------------------------------------
[AddComponentMenu("Scripts/GUI/Widget/NormalMenuItem")]
public class NormalMenuItem : MonoBehaviour
{
	public UISprite back;
	public UILabel label;
	public UISprite line;
	public UILabel m_flag;
	public GameObject callBackObj;
	public string callBackFun = string.Empty;
	public object callBackParam;
	public Transform cacheTrans;

	void Awake()
	{
		cacheTrans = transform;
	}

	// 在 parent 下建一个菜单按钮；withLine 时底部加一条分隔线
	// extra1..extra4：调用者都传空串
	public static NormalMenuItem dynamicCreate(string text, int depth, bool enable, Transform parent, Vector3 pos, Vector2 size, float fontSize, bool withLine, GameObject callBackObj, string callBackFun, object callBackParam, string extra1, string extra2, string extra3, string extra4)
	{
		GameObject go = new GameObject(typeof(NormalMenuItem).ToString());
		go.layer = (parent != null) ? parent.gameObject.layer : 0;
		Transform trans = go.transform;
		trans.parent = parent;
		trans.localPosition = pos;
		trans.localScale = Vector3.one;
		NormalMenuItem item = go.AddComponent<NormalMenuItem>();
		item.cacheTrans = trans;

		item.back = new GameObject("back").AddComponent<UISlicedSprite>();
		item.back.gameObject.layer = go.layer;
		item.back.atlas = MonoSingleton<UIManager>.Instance.m_uiAtlas;
		item.back.depth = depth;
		item.back.cachedTransform.parent = trans;
		item.back.cachedTransform.localPosition = Vector3.zero;
		// The background is sized through its transform scale, so it spans size.x by size.y.
		item.back.cachedTransform.localScale = new Vector3(size.x, size.y, 1f);

		item.label = new GameObject("label").AddComponent<UILabel>();
		item.label.gameObject.layer = go.layer;
		item.label.font = MonoSingleton<UIManager>.Instance.m_uiFont;
		item.label.depth = depth + 1;
		item.label.text = text;
		item.label.cachedTransform.parent = trans;
		// A z of -1 puts the label in front of the background, and depth + 1 also draws it above.
		item.label.cachedTransform.localPosition = new Vector3(0f, 0f, -1f);
		item.label.cachedTransform.localScale = new Vector3(fontSize, fontSize, 1f);

		if (withLine)
		{
			item.line = new GameObject("line").AddComponent<UISprite>();
			item.line.gameObject.layer = go.layer;
			item.line.atlas = MonoSingleton<UIManager>.Instance.m_uiAtlas;
			item.line.depth = depth + 1;
			item.line.cachedTransform.parent = trans;
			// The line sits on the bottom edge, half the height below the centre: a size.y of 40
			// puts it at y -20, with a thickness of 2.
			item.line.cachedTransform.localPosition = new Vector3(0f, size.y * -0.5f, 0f);
			item.line.cachedTransform.localScale = new Vector3(size.x, 2f, 1f);
		}

		item.callBackObj = callBackObj;
		item.callBackFun = callBackFun;
		item.callBackParam = callBackParam;
		// When enable is false the item is built in full but left inactive.
		go.SetActive(enable);
		return item;
	}

	void OnClick()
	{
		// Nothing is sent if the callback object is gone or no method is named, and a receiver
		// without that method is skipped.
		if (callBackObj != null && !callBackObj.Equals(null) && !string.IsNullOrEmpty(callBackFun))
		{
			callBackObj.SendMessage(callBackFun, callBackParam, SendMessageOptions.DontRequireReceiver);
		}
	}
}
