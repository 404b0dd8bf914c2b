// 创建角色界面（UIMisc）用到的资源名：背景音乐、旗帜特效、随机名字文件、角色动作名。
// 随机名字文件随工程发布（StreamingAssets/）；其余属于游戏美术资源，本工程里没有，留空。
public static class CommandTable
{
    // 登录/创建角色界面的背景音乐
    public static string BGM_START = string.Empty;
    // 性别旗帜特效
    public static string EF_FLAG = string.Empty;
    // 随机名字文件（StreamingAssets 下）：姓、男名、女名
    public static string STRING_NAME1 = "name1.txt";
    /// <summary>
    /// Given-name file names beside STRING_NAME1; this class only holds the names and reads no
    /// file.
    /// </summary>
    public static string STRING_BOYNAME = "boyname.txt";
    public static string STRING_GIRLNAME = "girlname.txt";
    // 角色模型动作：站立、被选中
    public static string ACTION_STAND = string.Empty;
    /// <summary>
    /// These fields are static and not readonly, so other code can assign over the empty defaults
    /// at run time.
    /// </summary>
    public static string ACTION_SELECTFROM = string.Empty;
}
