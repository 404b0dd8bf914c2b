/*
 * Holds the current UI event name in one shared static string.
 */
using System;

// 当前的界面事件名（发给被选中的碰撞体）
public class UIEvent
{
	public static string m_curEventName = string.Empty;
}
