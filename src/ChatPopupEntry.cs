/*
 * Plain data: the text and the item list both start empty, never null.
 */
using System;
using System.Collections.Generic;
using Game;

// 聊天弹出列表中的一条：文字与其中的物品
public class ChatPopupEntry
{
	public string text = string.Empty;
	public List<ItemInstance> items = new List<ItemInstance>();
}
