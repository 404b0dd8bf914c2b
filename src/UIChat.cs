using System;
using System.Collections.Generic;
using UnityEngine;
using Game;

//--------------------------------------
// 聊天窗口：simpleShow(频道, 预填文字)；物品可附到待发消息上；发送交给 ChatMng
//--------------------------------------
[AddComponentMenu("Scripts/GUI/Single/UIChat")]
public class UIChat : IBaseUI<UIChat>
{
	public UIInput m_input;

	ChatChannelText.ChatChannel m_curChannel;
	List<ItemInstance> m_listSendItem = new List<ItemInstance>();

	private void Start()
	{
		MonoSingleton<UIManager>.A.regeditSceneReleaseUI(base.gameObject);
	}

	public override void reset(params object[] p)
	{
		if (p.Length > 0 && p[0] is ChatChannelText.ChatChannel)
		{
			m_curChannel = (ChatChannelText.ChatChannel)p[0];
		}
		if (p.Length > 1 && p[1] is string && m_input != null)
		{
			m_input.text = (string)p[1];
		}
	}

	// 把物品附到待发送的消息上
	public void sendItemToChat(ItemInstance item)
	{
		if (item != null && !m_listSendItem.Contains(item))
		{
			m_listSendItem.Add(item);
		}
	}

	void onSend()
	{
		string text = (m_input != null) ? m_input.text : string.Empty;
		if (string.IsNullOrEmpty(text)) return;
		if (Singleton<ChatMng>.A.SendChat(text, m_curChannel, string.Empty))
		{
			m_input.text = string.Empty;
			m_listSendItem.Clear();
		}
	}

	void onClose()
	{
		base.hide();
	}
}
