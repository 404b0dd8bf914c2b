using System.Collections.Generic;

// 界面文字的本地化查表：GetString("LABEL_…") 取出当前语言的文字。
// 文字表不在本工程中，表是空的，查不到的键给空串。
public static class LocalString
{
    static Dictionary<string, string> s_table = new Dictionary<string, string>();

    public static string GetString(string key)
    {
        string text;
        if (key != null && s_table.TryGetValue(key, out text))
        {
            return text;
        }
        return string.Empty;
    }
}
