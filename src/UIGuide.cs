/*
 * Tutorial overlay with five layouts. The caller sets the options on the instance, which the
 * Instance accessors create on demand. The reset(params) override then runs on show: it activates
 * only the group that matches type and fills its label. Type3 loads a dialogue row and advances
 * through its lines with onClickType3. Each click handler ends in finish, which hides the window
 * and then calls back. The Black layout reapplies blackColor every frame.
 */
using System;
using UnityEngine;
using App.Net;

//--------------------------------------
// 新手引导层：GuideMng 先 reset()，再设类型与该类型的字段，然后 simpleShow()
// Type1 文字提示，点击后回调；Type2 高亮区域与提示（点击判断在 GuideMng）；
// Type3 按对话表逐句播放，播完回调；Type4 文字提示，点击后回调；Black 黑幕
//--------------------------------------
[AddComponentMenu("Scripts/GUI/Single/UIGuide")]
public class UIGuide : IBaseUI<UIGuide>
{
	public enum GuideType
	{
		Type1,
		Type2,
		Type3,
		Type4,
		Black
	}

	// 构件
	public GameObject m_groupType1;
	public GameObject m_groupType2;
	public GameObject m_groupType3;
	public GameObject m_groupType4;
	public GameObject m_groupBlack;
	public UILabel m_content1;
	public UILabel m_content2;
	public UILabel m_speaker3;
	public UILabel m_line3;
	public UILabel m_content4;
	public UISprite m_black;

	// 选项
	public GuideType type = GuideType.Type1;
	public string content_1 = string.Empty;
	public GameObject callbackObj_1;
	public string callbackFun_1 = string.Empty;
	public UISprite hollowAreaSprite_2;
	public UISprite clickAreaSprite_2;
	public string content_2 = string.Empty;
	public int dialogueID_3;
	public GameObject callbackObj_3;
	public string callbackFun_3 = string.Empty;
	public string content_4 = string.Empty;
	public GameObject callbackObj_4;
	public string callbackFun_4 = string.Empty;
	public Color blackColor = Color.black;

	DialogueData m_dialogue;
	int m_dialogueLine;

	// 调用者在 simpleShow 之前就设置字段：窗口不存在时先创建
	public static new UIGuide Instance { get { return UIGuide.created(); } }
	public static new UIGuide instance { get { return UIGuide.created(); } }

	static UIGuide created()
	{
		if (MonoSingleton<UIGuide>.instance == null || MonoSingleton<UIGuide>.instance.Equals(null))
		{
			// With no live instance, UIManager creates the window by its type name before the
			// singleton is read.
			MonoSingleton<UIManager>.instance.createUI(typeof(UIGuide).ToString());
		}
		return MonoSingleton<UIGuide>.instance;
	}

	// 清空选项
	public void reset()
	{
		// The parameterless reset only clears the options; the params overload is the one that
		// displays them. Clearing the callbacks keeps an old step's callback from firing in a new
		// step.
		type = GuideType.Type1;
		content_1 = string.Empty;
		callbackObj_1 = null;
		callbackFun_1 = string.Empty;
		hollowAreaSprite_2 = null;
		clickAreaSprite_2 = null;
		content_2 = string.Empty;
		dialogueID_3 = 0;
		callbackObj_3 = null;
		callbackFun_3 = string.Empty;
		content_4 = string.Empty;
		callbackObj_4 = null;
		callbackFun_4 = string.Empty;
		blackColor = Color.black;
	}

	// 显示
	public override void reset(params object[] p)
	{
		if (m_groupType1 != null) m_groupType1.SetActive(type == GuideType.Type1);
		if (m_groupType2 != null) m_groupType2.SetActive(type == GuideType.Type2);
		if (m_groupType3 != null) m_groupType3.SetActive(type == GuideType.Type3);
		if (m_groupType4 != null) m_groupType4.SetActive(type == GuideType.Type4);
		if (m_groupBlack != null) m_groupBlack.SetActive(type == GuideType.Black);
		switch (type)
		{
		case GuideType.Type1:
			if (m_content1 != null) m_content1.text = content_1;
			break;
		case GuideType.Type2:
			if (m_content2 != null) m_content2.text = content_2;
			break;
		case GuideType.Type3:
			// The id is cast to ushort to read the row.
			m_dialogue = Game.Singleton<TableLoader>.Instance.GetRow<DialogueData>((ushort)dialogueID_3);
			m_dialogueLine = 0;
			showDialogueLine();
			break;
		case GuideType.Type4:
			if (m_content4 != null) m_content4.text = content_4;
			break;
		}
	}

	void Update()
	{
		if (type == GuideType.Black && m_black != null)
		{
			// Applied every frame, so a change to blackColor shows without showing the window
			// again.
			m_black.color = blackColor;
		}
	}

	void showDialogueLine()
	{
		// A missing row, or an index past the last line, blanks both labels. Speakers is read with
		// the same index as Lines.
		bool has = m_dialogue != null && m_dialogueLine < m_dialogue.Lines.Count;
		if (m_speaker3 != null) m_speaker3.text = has ? m_dialogue.Speakers[m_dialogueLine] : string.Empty;
		if (m_line3 != null) m_line3.text = has ? m_dialogue.Lines[m_dialogueLine] : string.Empty;
	}

	void onClickType1()
	{
		finish(callbackObj_1, callbackFun_1);
	}

	// 对话：点一次下一句，播完回调
	void onClickType3()
	{
		m_dialogueLine++;
		if (m_dialogue != null && m_dialogueLine < m_dialogue.Lines.Count)
		{
			showDialogueLine();
			return;
		}
		finish(callbackObj_3, callbackFun_3);
	}

	void onClickType4()
	{
		finish(callbackObj_4, callbackFun_4);
	}

	void finish(GameObject obj, string fun)
	{
		// The window is hidden first, so a callback that shows the guide again is not undone by
		// this hide.
		this.hide();
		if (obj != null && !obj.Equals(null) && !string.IsNullOrEmpty(fun))
		{
			// The callback is sent with no argument.
			obj.SendMessage(fun, SendMessageOptions.DontRequireReceiver);
		}
	}
}
