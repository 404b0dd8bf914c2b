/*
 * Pop-up menu that keeps its entries in m_listOption and its buttons in a pool cloned from a
 * hidden template. Each show reuses or adds buttons, lays them out in columns and points every
 * button back at onClickOption with its index. A click checks the index and the enable flag,
 * optionally closes the menu, then forwards the entry's own message.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//--------------------------------------
// 弹出菜单：reset() 后 addOption(...) 逐项添加，再 simpleShow()；
// 点某项时向其目标对象发送该项的方法名与参数
//--------------------------------------
[AddComponentMenu("Scripts/GUI/Single/UIPopMenu")]
public class UIPopMenu : IBaseUI<UIPopMenu>
{
	/// <summary>
	/// One menu entry: its label, the message to send and how the click behaves.
	/// </summary>
	class PopOption
	{
		public string text;
		public GameObject callbackObj;
		public string callbackFun;
		public object callbackParam;
		public bool enable;
		public bool closeOnClick;
		public bool special;
	}

	// 构件：m_optionTemplate 为一个选项按钮（含 UILabel 与 UIButtonMessage），按需复制到 m_optionRoot 下
	public UILabel m_titleLabel;
	public GameObject m_optionTemplate;
	public Transform m_optionRoot;
	public float m_rowHeight = 42f;
	public float m_columnWidth = 170f;

	// 选项
	public string titleText = string.Empty;
	public int rowCount;
	public bool center;

	/// <summary>
	/// reset() empties this list, while m_listButton keeps its buttons for reuse.
	/// </summary>
	List<PopOption> m_listOption = new List<PopOption>();
	List<GameObject> m_listButton = new List<GameObject>();

	// 调用者在 simpleShow 之前就设置字段：窗口不存在时先创建
	public static new UIPopMenu Instance { get { return UIPopMenu.created(); } }
	public static new UIPopMenu instance { get { return UIPopMenu.created(); } }

	static UIPopMenu created()
	{
		if (MonoSingleton<UIPopMenu>.instance == null || MonoSingleton<UIPopMenu>.instance.Equals(null))
		{
			MonoSingleton<UIManager>.instance.createUI(typeof(UIPopMenu).ToString());
		}
		return MonoSingleton<UIPopMenu>.instance;
	}

	protected override void Awake()
	{
		base.Awake();
		if (m_optionTemplate != null)
		{
			// Hidden so that only clones appear as options.
			m_optionTemplate.SetActive(false);
		}
	}

	// 清空选项（调用者在设置前调用）
	public void reset()
	{
		titleText = string.Empty;
		rowCount = 0;
		center = false;
		m_listOption.Clear();
	}

	public void addOption(string text, GameObject callbackObj, string callbackFun, object callbackParam, bool enable = true, bool closeOnClick = true, bool special = false)
	{
		PopOption option = new PopOption();
		option.text = text;
		option.callbackObj = callbackObj;
		option.callbackFun = callbackFun;
		// A null parameter sends the option text instead, e.g. addOption("Trade", obj, "onPick",
		// null) sends "Trade".
		option.callbackParam = (callbackParam != null) ? callbackParam : text;
		option.enable = enable;
		option.closeOnClick = closeOnClick;
		option.special = special;
		m_listOption.Add(option);
	}

	// 显示：每项一个按钮，按 rowCount 行一列排开（0 为单列）
	public override void reset(params object[] p)
	{
		if (m_titleLabel != null) m_titleLabel.text = titleText;
		// center moves the root to the origin; otherwise it keeps its last position.
		if (m_optionRoot != null && center) m_optionRoot.localPosition = Vector3.zero;
		int count = m_listOption.Count;
		// Clones are added only to make up a shortfall, and none when there is no template.
		while (m_listButton.Count < count && m_optionTemplate != null)
		{
			GameObject button = UnityEngine.Object.Instantiate(m_optionTemplate) as GameObject;
			button.transform.parent = (m_optionRoot != null) ? m_optionRoot : m_optionTemplate.transform.parent;
			button.transform.localScale = m_optionTemplate.transform.localScale;
			m_listButton.Add(button);
		}
		// Fills each column down before starting the next: with rowCount 3, index 4 goes to column
		// 1 (x 170) and row 1 (y -42); rowCount 0 gives a single column.
		int rows = (rowCount > 0) ? rowCount : Mathf.Max(count, 1);
		for (int i = 0; i < m_listButton.Count; i++)
		{
			GameObject button = m_listButton[i];
			if (i < count)
			{
				PopOption option = m_listOption[i];
				button.SetActive(true);
				button.transform.localPosition = new Vector3((i / rows) * m_columnWidth, -(i % rows) * m_rowHeight, 0f);
				UILabel label = button.GetComponentInChildren<UILabel>();
				if (label != null) label.text = option.text;
				UIButtonMessage message = button.GetComponentInChildren<UIButtonMessage>();
				if (message != null)
				{
					// Buttons message the menu with their index, so the enable and close rules run
					// before the caller is reached.
					message.target = this.gameObject;
					message.functionName = "onClickOption";
					message.functionParam = i;
					message.setButtonDisable(!option.enable);
				}
			}
			else
			{
				button.SetActive(false);
			}
		}
	}

	void onClickOption(int index)
	{
		// Ignores indices outside the current list, such as those left from before a reset.
		if (index < 0 || index >= m_listOption.Count) return;
		PopOption option = m_listOption[index];
		if (!option.enable) return;
		if (option.closeOnClick)
		{
			// With closeOnClick false the menu stays open, allowing several picks.
			this.hide();
		}
		if (option.callbackObj != null && !option.callbackObj.Equals(null) && !string.IsNullOrEmpty(option.callbackFun))
		{
			option.callbackObj.SendMessage(option.callbackFun, option.callbackParam, SendMessageOptions.DontRequireReceiver);
		}
	}

	void onClose()
	{
		this.hide();
	}
}
