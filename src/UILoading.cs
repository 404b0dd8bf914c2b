/*
 * Loading screen with a static tip list filled from a text table. Each show restarts progress and
 * picks a random tip. It also hides a message box that is flagged destoryWhenLoading. Update
 * advances progress only while a callback target is set and fires the callback once when the bar
 * is full.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

//--------------------------------------
// 加载界面：显示一条随机提示与进度；进度走满后回调 callbackObj 上的 callbackFun(callbackParam)
//--------------------------------------
[AddComponentMenu("Scripts/GUI/Single/UILoading")]
public class UILoading : IBaseUI<UILoading>
{
	/// <summary>
	/// Shared by every instance and filled only by loadLoadingTipTable; when it is empty, no tip is
	/// shown.
	/// </summary>
	public static List<string> s_loadingTips = new List<string>();

	public UILabel m_tip;
	public UISlider m_progress;
	public float m_loadTime = 1f;

	public bool isFightLoading;
	public GameObject callbackObj;
	public string callbackFun = string.Empty;
	public object callbackParam;

	float m_elapsed;

	// 其他模块随时读取 isFightLoading：窗口不存在时先创建
	public static UILoading m_instance { get { return UILoading.created(); } }
	public static new UILoading instance { get { return UILoading.created(); } }

	static UILoading created()
	{
		if (MonoSingleton<UILoading>.instance == null || MonoSingleton<UILoading>.instance.Equals(null))
		{
			MonoSingleton<UIManager>.instance.createUI(typeof(UILoading).ToString());
		}
		return MonoSingleton<UILoading>.instance;
	}

	// 加载提示表：首行为表头，其后每行 "序号,提示"
	public static void loadLoadingTipTable(StringReader reader)
	{
		s_loadingTips.Clear();
		if (reader != null)
		{
			reader.ReadLine();
			for (;;)
			{
				string text = reader.ReadLine();
				if (text == null)
				{
					break;
				}
				// Lines without a comma are skipped, and only the second field is kept, so a tip
				// with a comma is cut there: "3,go,now" keeps "go".
				string[] fields = text.Split(new char[] { ',' });
				if (fields.Length > 1)
				{
					s_loadingTips.Add(fields[1]);
				}
			}
			reader.Close();
		}
	}

	// reset(true)：清除上一次的回调；每次显示都从头走进度并换一条提示
	public override void reset(params object[] p)
	{
		// Only a boxed bool true clears the callback; otherwise fields set before showing survive.
		if (p.Length > 0 && p[0] is bool && (bool)p[0])
		{
			isFightLoading = false;
			callbackObj = null;
			callbackFun = string.Empty;
			callbackParam = null;
		}
		m_elapsed = 0f;
		if (m_progress != null) m_progress.sliderValue = 0f;
		if (m_tip != null) m_tip.text = (s_loadingTips.Count > 0) ? s_loadingTips[UnityEngine.Random.Range(0, s_loadingTips.Count)] : string.Empty;
		if (IBaseUI<UIMsgbox>.isSimpleShow() && MonoSingleton<UIMsgbox>.instance.destoryWhenLoading)
		{
			IBaseUI<UIMsgbox>.simpleHide();
		}
	}

	void Update()
	{
		// With no callback target the bar stays where it is.
		if (callbackObj == null || callbackObj.Equals(null)) return;
		m_elapsed += Time.deltaTime;
		// For example, m_loadTime 2 and 0.5 s elapsed gives 0.25; a non-positive m_loadTime
		// completes at once.
		float process = (m_loadTime > 0f) ? Mathf.Clamp01(m_elapsed / m_loadTime) : 1f;
		if (m_progress != null) m_progress.sliderValue = process;
		if (process >= 1f)
		{
			GameObject obj = callbackObj;
			// Cleared before sending, so the callback fires once and Update goes idle even if the
			// receiver reopens loading.
			callbackObj = null;
			if (!string.IsNullOrEmpty(callbackFun))
			{
				obj.SendMessage(callbackFun, callbackParam, SendMessageOptions.DontRequireReceiver);
			}
		}
	}
}
