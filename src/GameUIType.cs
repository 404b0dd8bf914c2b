// 界面模式：隐藏已登记界面时保留的界面名（以 ; 分隔）
public static class GameUIType
{
	public const string Fight = "UIFight";
}
