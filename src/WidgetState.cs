using System;

// 链接文字被点击时交给 LinkTextFormatter.HandleLinkClick 的内容
public class WidgetState
{
	public string Text = string.Empty;
}
