/*
 * Chat input window. reset picks the channel and can prefill the input. sendItemToChat appends a
 * bracketed item name and remembers the item. onSend takes the private target off the front of the
 * text, swaps each item tag for Control plus the encoded item, and passes the result to ChatMng.
 * The input and the item list are cleared only when ChatMng accepts the message.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Game;
using App.Net;
using App.PetPlacement;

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
		MonoSingleton<UIManager>.Instance.regeditSceneReleaseUI(base.gameObject);
	}

	public override void reset(params object[] p)
	{
		// A missing or wrongly typed first argument falls back to Common.
		m_curChannel = (p.Length > 0 && p[0] is ChatChannelText.ChatChannel) ? (ChatChannelText.ChatChannel)p[0] : ChatChannelText.ChatChannel.Common;
		if (p.Length > 1 && p[1] is string && m_input != null)
		{
			m_input.text = (string)p[1];
			// Attached items are dropped only when prefill text is given; otherwise they stay with
			// the current input.
			m_listSendItem.Clear();
		}
	}

	// 把物品附到待发送的消息上：输入框里显示为 [物品名]，发送时换成物品链接（最多 ChatMng.MaxEmbedTags 个）
	public void sendItemToChat(ItemInstance item)
	{
		if (item != null && m_listSendItem.Count < ChatMng.MaxEmbedTags)
		{
			m_listSendItem.Add(item);
			m_input.text += itemTag(item);
		}
	}

	string itemTag(ItemInstance item)
	{
		return Delimiters.OpenBracket + Singleton<BagManager>.Instance.BuildItemName(item, Singleton<TableLoader>.Instance.GetRow<ItemTemplate>(item.templateId), false) + Delimiters.CloseBracket;
	}

	// 私聊以 "@名字 " 开头（UIShare 打开私聊时预填）：名字是对象，其余是内容；[物品名] 换成 Control + 物品编码（ChatMng 按此解析）
	void onSend()
	{
		string text = (m_input != null) ? m_input.text : string.Empty;
		string target = string.Empty;
		if (m_curChannel == ChatChannelText.ChatChannel.Private && text.Length > 0 && text[0] == Delimiters.At)
		{
			int end = text.IndexOf(' ');
			if (end < 0) end = text.Length;
			// Example: "@Tom hi" gives target "Tom" and text "hi". "@Tom" alone gives target "Tom"
			// and empty text, which then returns without sending.
			target = text.Substring(1, end - 1);
			text = text.Substring(Mathf.Min(end + 1, text.Length));
		}
		foreach (ItemInstance item in m_listSendItem)
		{
			string tag = itemTag(item);
			// Only the first occurrence of each tag is replaced, and an item whose tag the user
			// deleted is skipped.
			int at = text.IndexOf(tag);
			if (at >= 0)
			{
				text = text.Substring(0, at) + Delimiters.Control + ItemInstance.A(item, Sequence.Current, 127) + text.Substring(at + tag.Length);
			}
		}
		if (string.IsNullOrEmpty(text)) return;
		if (Singleton<ChatMng>.Instance.SendChat(text, m_curChannel, target))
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
