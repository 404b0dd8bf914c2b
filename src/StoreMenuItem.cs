/*
 * Builds one store row in code and fills it from the store table by id. dynamicCreate parents a
 * new object under the given transform and adds a sliced background, an item slot, name and price
 * labels, and a buy button whose UIButtonMessage calls onClickBuy on this object. setData reads
 * the table row, fills the slot and labels, and computes the four availability flags. A click on
 * the row arrives as OnClick and a click on the buy button as onClickBuy. Both go through send,
 * which passes this item to m_target under the configured method name.
 */
using System;
using UnityEngine;
using Game;
using App.Net;
using App.Codecs;
using App.PetPlacement;

//--------------------------------------
// 商城列表项：物品格子 + 名称 + 价格 + 购买按钮；
// 点击本项发送 m_clickFun(本项)，点购买按钮发送 m_buyFun(本项)
//--------------------------------------
[AddComponentMenu("Scripts/GUI/Widget/StoreMenuItem")]
public class StoreMenuItem : MonoBehaviour
{
	public UISprite back;
	public ItemSlot itemSlot;
	public UILabel m_name;
	public UILabel m_price;
	public Transform cacheTrans;
	public GameObject m_target;
	public string m_clickFun = string.Empty;
	public string m_buyFun = string.Empty;

	public ushort storeItemID;
	public bool isBuyEnable;
	public bool isPresentEnable;
	public bool isMatchVip;
	public bool isSellReady;

	public static StoreMenuItem dynamicCreate(bool enable, Transform parent, Vector3 pos, Vector3 scale, GameObject target, string clickFun, string buyFun)
	{
		GameObject go = new GameObject(typeof(StoreMenuItem).ToString());
		// The row takes the parent's layer so it is drawn and hit-tested together with the parent;
		// without a parent it uses layer 0.
		go.layer = (parent != null) ? parent.gameObject.layer : 0;
		Transform trans = go.transform;
		trans.parent = parent;
		trans.localPosition = pos;
		trans.localScale = scale;
		StoreMenuItem item = go.AddComponent<StoreMenuItem>();
		item.cacheTrans = trans;
		item.m_target = target;
		item.m_clickFun = clickFun;
		item.m_buyFun = buyFun;

		// The background is created first because the item slot and createLabel both read its
		// depth. A scale of 200 by 76 gives the row its size.
		item.back = new GameObject("back").AddComponent<UISlicedSprite>();
		item.back.gameObject.layer = go.layer;
		item.back.atlas = MonoSingleton<UIManager>.Instance.m_uiAtlas;
		item.back.cachedTransform.parent = trans;
		item.back.cachedTransform.localPosition = Vector3.zero;
		item.back.cachedTransform.localScale = new Vector3(200f, 76f, 1f);

		// Layout: the slot sits at x -66, the labels at x -30 with 18 above and below centre, and
		// the buy button at x 70 on the lower line.
		item.itemSlot = ItemSlot.dynamicCreate(null, null, item.back.depth, false, trans, new Vector3(-66f, 0f, 0f), Vector3.one, null, string.Empty, null, null);

		item.m_name = item.createLabel("name", new Vector3(-30f, 18f, -1f));
		item.m_price = item.createLabel("price", new Vector3(-30f, -18f, -1f));

		GameObject buy = new GameObject("buy");
		buy.layer = go.layer;
		buy.transform.parent = trans;
		buy.transform.localPosition = new Vector3(70f, -18f, -1f);
		buy.transform.localScale = Vector3.one;
		UIButtonMessage message = buy.AddComponent<UIButtonMessage>();
		message.target = go;
		message.functionName = "onClickBuy";

		// Activation is applied only after every child is attached, so a row created disabled is
		// complete but hidden until it is activated.
		go.SetActive(enable);
		return item;
	}

	UILabel createLabel(string name, Vector3 pos)
	{
		UILabel label = new GameObject(name).AddComponent<UILabel>();
		label.gameObject.layer = gameObject.layer;
		label.font = MonoSingleton<UIManager>.Instance.m_uiFont;
		// Two above the background so the text draws over it. This needs back and cacheTrans to be
		// set already, which is why dynamicCreate assigns them first.
		label.depth = back.depth + 2;
		label.pivot = UIWidget.WidgetPivot.Left;
		label.cachedTransform.parent = cacheTrans;
		label.cachedTransform.localPosition = pos;
		label.cachedTransform.localScale = new Vector3(20f, 20f, 1f);
		return label;
	}

	// 可买、可赠送：在销售时间内且还有剩余；VIP 等级够才给购买与赠送（Limit 是所需 VIP 等级）；
	// 限时销售：表里给了开始或结束时间，且正在其间
	public void setData(ushort id)
	{
		storeItemID = id;
		StoreItemData storeItem = Game.Singleton<TableLoader>.Instance.GetRow<StoreItemData>(id);
		bool exist = storeItem != null;
		if (itemSlot != null) itemSlot.setData(null, exist ? Game.Singleton<TableLoader>.Instance.GetRow<ItemTemplate>(storeItem.ItemId) : null, null, null, false);
		if (m_name != null) m_name.text = exist ? storeItem.Name : string.Empty;
		if (m_price != null) m_price.text = exist ? Game.Singleton<LinkTextFormatter>.Instance.FormatByUnit(storeItem.Currency, storeItem.Price, false) : string.Empty;
		uint now = MonoSingleton<NetMng>.Instance.CurServerTime32;
		// A StartTime or EndTime of zero leaves that side open. For example, with StartTime 0,
		// EndTime 1000 and now 900, inTime is true; at now 1001 it is false.
		bool inTime = exist && (storeItem.StartTime == 0 || storeItem.StartTime <= now) && (storeItem.EndTime == 0 || now <= storeItem.EndTime);
		isBuyEnable = inTime && storeItem.c > 0;
		isPresentEnable = isBuyEnable;
		// When the row is missing, every flag ends up false.
		isMatchVip = exist && Game.Singleton<ActivityRewards>.Instance.GetVipTier() >= storeItem.Limit;
		// Only rows that set at least one bound count as a timed sale. A row with both bounds zero
		// is in time but not sell-ready.
		isSellReady = inTime && (storeItem.StartTime != 0 || storeItem.EndTime != 0);
	}

	void OnClick()
	{
		send(m_clickFun);
	}

	void onClickBuy()
	{
		send(m_buyFun);
	}

	void send(string fun)
	{
		if (m_target != null && !m_target.Equals(null) && !string.IsNullOrEmpty(fun))
		{
			// DontRequireReceiver makes a target without that method ignore the message instead of
			// logging an error.
			m_target.SendMessage(fun, this, SendMessageOptions.DontRequireReceiver);
		}
	}
}
