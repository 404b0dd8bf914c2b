/*
 * General message box. Awake records the prefab's original widget values, then clears the options.
 * Each show applies the options to the widgets, falling back to those originals where an option is
 * empty or zero. Update counts down fCountdown and answers automatically. Both buttons and the
 * timeout go through answer, which hides the box before sending the result.
 */
using System;
using UnityEngine;

//--------------------------------------
// 通用消息框：调用者先 reset() 清空选项，再填字段，然后 simpleShow()；
// 点确定/取消时以 MsgboxResult 回调 callbackObj 上名为 callbackFun 的方法
//--------------------------------------
[AddComponentMenu("Scripts/GUI/Single/UIMsgbox")]
public class UIMsgbox : IBaseUI<UIMsgbox>
{
	/// <summary>
	/// ONE_OK_BTN hides Cancel and ONE_CANCEL_BTN hides OK; the other two show both, and
	/// CANCEL_OK_BTN swaps their positions.
	/// </summary>
	public enum MsgboxStyle
	{
		ONE_OK_BTN,
		OK_CANCEL_BTN,
		ONE_CANCEL_BTN,
		CANCEL_OK_BTN
	}

	/// <summary>
	/// Single argument the callback receives: which button was chosen and the caller's
	/// callbackParam.
	/// </summary>
	public class MsgboxResult
	{
		public bool bOK;
		public object callBackParam;
	}

	// 构件
	public UILabel m_content;
	public GameObject m_btnOK;
	public GameObject m_btnCancel;
	public UILabel m_btnOKLabel;
	public UILabel m_btnCancelLabel;

	// 选项
	public MsgboxStyle style = MsgboxStyle.ONE_OK_BTN;
	public string strContent = string.Empty;
	public string strBtnOK = string.Empty;
	public string strBtnCancel = string.Empty;
	public GameObject callbackObj;
	public string callbackFun = string.Empty;
	public object callbackParam;
	public GameObject owner;
	public int contentLineWidth;
	public bool contentLeft;
	public float contentFontSize;
	public bool underUIShow;
	public bool monopolize = true;
	public float fCountdown;
	/// <summary>
	/// When set, UILoading hides this box as loading starts.
	/// </summary>
	public bool destoryWhenLoading;

	// 预设中的原始值
	int m_oriLineWidth;
	Vector3 m_oriContentScale = Vector3.one;
	string m_oriOKText = string.Empty;
	string m_oriCancelText = string.Empty;
	Vector3 m_oriOKPos;
	Vector3 m_oriCancelPos;
	/// <summary>
	/// Seconds left on the countdown; 0 or less means no countdown is running.
	/// </summary>
	float m_leftTime;

	// 调用者在 simpleShow 之前就设置字段：窗口不存在时先创建
	public static new UIMsgbox Instance { get { return UIMsgbox.created(); } }
	public static new UIMsgbox instance { get { return UIMsgbox.created(); } }

	static UIMsgbox created()
	{
		if (MonoSingleton<UIMsgbox>.instance == null || MonoSingleton<UIMsgbox>.instance.Equals(null))
		{
			MonoSingleton<UIManager>.instance.createUI(typeof(UIMsgbox).ToString());
		}
		return MonoSingleton<UIMsgbox>.instance;
	}

	protected override void Awake()
	{
		base.Awake();
		if (m_content != null)
		{
			m_oriLineWidth = m_content.lineWidth;
			m_oriContentScale = m_content.cachedTransform.localScale;
		}
		if (m_btnOKLabel != null) m_oriOKText = m_btnOKLabel.text;
		if (m_btnCancelLabel != null) m_oriCancelText = m_btnCancelLabel.text;
		if (m_btnOK != null) m_oriOKPos = m_btnOK.transform.localPosition;
		if (m_btnCancel != null) m_oriCancelPos = m_btnCancel.transform.localPosition;
		// Must follow the captures above, because reset() sets contentLineWidth from
		// m_oriLineWidth.
		this.reset();
	}

	// 清空选项（调用者在设置前调用）
	public void reset()
	{
		style = MsgboxStyle.ONE_OK_BTN;
		strContent = string.Empty;
		strBtnOK = string.Empty;
		strBtnCancel = string.Empty;
		callbackObj = null;
		callbackFun = string.Empty;
		callbackParam = null;
		owner = null;
		contentLineWidth = m_oriLineWidth;
		contentLeft = false;
		contentFontSize = 0f;
		underUIShow = false;
		monopolize = true;
		fCountdown = 0f;
		destoryWhenLoading = false;
	}

	// 显示：把选项放到构件上
	public override void reset(params object[] p)
	{
		if (m_content != null)
		{
			m_content.text = strContent;
			m_content.lineWidth = contentLineWidth;
			m_content.pivot = contentLeft ? UIWidget.WidgetPivot.Left : UIWidget.WidgetPivot.Center;
			// A positive font size becomes a uniform scale, e.g. 0.8 gives (0.8, 0.8, 1); 0
			// restores the prefab scale.
			m_content.cachedTransform.localScale = (contentFontSize > 0f) ? new Vector3(contentFontSize, contentFontSize, 1f) : m_oriContentScale;
		}
		// Empty button text falls back to the label text from the prefab.
		if (m_btnOKLabel != null) m_btnOKLabel.text = string.IsNullOrEmpty(strBtnOK) ? m_oriOKText : strBtnOK;
		if (m_btnCancelLabel != null) m_btnCancelLabel.text = string.IsNullOrEmpty(strBtnCancel) ? m_oriCancelText : strBtnCancel;
		bool showOK = style != MsgboxStyle.ONE_CANCEL_BTN;
		bool showCancel = style != MsgboxStyle.ONE_OK_BTN;
		if (m_btnOK != null)
		{
			m_btnOK.SetActive(showOK);
			// For CANCEL_OK_BTN, OK moves to Cancel's original spot and Cancel to OK's, so the
			// order flips.
			m_btnOK.transform.localPosition = (style == MsgboxStyle.CANCEL_OK_BTN) ? m_oriCancelPos : m_oriOKPos;
		}
		if (m_btnCancel != null)
		{
			m_btnCancel.SetActive(showCancel);
			m_btnCancel.transform.localPosition = (style == MsgboxStyle.CANCEL_OK_BTN) ? m_oriOKPos : m_oriCancelPos;
		}
		// The countdown restarts on every show.
		m_leftTime = fCountdown;
	}

	public bool isOwner(GameObject go)
	{
		return owner != null && !owner.Equals(null) && owner == go;
	}

	void Update()
	{
		if (m_leftTime > 0f)
		{
			m_leftTime -= Time.deltaTime;
			if (m_leftTime <= 0f)
			{
				// 倒计时到：有取消按钮按取消处理，否则按确定
				answer(style == MsgboxStyle.ONE_OK_BTN);
			}
		}
	}

	void onOK()
	{
		answer(true);
	}

	void onCancel()
	{
		answer(false);
	}

	void answer(bool ok)
	{
		GameObject obj = callbackObj;
		string fun = callbackFun;
		MsgboxResult result = new MsgboxResult();
		result.bOK = ok;
		result.callBackParam = callbackParam;
		// Zeroed so Update cannot fire a second answer while the box closes.
		m_leftTime = 0f;
		// 先关闭：回调里可能再次打开消息框
		this.hide();
		if (obj != null && !obj.Equals(null) && !string.IsNullOrEmpty(fun))
		{
			obj.SendMessage(fun, result, SendMessageOptions.DontRequireReceiver);
		}
	}
}
