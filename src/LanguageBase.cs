// Player 用到的本地化文字（提示、日志格式）。文字本身不在本工程中，留空。
public static class LanguageBase
{
    /// <summary>
    /// Thirteen lbPlayer fields all begin as empty strings, so any text formatted from them comes
    /// out empty until something assigns them at runtime.
    /// </summary>
    public static string lbPlayer0001 = string.Empty;
    public static string lbPlayer0002 = string.Empty;
    public static string lbPlayer0003 = string.Empty;
    public static string lbPlayer0004 = string.Empty;
    public static string lbPlayer0005 = string.Empty;
    public static string lbPlayer0006 = string.Empty;
    public static string lbPlayer0007 = string.Empty;
    public static string lbPlayer0008 = string.Empty;
    public static string lbPlayer0009 = string.Empty;
    public static string lbPlayer0010 = string.Empty;
    public static string lbPlayer0011 = string.Empty;
    public static string lbPlayer0012 = string.Empty;
    public static string lbPlayer0013 = string.Empty;
}
