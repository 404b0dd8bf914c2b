/*
 * Draws one item as back, icon and quality sprites inside an instance of the ItemSlot prefab.
 * dynamicCreate instantiates the prefab, stores the click target and message names, then calls
 * setParent to place and layer it and setData to fill it; setData can be called again later to
 * refill the same slot. Clicks and double-clicks reach m_target through SendMessage, with the slot
 * itself as the argument.
 */
using System;
using UnityEngine;
using Game;
using App.Display;
using App.PetPlacement;

//--------------------------------------
// 物品格子：图标 + 品质框；点击时向 m_target 发送 m_clickFun(本格子)，双击发送 m_doubleClickFun
//--------------------------------------
[AddComponentMenu("Scripts/GUI/Widget/ItemSlot")]
public class ItemSlot : MonoBehaviour
{
	// 构件（预设 ItemSlot 中）
	public UISprite back;
	public UISprite icon;
	public UISprite quality;

	public ItemInstance item;
	public ItemTemplate itemBase;
	public Transform cacheTrans;

	public GameObject m_target;
	public string m_clickFun = string.Empty;
	public string m_doubleClickFun = string.Empty;
	public FilterGroup m_locker;

	void Awake()
	{
		cacheTrans = transform;
	}

	// 由预设 ItemSlot 复制一个格子，挂到 parent 下
	// flag：调用者传入后未见其用途，原样保存；userData：调用者都传 null
	public static ItemSlot dynamicCreate(ItemInstance item, ItemTemplate itemBase, int depth, bool flag, Transform parent, Vector3 pos, Vector3 scale, GameObject target, string clickFun, string doubleClickFun, object userData)
	{
		// Looks the prefab up by the class name under a Resources folder; if it is absent this
		// logs and returns null, so callers must check the result.
		GameObject prefab = Resources.Load(typeof(ItemSlot).ToString()) as GameObject;
		if (prefab == null)
		{
			Debug.Log("[ItemSlot] prefab not found");
			return null;
		}
		GameObject go = UnityEngine.Object.Instantiate(prefab) as GameObject;
		go.name = typeof(ItemSlot).ToString();
		ItemSlot slot = go.GetComponent<ItemSlot>();
		// If the prefab has no ItemSlot component, one is added; its sprite fields are then null,
		// which every sprite use in this class checks for.
		if (slot == null) slot = go.AddComponent<ItemSlot>();
		slot.m_flag = flag;
		slot.m_target = target;
		slot.m_clickFun = clickFun;
		slot.m_doubleClickFun = doubleClickFun;
		slot.setParent(depth, flag, parent, pos, scale);
		slot.setData(item, itemBase, null, null, false);
		return slot;
	}

	public bool m_flag;
	public bool m_dataFlag;

	public void setParent(int depth, bool flag, Transform parent, Vector3 pos, Vector3 scale)
	{
		cacheTrans = transform;
		if (parent != null) gameObject.layer = parent.gameObject.layer;
		cacheTrans.parent = parent;
		cacheTrans.localPosition = pos;
		cacheTrans.localScale = scale;
		// The three sprites take consecutive depths above the given one; for example, depth 10
		// gives back 11, icon 12 and quality 13, so the frame draws over the icon.
		if (back != null) back.depth = depth + 1;
		if (icon != null) icon.depth = depth + 2;
		if (quality != null) quality.depth = depth + 3;
	}

	// emptyIcon：无物品时图标显示的底图；locker 不接受的物品图标变暗
	public void setData(ItemInstance item, ItemTemplate itemBase, string emptyIcon, FilterGroup locker = null, bool flag = false)
	{
		this.item = item;
		this.itemBase = itemBase;
		this.m_locker = locker;
		this.m_dataFlag = flag;
		if (icon != null)
		{
			icon.spriteName = (itemBase != null) ? itemBase.IconId.ToString() : (emptyIcon ?? string.Empty);   // the tables fill IconId; Icon is the fashion's model effect
			// The icon is dimmed to 0.5 only when there is a template, a locker is given, and that
			// locker rejects the item; otherwise alpha is set back to 1, which also undoes an
			// earlier setAlpha call on the icon.
			icon.alpha = (itemBase != null && locker != null && !locker.Accepts(item, itemBase)) ? 0.5f : 1f;
		}
		if (quality != null)
		{
			quality.gameObject.SetActive(itemBase != null);
		}
	}

	public void setAlpha(float alpha)
	{
		if (back != null) back.alpha = alpha;
		if (icon != null) icon.alpha = alpha;
		if (quality != null) quality.alpha = alpha;
	}

	void OnClick()
	{
		// The Equals(null) test catches a target whose Unity object has been destroyed while the
		// C# reference still remains.
		if (m_target != null && !m_target.Equals(null) && !string.IsNullOrEmpty(m_clickFun))
		{
			m_target.SendMessage(m_clickFun, this, SendMessageOptions.DontRequireReceiver);
		}
	}

	void OnDoubleClick()
	{
		if (m_target != null && !m_target.Equals(null) && !string.IsNullOrEmpty(m_doubleClickFun))
		{
			m_target.SendMessage(m_doubleClickFun, this, SendMessageOptions.DontRequireReceiver);
		}
	}
}
