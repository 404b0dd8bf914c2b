/*
 * Numeric input dialog built on one static InputNumOptions object. The static Instance getter
 * creates the window on demand, so callers can fill options before it exists. Each show runs
 * reset(params), which copies the options onto the widgets and starts at startVal. Every button,
 * typed entry and the OK press go through setValue. setValue is the only place that clamps the
 * value and refreshes the quantity and price labels. onOK captures the callback data, hides the
 * window, then sends the message.
 */
using System;
using UnityEngine;
using Game;
using App.Net;

//--------------------------------------
// 数量输入框：调用者填好选项（实例字段或静态 Options，二者同一份）后 simpleShow()；
// 数量限制在 minVal..maxVal 之间，确定时回调 callbackFun(object[]{callbackParam, 数量})
//--------------------------------------
[AddComponentMenu("Scripts/GUI/Single/UIInputNum")]
public class UIInputNum : IBaseUI<UIInputNum>
{
	/// <summary>
	/// Holds every setting one show of the dialog needs. reset() puts each field back to its
	/// default, and monopolize is the only one that defaults to true.
	/// </summary>
	public class InputNumOptions
	{
		public string title = string.Empty;
		public string content = string.Empty;
		public ItemInstance item;
		public int minVal;
		public int maxVal;
		public int startVal;
		public uint singlePrice;
		public Priority2 priceFlag;
		public Priority2 useCostFlag;
		public uint useCostSinglePrice;
		public bool numMode;
		public bool showItem;
		public bool monopolize = true;
		public GameObject owner;
		public GameObject callbackObj;
		public string callbackFun = string.Empty;
		public object callbackParam;

		public void reset()
		{
			title = string.Empty;
			content = string.Empty;
			item = null;
			minVal = 0;
			maxVal = 0;
			startVal = 0;
			singlePrice = 0;
			priceFlag = default(Priority2);
			useCostFlag = default(Priority2);
			useCostSinglePrice = 0;
			numMode = false;
			showItem = false;
			monopolize = true;
			owner = null;
			callbackObj = null;
			callbackFun = string.Empty;
			callbackParam = null;
		}
	}

	/// <summary>
	/// Shared by all callers and kept across window recreation, so values left by a previous caller
	/// stay until reset() is called.
	/// </summary>
	public static InputNumOptions Options = new InputNumOptions();

	// 构件
	public UILabel m_content;
	public UIInput m_input;
	public UILabel m_price;
	public UILabel m_useCost;
	public ItemSlot m_itemSlot;
	public GameObject m_btnOK;

	/// <summary>
	/// Last clamped quantity; this is the value onOK sends back.
	/// </summary>
	int m_curVal;

	// 调用者在 simpleShow 之前就设置字段：窗口不存在时先创建
	public static new UIInputNum Instance { get { return UIInputNum.created(); } }
	public static new UIInputNum instance { get { return UIInputNum.created(); } }

	/// <summary>
	/// Checks both null and Equals(null) so a destroyed window counts as missing, then asks
	/// UIManager to create it by type name before returning the singleton.
	/// </summary>
	static UIInputNum created()
	{
		if (MonoSingleton<UIInputNum>.instance == null || MonoSingleton<UIInputNum>.instance.Equals(null))
		{
			MonoSingleton<UIManager>.instance.createUI(typeof(UIInputNum).ToString());
		}
		return MonoSingleton<UIInputNum>.instance;
	}

	// 实例上的选项与 Options 是同一份
	public string title { get { return Options.title; } set { Options.title = value; } }
	public string content { get { return Options.content; } set { Options.content = value; } }
	public ItemInstance item { get { return Options.item; } set { Options.item = value; } }
	public int minVal { get { return Options.minVal; } set { Options.minVal = value; } }
	public int maxVal { get { return Options.maxVal; } set { Options.maxVal = value; } }
	public int startVal { get { return Options.startVal; } set { Options.startVal = value; } }
	public uint singlePrice { get { return Options.singlePrice; } set { Options.singlePrice = value; } }
	public Priority2 priceFlag { get { return Options.priceFlag; } set { Options.priceFlag = value; } }
	public Priority2 useCostFlag { get { return Options.useCostFlag; } set { Options.useCostFlag = value; } }
	public uint useCostSinglePrice { get { return Options.useCostSinglePrice; } set { Options.useCostSinglePrice = value; } }
	public bool numMode { get { return Options.numMode; } set { Options.numMode = value; } }
	public bool showItem { get { return Options.showItem; } set { Options.showItem = value; } }
	public bool monopolize { get { return Options.monopolize; } set { Options.monopolize = value; } }
	public GameObject owner { get { return Options.owner; } set { Options.owner = value; } }
	public GameObject callbackObj { get { return Options.callbackObj; } set { Options.callbackObj = value; } }
	public string callbackFun { get { return Options.callbackFun; } set { Options.callbackFun = value; } }
	public object callbackParam { get { return Options.callbackParam; } set { Options.callbackParam = value; } }

