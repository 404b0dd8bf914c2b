/*
 * Keeps one shared instance, created on the first getInstance call, and resolves keys against its
 * own table, giving an empty string for null or missing keys.
 */
using System.Collections.Generic;

// 战斗提示文字的本地化：LocalizationManager.getInstance().getString("Txt_…")。
// 文字表不在本工程中，表是空的，查不到的键给空串。
public class LocalizationManager
{
    static LocalizationManager s_instance;
    Dictionary<string, string> m_table = new Dictionary<string, string>();

    /// <summary>
    /// Creation happens on first use, not at static initialisation, and every later call returns
    /// that same object.
    /// </summary>
    public static LocalizationManager getInstance()
    {
        if (s_instance == null)
        {
            s_instance = new LocalizationManager();
        }
        return s_instance;
    }

    public string getString(string key)
    {
        string text;
        // Checking for null first keeps TryGetValue from throwing, so a null key yields
        // string.Empty like a missing one.
        if (key != null && m_table.TryGetValue(key, out text))
        {
            return text;
        }
        return string.Empty;
    }
}
