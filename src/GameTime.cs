/*
 * Holds the game's shared per-frame state as plain static fields, plus many alias properties that
 * read those fields or Unity's Time, so every caller sees one value per frame whatever name it
 * uses. LoadConfig can overwrite any public static field by name from a text table, which is why
 * tunable settings are mutable fields rather than constants. The rest are stateless helpers:
 * table-cell parsers that turn missing or bad text into 0, false or empty results, UIInput
 * validators, device-keyed AES for stored passwords, a frame-based smoother, and vector and
 * UI-pixel conversions built on the screen fields.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using Game;
using App.Codecs;
using App.Display;

// 全局的时间、屏幕与小工具：
// 时钟与定时标志由 Main.Update 每帧写入，界面尺寸由 UIManager.refreshScreenInfo 写入，其余名字是读它们的别名；
// 另有表格字段的解析、向量比较、相机插值、输入校验、密码加解密等工具函数。
public static class GameTime
{
    //==========时钟（Main.Update 每帧写）==========
    public static float curTime;            // Time.time
    public static float curRealTime;        // Time.realtimeSinceStartup
    public static bool isEvenTiming;        // 当前是偶数秒
    public static float curOddEvenTime;     // 两秒一个来回的 0..1 三角波（闪烁用）
    public static uint curServerLogicTime;  // 服务器时间（秒）
    public static string curRealHostName = string.Empty;  // 当前连接的服务器地址

    // 各周期的定时标志：距上次触发超过该周期的那一帧为 true
    public static bool is005sTiming;
    public static bool is01sTiming;
    public static bool is02sTiming;
    public static bool is05sTiming;
    public static bool is1sTiming;
    public static bool is2sTiming;
    public static bool is5sTiming;
    public static bool is10sTiming;
    public static bool is30sTiming;

    // 帧率统计（每半秒）：etp 每帧平均耗时，fps 帧率
    public static float etp;
    public static float fps;

    // 读定时标志的别名
    public static bool isCheckFrame { get { return is01sTiming; } }   // 分帧加载模型
    public static bool IsLoaded { get { return is01sTiming; } }
    public static bool m_bInited { get { return is01sTiming; } }
    public static bool awl { get { return is02sTiming; } }            // 界面文字刷新
    public static bool tick { get { return is05sTiming; } }
    public static bool slowTick { get { return is1sTiming; } }
    public static bool IsSecondTick { get { return is1sTiming; } }

    // 游戏时间（受 timeScale 影响）
    public static float time { get { return Time.time; } }
    public static float curtime { get { return Time.time; } }
    public static float CurrentTime { get { return Time.time; } }
    public static float logicTime { get { return Time.time; } }
    public static float Now { get { return Time.time; } }
    public static float deltaTime { get { return Time.deltaTime; } }
    public static float updateSmoothDeltaTime { get { return Time.smoothDeltaTime; } }
    // 真实时间（不受 timeScale 影响）
    public static float realTime { get { return Time.realtimeSinceStartup; } }
    public static float realtime { get { return Time.realtimeSinceStartup; } }
    public static float RealTime { get { return Time.realtimeSinceStartup; } }
    public static float realtimeSinceStartup { get { return Time.realtimeSinceStartup; } }
    public static float RealtimeSinceStartup { get { return Time.realtimeSinceStartup; } }
    public static float unscaledTime { get { return Time.unscaledTime; } }
    public static float awg { get { return Time.realtimeSinceStartup; } }   // 界面动画计时
    public static float awh { get { return Time.realtimeSinceStartup; } }   // 请求间隔计时（秒）
    /// <summary>
    /// Reads curOddEvenTime, not Unity's clock, so it only changes when that field is written.
    /// </summary>
    public static float aws { get { return curOddEvenTime; } }             // 闪烁的透明度

    //==========屏幕（UIManager.refreshScreenInfo 写）==========
    public static int axa;      // 屏幕宽（像素）
    public static int axb;      // 屏幕高（像素）
    public static float axc;    // UIRoot.pixelSizeAdjustment：屏幕像素 → 界面像素
    public static float axd;    // 界面虚拟宽
    public static float axe;    // 界面虚拟高
    /// <summary>
    /// curScreenW and curScreenH give the pixel size, while the other aliases here all return the
    /// virtual UI size.
    /// </summary>
    public static int curScreenW { get { return axa; } }
    public static int curScreenH { get { return axb; } }
    public static float UI_VIRTUAL_W { get { return axd; } }
    public static float UI_VIRTUAL_H { get { return axe; } }
    public static float SCREEN_WIDTH { get { return axd; } }
    public static float DEFAULT_SCREEN_HEIGHT { get { return axe; } }
    public static float s_nViewSize { get { return axd; } }

    // 本帧有没有按下（点击或触摸开始）
    public static bool touchDown
    {
        get
        {
            if (Input.GetMouseButtonDown(0))
            {
                return true;
            }
            // Any touch in its Began phase counts, so one new finger during a multi-touch still
            // reports a press.
            for (int i = 0; i < Input.touchCount; ++i)
            {
                if (Input.GetTouch(i).phase == TouchPhase.Began)
                {
                    return true;
                }
            }
            return false;
        }
    }
    public static bool awt { get { return touchDown; } }
    public static bool awu { get { return touchDown; } }

    //==========设置（可由 LoadConfig 的配置表改写）==========
    public static string uniqueId = string.Empty;           // 设备号_系统_计数
    public static string logHeatBeatCounter = "0";
    public static bool HighQualityMode;                     // 画质为高
    public static int LanguageId;                           // 三位的语言/版本号
    public static ushort m_VersionNumber;                   // 登录验证时上报的版本号
    public static string m_VersionURLForIOS = string.Empty; // 版本过低时打开的更新地址
    public static ushort m_gameVersionInfo;                 // 包头：版本
    public static ushort rspPingCmd;                        // 包头：心跳回应命令
    public static ushort m_pingTimeOut;                     // 包头：心跳超时
    public static float DEFAULT_COUNTDOWN = 10f;            // 消息框自动关闭倒计时（秒）
    public static float MSGBOX_COUNTDOWN = 10f;
    // 相机
    public static float m_fDefaultCameraFollowSmooth = 0.3f;   // 相机跟随的平滑时间（引导时临时改大）
    public static float SmoothTime { get { return m_fDefaultCameraFollowSmooth; } }
    public static float updateGameTime { get { return m_fDefaultCameraFollowSmooth; } }
    public static float dragYawSpeed = 30f;            // 拖动：每像素每秒转的角度
    public static float dragPitchSpeed = 15f;
    public static float scrollSpeed = 10f;             // 缩放：每单位每秒拉近的距离
    public static float screenToViewAngleXMulti = 30f;
    public static float screenToViewAngleYMulti = 15f;
    public static float screenToViewMultiDistance = 10f;

    // 配置表：每行 "名字,值"（# 开头为注释），名字是本类的一个静态字段，值按字段类型解析
    public static void LoadConfig(StringReader sr)
    {
        // A null reader is ignored; otherwise the reader is closed after the last line, so the
        // caller cannot read from it again.
        if (sr == null)
        {
            return;
        }
        string line;
        while ((line = sr.ReadLine()) != null)
        {
            // Only a '#' in the very first column marks a comment.
            if (string.IsNullOrEmpty(line) || line[0] == '#')
            {
                continue;
            }
            // Every comma splits, and only the first two pieces are used, so a string value
            // containing commas is cut: "m_VersionURLForIOS,a,b" stores "a".
            string[] fields = line.Split(',');
            if (fields.Length < 2)
            {
                continue;
            }
            // The name must match a public static field exactly, including case; alias properties
            // cannot be set this way, and unknown names are skipped silently.
            FieldInfo field = typeof(GameTime).GetField(fields[0].Trim(), BindingFlags.Public | BindingFlags.Static);
            if (field == null)
            {
                continue;
            }
            string value = fields[1].Trim();
            if (field.FieldType == typeof(string))
            {
                field.SetValue(null, value);
            }
            else if (field.FieldType == typeof(bool))
            {
                field.SetValue(null, ParseBool(value));
            }
            else if (field.FieldType == typeof(float))
            {
                field.SetValue(null, ToFloat(value));
            }
            else if (field.FieldType.IsPrimitive)
            {
                // Other primitive types go through ToInt and Convert.ChangeType:
                // "m_pingTimeOut,30" stores ushort 30. A value outside the field's range, such as
                // 70000 for a ushort, makes ChangeType throw OverflowException and ends the load
                // there. Non-primitive field types are left unchanged.
                field.SetValue(null, Convert.ChangeType(ToInt(value), field.FieldType, CultureInfo.InvariantCulture));
            }
        }
        sr.Close();
    }

    //==========每帧取值==========
    public static uint getServerLogicTime()
    {
        NetMng net = MonoSingleton<NetMng>.Instance;
        // Without a NetMng the server time reads as 0.
        return net != null ? net.CurServerTime32 : 0;
    }

    public static string getRealHostName()
    {
        NetMng net = MonoSingleton<NetMng>.Instance;
        if (net == null)
        {
            return string.Empty;
        }
        // Prefers the current server config's host, then the account server host, and finally an
        // empty string.
        if (net.m_curServerCfg != null && !string.IsNullOrEmpty(net.m_curServerCfg.Host))
        {
            return net.m_curServerCfg.Host;
        }
        return net.m_strAccountServerHost ?? string.Empty;
    }

    //==========表格字段解析==========
    // 整数：空或非法给 0；超出 int 的无符号值按位保留（调用方再转 uint）
    public static int ToInt(string s)
    {
        if (string.IsNullOrEmpty(s))
        {
            return 0;
        }
        s = s.Trim();
        long l;
        // Examples: "42" gives 42; "4294967295" parses as a long and the unchecked cast keeps its
        // low 32 bits, giving -1, which a caller casting to uint reads back as 4294967295.
        if (long.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out l))
        {
            return unchecked((int)l);
        }
        double d;
        if (double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out d))
        {
            // Decimal text falls back to the double parse and is truncated toward zero: "3.7"
            // gives 3 and "-3.7" gives -3; anything else unparsable gives 0.
            return (int)d;
        }
        return 0;
    }
    public static int ToInt(byte b) { return b; }
    public static int F(string s) { return ToInt(s); }
    public static int ParseInt(string s) { return ToInt(s); }
    public static int ParseNumber(string s) { return ToInt(s); }
    public static int CharArrayToNumber(string s) { return ToInt(s); }

    public static float ToFloat(string s)
    {
        if (string.IsNullOrEmpty(s))
        {
            return 0f;
        }
        float f;
        // InvariantCulture makes '.' the decimal separator on every device locale, and since
        // thousands separators are not allowed, "1,5" fails and gives 0.
        if (float.TryParse(s.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out f))
        {
            return f;
        }
        return 0f;
    }
    public static float f(string s) { return ToFloat(s); }
    public static float ParseFloat(string s) { return ToFloat(s); }

    // "1"/"0" 或 "true"/"false"
    public static bool ParseBool(string s)
    {
        if (string.IsNullOrEmpty(s))
        {
            return false;
        }
        bool b;
        // bool.TryParse takes "true" and "false" in any letter case; other text goes through
        // ToInt, so "2" is true and "yes" is false.
        if (bool.TryParse(s.Trim(), out b))
        {
            return b;
        }
        return ToInt(s) != 0;
    }

    // 单个数值的表格字段
    public static Group ParseField(string s)
    {
        // The number is narrowed to a byte first, so "300" becomes 44.
        return (Group)(byte)ToInt(s);
    }

    // 分号分隔的整数列表
    public static int[] ParseInts(string s)
    {
        if (string.IsNullOrEmpty(s))
        {
            return new int[0];
        }
        // Empty pieces become 0: "1;;3" gives [1, 0, 3], and a trailing ';' adds a final 0.
        string[] parts = s.Split(';');
        int[] result = new int[parts.Length];
        for (int i = 0; i < parts.Length; ++i)
        {
            result[i] = ToInt(parts[i]);
        }
        return result;
    }

    // 表格里的台词：写成 \n 的换行还原成真换行
    public static string ParseSpeech(string s)
    {
        // Null gives an empty string rather than null.
        return s == null ? string.Empty : s.Replace("\\n", "\n");
    }

    // "x:y:z" → 坐标
    public static Vector3 c(string s)
    {
        Vector3 v = Vector3.zero;
        if (string.IsNullOrEmpty(s))
        {
            return v;
        }
        // Both ':' and ',' separate parts, and missing parts stay 0, so "1:2" gives (1, 2, 0);
        // extra parts are ignored.
        string[] parts = s.Split(':', ',');
        if (parts.Length > 0) v.x = ToFloat(parts[0]);
        if (parts.Length > 1) v.y = ToFloat(parts[1]);
        if (parts.Length > 2) v.z = ToFloat(parts[2]);
        return v;
    }

    //==========文字==========
    // 去掉末尾多余的分隔符
    public static void FormatLabel(ref string text, string separator)
    {
        if (text == null || string.IsNullOrEmpty(separator))
        {
            return;
        }
        // Repeats until no trailing separator is left: "a,b,," with "," becomes "a,b".
        while (text.EndsWith(separator, StringComparison.Ordinal))
        {
            text = text.Substring(0, text.Length - separator.Length);
        }
    }

    public static string FormatParams(string format, object[] args)
    {
        if (format == null)
        {
            return string.Empty;
        }
        // Without arguments the text is returned as is, so braces in it are never parsed; with
        // arguments, a malformed placeholder makes string.Format throw FormatException.
        if (args == null || args.Length == 0)
        {
            return format;
        }
        return string.Format(format, args);
    }

    // JSON 对象里某键的文字，没有时给空串
    public static string GetJsonString(Dictionary<string, object> json, string key)
    {
        object value;
        if (json != null && key != null && json.TryGetValue(key, out value) && value != null)
        {
            // Non-string values give their ToString text, so a long 5 gives "5" and a bool true
            // gives "True".
            return value.ToString();
        }
        return string.Empty;
    }
    public static string GetValue(Dictionary<string, object> json, string key) { return GetJsonString(json, key); }

    // 随机取一个姓和一个名
    public static string getRandomName(List<string> familyNames, List<string> givenNames)
    {
        string name = string.Empty;
        if (familyNames != null && familyNames.Count > 0)
        {
            // Random.Range with int bounds excludes the upper bound, so every index from 0 to
            // Count - 1 can be picked; a null or empty list just leaves that part out.
            name += familyNames[UnityEngine.Random.Range(0, familyNames.Count)].Trim();
        }
        if (givenNames != null && givenNames.Count > 0)
        {
            name += givenNames[UnityEngine.Random.Range(0, givenNames.Count)].Trim();
        }
        return name;
    }

    // 打开链接
    public static void A(string url)
    {
        if (!string.IsNullOrEmpty(url))
        {
            Application.OpenURL(url);
        }
    }

    //==========输入校验（UIInput.InputValidator：返回 0 拒收这个字符）==========
    // 账号：字母、数字、下划线
    public static char OnAccountValidator(string text, char ch)
    {
        if ((ch >= 'a' && ch <= 'z') || (ch >= 'A' && ch <= 'Z') || (ch >= '0' && ch <= '9') || ch == '_')
        {
            return ch;
        }
        return (char)0;
    }

    // 密码：除空格外的可见 ASCII 字符
    public static char OnPassWordValidator(string text, char ch)
    {
        // Accepts 0x21 '!' through 0x7E '~'.
        if (ch > ' ' && ch <= '~')
        {
            return ch;
        }
        return (char)0;
    }

    // 邮箱：字母、数字、. _ - +，以及一个 @
    public static char OnEmailValidator(string text, char ch)
    {
        if ((ch >= 'a' && ch <= 'z') || (ch >= 'A' && ch <= 'Z') || (ch >= '0' && ch <= '9') || ch == '.' || ch == '_' || ch == '-' || ch == '+')
        {
            return ch;
        }
        // An '@' is let through only while the text has none yet; a null text, as passed by
        // OnAccountMngEmailValidator, always allows it.
        if (ch == '@' && (text == null || text.IndexOf('@') < 0))
        {
            return ch;
        }
        return (char)0;
    }

    // 角色名：汉字、字母、数字
    public static char OnChineseValidator(string text, char ch)
    {
        // 0x4E00-0x9FA5 is the common CJK Unified Ideographs range; full-width letters and digits
        // fall outside every test and are rejected.
        if ((ch >= 0x4e00 && ch <= 0x9fa5) || (ch >= 'a' && ch <= 'z') || (ch >= 'A' && ch <= 'Z') || (ch >= '0' && ch <= '9'))
        {
            return ch;
        }
        return (char)0;
    }

    // 完整的邮箱：名@域名.后缀
    public static bool OnAccountMngEmailValidator(string email)
    {
        if (string.IsNullOrEmpty(email))
        {
            return false;
        }
        int at = email.IndexOf('@');
        if (at <= 0 || at != email.LastIndexOf('@'))
        {
            return false;
        }
        string domain = email.Substring(at + 1);
        int dot = domain.LastIndexOf('.');
        if (dot <= 0 || dot == domain.Length - 1)
        {
            return false;
        }
        foreach (char ch in email)
        {
            if (ch != '@' && OnEmailValidator(null, ch) == 0)
            {
                return false;
            }
        }
        return true;
    }

    // 角色名：非空，每个字符都合规
    public static bool IsValidRoleName(string name)
    {
        if (string.IsNullOrEmpty(name) || name.Trim().Length == 0)
        {
            return false;
        }
        foreach (char ch in name)
        {
            // The validator ignores its text argument, so passing the whole name changes nothing.
            if (OnChineseValidator(name, ch) == 0)
            {
                return false;
            }
        }
        return true;
    }

    //==========密码加解密（存进设置文件的密码）==========
    // 以本机设备号为密钥的 AES：密文是随机 IV 加密文的 Base64；解不开给空串
    public class StringEncryptor
    {
        byte[] Key()
        {
            using (SHA256 sha = SHA256.Create())
            {
                // SHA-256 of the device identifier gives a 32-byte key, so AES runs with a 256-bit
                // key, and text saved on one device cannot be decrypted with another device's key.
                return sha.ComputeHash(Encoding.UTF8.GetBytes(SystemInfo.deviceUniqueIdentifier));
            }
        }

        public string EncryptString(string plain)
        {
            if (string.IsNullOrEmpty(plain))
            {
                return string.Empty;
            }
            using (Aes aes = Aes.Create())
            {
                aes.Key = Key();
                // A fresh random IV on each call makes the same password encrypt to different text
                // each time; the IV is stored in front so decryption can recover it.
                aes.GenerateIV();
                byte[] data = Encoding.UTF8.GetBytes(plain);
                byte[] cipher = aes.CreateEncryptor().TransformFinalBlock(data, 0, data.Length);
                byte[] all = new byte[aes.IV.Length + cipher.Length];
                Buffer.BlockCopy(aes.IV, 0, all, 0, aes.IV.Length);
                Buffer.BlockCopy(cipher, 0, all, aes.IV.Length, cipher.Length);
                return Convert.ToBase64String(all);
            }
        }

        public string DecryptString(string cipherText)
        {
            if (string.IsNullOrEmpty(cipherText))
            {
                return string.Empty;
            }
            try
            {
                byte[] all = Convert.FromBase64String(cipherText);
                using (Aes aes = Aes.Create())
                {
                    aes.Key = Key();
                    // BlockSize is 128 bits, so the first 16 bytes are read back as the IV that
                    // EncryptString placed there.
                    byte[] iv = new byte[aes.BlockSize / 8];
                    // Data no longer than the IV holds no ciphertext, so it returns empty.
                    if (all.Length <= iv.Length)
                    {
                        return string.Empty;
                    }
                    Buffer.BlockCopy(all, 0, iv, 0, iv.Length);
                    aes.IV = iv;
                    byte[] plain = aes.CreateDecryptor().TransformFinalBlock(all, iv.Length, all.Length - iv.Length);
                    return Encoding.UTF8.GetString(plain);
                }
            }
            catch (FormatException)
            {
                // Text that is not Base64 lands here; a wrong key or damaged data usually fails
                // the padding check and lands in the next catch.
                return string.Empty;
            }
            catch (CryptographicException)
            {
                return string.Empty;
            }
        }
    }
    /// <summary>
    /// One shared instance; it keeps no state and derives the key on every call.
    /// </summary>
    public static readonly StringEncryptor EncryptHelper = new StringEncryptor();

    //==========数值==========
    // 比值，分母为 0 时给 0
    public static float A(float a, float b) { return b != 0f ? a / b : 0f; }
    public static float Ratio(float a, float b) { return A(a, b); }
    public static float SafeRatio(float a, float b) { return A(a, b); }
    public static float CalcProgress(float a, float b) { return A(a, b); }
    /// <summary>
    /// Converting to float before dividing avoids integer division: Divide(1, 4) is 0.25, not 0.
    /// </summary>
    public static float Divide(uint a, uint b) { return b != 0 ? (float)a / b : 0f; }
    public static float getFraction(uint a, uint b) { return Divide(a, b); }

    // 平滑阻尼（同 Mathf.SmoothDamp，步长取本帧 deltaTime）
    public static float SmoothDamp(float current, float target, ref float velocity, float smoothTime)
    {
        float dt = Time.deltaTime;
        // A paused frame returns current unchanged and leaves velocity as it is, which also keeps
        // dt from being 0 in the division further down.
        if (dt <= 0f)
        {
            return current;
        }
        // The floor keeps omega finite when smoothTime is 0 or negative.
        smoothTime = Mathf.Max(0.0001f, smoothTime);
        float omega = 2f / smoothTime;
        float x = omega * dt;
        // A polynomial approximation of e^-x, the decay of a critically damped spring over this
        // frame.
        float exp = 1f / (1f + x + 0.48f * x * x + 0.235f * x * x * x);
        float change = current - target;
        float temp = (velocity + omega * change) * dt;
        velocity = (velocity - omega * temp) * exp;
        float output = target + (change + temp) * exp;
        // If the step would carry past the target, it snaps to the target and sets velocity to 0,
        // since output - target is then 0.
        if ((target - current > 0f) == (output > target))
        {
            output = target;
            velocity = (output - target) / dt;
        }
        return output;
    }
    public static float A(float current, float target, ref float velocity, float smoothTime) { return SmoothDamp(current, target, ref velocity, smoothTime); }
    public static float a(float current, float target, ref float velocity, float smoothTime) { return SmoothDamp(current, target, ref velocity, smoothTime); }
    public static float smoothStep(float current, float target, ref float velocity, float smoothTime) { return SmoothDamp(current, target, ref velocity, smoothTime); }

    //==========向量==========
    public static float Distance(Vector3 a, Vector3 b) { return Vector3.Distance(a, b); }

    // 两点距离不超过 range
    public static bool IsWithinDistance(Vector3 a, Vector3 b, float range) { return (a - b).sqrMagnitude <= range * range; }
    public static bool A(Vector3 a, Vector3 b, float range) { return IsWithinDistance(a, b, range); }
    public static bool IsInRange(Vector3 a, Vector3 b, float range) { return IsWithinDistance(a, b, range); }
    public static bool isPositionNear(Vector3 a, Vector3 b, float range) { return IsWithinDistance(a, b, range); }
    public static bool isSame(Vector3 a, Vector3 b, float range) { return IsWithinDistance(a, b, range); }
    public static bool isApproximately(Vector3 a, Vector3 b, float range) { return IsWithinDistance(a, b, range); }
    public static bool Approximately(Vector3 a, Vector3 b, float range) { return IsWithinDistance(a, b, range); }
    // 两点距离超过 range
    public static bool isAbnormalDis(Vector3 a, Vector3 b, float range) { return !IsWithinDistance(a, b, range); }

    // 相机相对目标的位置：水平角 yaw、俯仰角 pitch（度）、距离 dis，俯仰为正时在目标上方、朝向目标
    public static Vector3 rDir(float yaw, float pitch, float dis)
    {
        float y = yaw * Mathf.Deg2Rad;
        float p = pitch * Mathf.Deg2Rad;
        float flat = dis * Mathf.Cos(p);
        // Examples with dis 10: yaw 0, pitch 0 gives (0, 0, -10); yaw 90, pitch 0 gives about
        // (-10, 0, 0); pitch 90 gives about (0, 10, 0).
        return new Vector3(-flat * Mathf.Sin(y), dis * Mathf.Sin(p), -flat * Mathf.Cos(y));
    }
    public static Vector3 vectMultiplyScalar(float yaw, float pitch, float dis) { return rDir(yaw, pitch, dis); }

    //==========物体==========
    // 物体及全部子物体换到某一层
    public static void setLayer(GameObject go, int layer)
    {
        if (go == null)
        {
            return;
        }
        go.layer = layer;
        // Enumerating a Transform visits every direct child, active or not, and the recursion
        // reaches all descendants.
        foreach (Transform child in go.transform)
        {
            setLayer(child.gameObject, layer);
        }
    }
    public static void ChangeObjectLayer(GameObject go, int layer) { setLayer(go, layer); }
    public static void A(GameObject go, int layer) { setLayer(go, layer); }

    // 物体及子物体所有渲染器合起来的大小，每一维至少 minSize
    public static void CalculateObjectSizeWithChildren(GameObject go, Vector3 minSize, out Vector3 size)
    {
        size = minSize;
        if (go == null)
        {
            return;
        }
        bool found = false;
        Bounds bounds = new Bounds(go.transform.position, Vector3.zero);
        // This overload of GetComponentsInChildren includes go's own renderer but skips inactive
        // objects.
        foreach (Renderer r in go.GetComponentsInChildren<Renderer>())
        {
            if (!found)
            {
                bounds = r.bounds;
                found = true;
            }
            else
            {
                bounds.Encapsulate(r.bounds);
            }
        }
        if (found)
        {
            // Applied per axis: bounds (2, 0.1, 3) with minSize (1, 1, 1) gives (2, 1, 3); with no
            // renderer the result is minSize itself.
            size = Vector3.Max(bounds.size, minSize);
        }
    }

    // 战斗相机震动 times 下，历时 duration 秒
    public static void Shake(byte times, float duration)
    {
        FightMng fight = MonoSingleton<FightMng>.Instance;
        // A times value of 0 returns here, which also keeps step from dividing by zero.
        if (fight == null || fight.m_cameraFight == null || times == 0)
        {
            return;
        }
        fight.StartCoroutine(shakeProcess(fight.m_cameraFight, times, duration));
    }

    static IEnumerator shakeProcess(Transform cam, byte times, float duration)
    {
        Vector3 origin = cam.localPosition;
        // Example: times 3 and duration 0.6 give six 0.1 s steps that alternate up and down. Their
        // amplitudes start at 0.1 and fall by a sixth of 0.1 each step, and the start position is
        // then restored.
        float step = duration / (times * 2);
        for (int i = 0; i < times * 2; ++i)
        {
            float amount = 0.1f * (1f - (float)i / (times * 2));
            cam.localPosition = origin + ((i % 2 == 0) ? Vector3.up : Vector3.down) * amount;
            yield return new WaitForSeconds(step);
        }
        cam.localPosition = origin;
    }

    //==========界面坐标（“原始像素”：界面虚拟像素，原点左下）==========
    // t 在 root 之下的累计缩放；includeSelf 含 t 自己，includeRoot 含 root 自己
    public static Vector3 GetLocalScaleAgainstRoot(Transform t, Transform root, bool includeSelf, bool includeRoot)
    {
        Vector3 scale = Vector3.one;
        if (t == null)
        {
            return scale;
        }
        // With includeSelf false the walk starts at the parent, so t's own scale is skipped.
        Transform cur = includeSelf ? t : t.parent;
        while (cur != null && cur != root)
        {
            scale = Vector3.Scale(scale, cur.localScale);
            cur = cur.parent;
        }
        // If root is not an ancestor of t, the walk reaches the top with cur null, so every
        // ancestor's scale is included and root's is not.
        if (includeRoot && cur != null)
        {
            scale = Vector3.Scale(scale, cur.localScale);
        }
        return scale;
    }
    public static Vector3 A(Transform t, Transform root, bool includeSelf, bool includeRoot) { return GetLocalScaleAgainstRoot(t, root, includeSelf, includeRoot); }

    // 世界坐标在相机里的界面像素位置
    public static Vector2 GetOriginalPixelPosAgainstCamera(Vector3 worldPos, Camera cam)
    {
        if (cam == null)
        {
            return Vector2.zero;
        }
        Vector3 screen = cam.WorldToScreenPoint(worldPos);
        // WorldToScreenPoint gives screen pixels with the origin at the bottom left; axc converts
        // them to UI pixels, and depth is dropped.
        return new Vector2(screen.x * axc, screen.y * axc);
    }
    public static Vector2 A(Vector3 worldPos, Camera cam) { return GetOriginalPixelPosAgainstCamera(worldPos, cam); }

    // 最近一次点击/触摸的屏幕像素位置
    static Vector2 touchScreenPos()
    {
        for (int i = 0; i < Input.touchCount; ++i)
        {
            // The loop returns on its first pass, so with touches present this is always touch 0;
            // with none it falls back to the mouse position.
            return Input.GetTouch(i).position;
        }
        return new Vector2(Input.mousePosition.x, Input.mousePosition.y);
    }

    // 本帧按下时给出按下位置（界面像素）
    public static bool GetScreenOriginalPixelPos(out Vector2 pos)
    {
        if (touchDown)
        {
            Vector2 p = touchScreenPos();
            pos = new Vector2(p.x * axc, p.y * axc);
            return true;
        }
        pos = Vector2.zero;
        return false;
    }
    public static bool getTouchV2Pos(out Vector2 pos) { return GetScreenOriginalPixelPos(out pos); }

    // 点击位置（界面像素），flipY 时原点改在左上
    public static Vector2 A(bool flipY)
    {
        Vector2 p = touchScreenPos();
        Vector2 pos = new Vector2(p.x * axc, p.y * axc);
        if (flipY)
        {
            // Flips against axe, the virtual UI height.
            pos.y = axe - pos.y;
        }
        return pos;
    }

    // 控件在屏幕上占的矩形（界面像素，原点左上）
    public static Rect A(UIWidget widget)
    {
        if (widget == null)
        {
            return new Rect(0f, 0f, 0f, 0f);
        }
        // Without a UIManager, root is null and the scale walk runs up to the top of the
        // hierarchy.
        Transform root = MonoSingleton<UIManager>.Instance != null ? MonoSingleton<UIManager>.Instance.m_cachedTransform : null;
        // The widget's accumulated scale serves as its size; converting to Vector2 drops z.
        Vector2 size = GetLocalScaleAgainstRoot(widget.cachedTransform, root, true, false);
        Vector2 pos = GetOriginalPixelPosAgainstCamera(widget.cachedTransform.position, UICamera.mainCamera);
        pos.y = axe - pos.y;
        Vector2 offset = Vector2.Scale(size, widget.pivotOffset);
        // The rectangle is shifted by the pivot offset times the size, added on x and subtracted
        // on y because y now grows downward.
        return new Rect(pos.x + offset.x, pos.y - offset.y, size.x, size.y);
    }
}