	// 清空选项（调用者在设置前调用）
	public void reset()
	{
		// Clears only the shared options; widgets are not touched until the next show.
		Options.reset();
	}

	// 显示
	public override void reset(params object[] p)
	{
		// Runs on every show and ignores its arguments; everything comes from Options.
		if (m_title != null) m_title.text = Options.title;
		if (m_content != null) m_content.text = Options.content;
		if (m_itemSlot != null)
		{
			m_itemSlot.gameObject.SetActive(Options.showItem);
			if (Options.showItem && Options.item != null)
			{
				// The slot is filled only when showItem is set and an item exists; its template
				// row is looked up by item.aaa.
				m_itemSlot.setData(Options.item, Game.Singleton<TableLoader>.Instance.GetRow<App.PetPlacement.ItemTemplate>(Options.item.aaa), null, null, false);
			}
		}
		// startVal is clamped like any other value, e.g. minVal 1, maxVal 10, startVal 0 shows 1.
		setValue(Options.startVal);
	}

	public bool isOwner(GameObject go)
	{
		return Options.owner != null && !Options.owner.Equals(null) && Options.owner == go;
	}

	void setValue(int val)
	{
		// With the reset defaults (minVal and maxVal both 0) every value becomes 0, so callers
		// must set maxVal for the dialog to accept anything.
		m_curVal = Mathf.Clamp(val, Options.minVal, Options.maxVal);
		if (m_input != null) m_input.text = m_curVal.ToString();
		// The product is computed in ulong so a large unit price times the count does not
		// overflow, e.g. 4,000,000,000 × 5 = 20,000,000,000; a zero unit price leaves the label
		// empty.
		if (m_price != null) m_price.text = (Options.singlePrice > 0) ? ((ulong)Options.singlePrice * (ulong)m_curVal).ToString() : string.Empty;
		if (m_useCost != null) m_useCost.text = (Options.useCostSinglePrice > 0) ? ((ulong)Options.useCostSinglePrice * (ulong)m_curVal).ToString() : string.Empty;
	}

	void onAdd()
	{
		// Steps are clamped, so pressing add at maxVal leaves the value unchanged.
		setValue(m_curVal + 1);
	}

	void onReduce()
	{
		setValue(m_curVal - 1);
	}

	void onMax()
	{
		setValue(Options.maxVal);
	}

	void onMin()
	{
		setValue(Options.minVal);
	}

	// 输入框提交（UIInput 的默认回调名）
	void OnSubmit(string text)
	{
		int val;
		// Unparsable text writes the current value back into the field, because setValue rewrites
		// m_input.text.
		setValue(int.TryParse(text, out val) ? val : m_curVal);
	}

	void onOK()
	{
		if (m_input != null)
		{
			int val;
			// Re-reads the field so text typed but never submitted still counts; unparsable text
			// keeps m_curVal.
			if (int.TryParse(m_input.text, out val)) setValue(val);
		}
		// Target, method name and arguments are captured before hide(), so a receiver that calls
		// reset() and reopens the dialog does not change what is sent.
		GameObject obj = Options.callbackObj;
		string fun = Options.callbackFun;
		object[] args = new object[] { Options.callbackParam, m_curVal };
		this.hide();
		if (obj != null && !obj.Equals(null) && !string.IsNullOrEmpty(fun))
		{
			// The receiver gets a single object[] argument; a missing method is ignored because of
			// DontRequireReceiver.
			obj.SendMessage(fun, args, SendMessageOptions.DontRequireReceiver);
		}
	}

	void onCancel()
	{
		// Cancelling hides the dialog without sending any callback.
		this.hide();
	}
}
