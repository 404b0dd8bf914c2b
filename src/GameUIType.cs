using System;

// 界面模式
public enum GameUIType
{
	Fight
}
