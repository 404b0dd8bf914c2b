/*
 * Maps UI text keys to strings through one static dictionary, falling back to an empty string.
 */
using System.Collections.Generic;

// 界面文字的本地化查表：GetString("LABEL_…") 取出当前语言的文字。
// 文字表不在本工程中，查不到的键给空串；只有程序要用的回调名照写。
public static class LocalString
{
    static Dictionary<string, string> s_table = new Dictionary<string, string>
    {
        // 注册成功提示框的回调（UIMisc.callbaceAccountMngOK）
        { "LABEL_UIMISC_LABEL39", "callbaceAccountMngOK" },
    };

    public static string GetString(string key)
    {
        string text;
        // The null test comes first because Dictionary.TryGetValue throws ArgumentNullException on
        // a null key; unknown keys also end at string.Empty.
        if (key != null && s_table.TryGetValue(key, out text))
        {
            return text;
        }
        return string.Empty;
    }
}
