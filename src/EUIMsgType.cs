using System;

// 界面之间 SendMessage 用的方法名
public enum EUIMsgType
{
	eShow
}
