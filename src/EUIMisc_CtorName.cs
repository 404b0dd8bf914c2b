/*
 * Values 0 to 4 follow declaration order, so inserting a member shifts the ones after it.
 */
using System;

// 窗口预设中约定的子节点名
public enum EUIMisc_CtorName
{
	offset,
	bg,
	close,
	title,
	titlebg
}
