/*
 * Turns colon-separated command text into an action name, a target and string arguments, then
 * dispatches the action to screens, scene changes, a network fight request or audio. Commands
 * whose name or argument count does not fit are logged and ignored. Separately, AccountStore keeps
 * a most-recent-first list of up to five saved accounts, each holding up to three server entries
 * and three records, together with display, audio and quality preferences, in one JSON file under
 * the persistent data path. Many preferences live in other singletons, so loading writes into
 * those managers and saving reads back from them. The store loads when first constructed and
 * rewrites the whole file on each change made with the save flag set.
 */
namespace App.Display {
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using App.Codecs;
using App.Levels;
using App.Net;
using Game;
using StringResources;
using UnityEngine;

#region ConditionFactory



/// <summary>
/// Holds one parsed command; instances only come from Parse or Create because the constructor is
/// private.
/// </summary>
public class ConditionFactory {
    public string Action = string.Empty;
    public string Target = string.Empty;
    /// <summary>
    /// Null when Parse got fewer than two fields; ArgCount treats that as zero, so every action
    /// handler rejects it by count instead of throwing.
    /// </summary>
    public string[] Args;

    private ConditionFactory() {
    }

    // 调用方的叫法：icon 是动作名，optionParam 是参数，A 是 Parse，a 是 Execute
    public string icon { get { return Action; } }
    public string[] optionParam { get { return Args; } }
    public static ConditionFactory A(string text) { return Parse(text); }
    // 表格里整段命令文字的写法（"动作:目标:参数…"）
    public static ConditionFactory Create(string text) { return Parse(text); }
    public void a() { Execute(); }

    public int ArgCount() {
        if (Args == null) {
            return 0;
        }
        return Args.Length;
    }

    /// <summary>
    /// Splits on every colon, so an argument can never itself contain a colon. Example: "a:b:1:2"
    /// gives Action "a", Target "b" and Args ["1", "2"]. A lone "a" yields one field, is logged,
    /// and comes back with empty Action and Target and null Args, which Execute then reports as
    /// unknown.
    /// </summary>
    public static ConditionFactory Parse(string text) {
        ConditionFactory factory = new ConditionFactory();
        string[] array = text.Split(new char[]{ ':' });
        int num = array.Length;
        if (num < 2) {
            Log.LogInfo(Rate.Normal, StringTable.GetString84() + text);
            return factory;
        }
        factory.Action = array[0];
        factory.Target = array[1];
        factory.Args = new string[num - 2];
        for (int i = 2; i < num; i++) {
            factory.Args[i - 2] = array[i];
        }
        return factory;
    }

    /// <summary>
    /// Builds the same shape as Parse without going through text, turning each argument into a
    /// string with ToString so handlers parse numbers back from strings exactly as they do for
    /// parsed commands.
    /// </summary>
    public static ConditionFactory Create(string action, string target, params object[] args) {
        ConditionFactory factory = new ConditionFactory();
        factory.Action = action;
        factory.Target = target;
        int num = args.Length;
        factory.Args = new string[num];
        for (int i = 0; i < num; i++) {
            factory.Args[i] = args[i].ToString();
        }
        return factory;
    }

    /// <summary>
    /// Maps action names to handler numbers; static, built once on the first Execute and shared by
    /// every instance afterwards.
    /// </summary>
    private static Dictionary<string, int> actionTable;
    /// <summary>
    /// Looks the action name up in the table and calls the matching handler, which then checks its
    /// own argument count; unknown or null names fall through to the log line at the end.
    /// </summary>
    public void Execute() {
        if (Action != null) {
            if (actionTable == null) {
                Dictionary<string, int> dictionary = new Dictionary<string, int>(7);
                dictionary.Add(StringTable.GetString85(), 0);
                dictionary.Add(StringTable.GetString86(), 1);
                dictionary.Add(StringTable.GetString87(), 2);
                dictionary.Add(StringTable.GetString88(), 3);
                dictionary.Add(StringTable.GetString89(), 4);
                dictionary.Add(StringTable.GetString90(), 5);
                dictionary.Add(StringTable.GetString91(), 6);
                actionTable = dictionary;
            }
            int num;
            // Every case returns, so only names missing from the table reach the final log.
            if (actionTable.TryGetValue(Action, out num)) {
                switch (num) {
                case 0:
                    openUI();
                    return;
                case 1:
                    transScene();
                    return;
                case 2:
                    exchange();
                    return;
                case 3:
                    shop();
                    return;
                case 4:
                    fight();
                    return;
                case 5:
                    playSE();
                    return;
                case 6:
                    playBG();
                    return;
                }
            }
        }
        Log.LogInfo(Rate.Normal, StringTable.GetString92() + Action);
    }

    /// <summary>
    /// Expects one argument naming a type, looks up a public static method on that type's base
    /// class and invokes it with a single null argument; each failed step logs and stops.
    /// </summary>
    private void openUI() {
        if (ArgCount() != 1) {
            Log.LogInfo(Rate.Normal, StringTable.GetString93());
            return;
        }
        string text = Args[0];
        // Type.GetType with a plain type name only finds types in the calling assembly or
        // mscorlib; types elsewhere need an assembly-qualified name.
        Type type = Type.GetType(text);
        if (type == null) {
            Log.LogInfo(Rate.Normal, StringTable.GetString94() + text);
            return;
        }
        Type baseType = type.BaseType;
        if (baseType == null) {
            Log.LogInfo(Rate.Normal, StringTable.GetString94() + text + StringTable.GetString95());
            return;
        }
        // The method is searched on the base type, not on the named type itself, so the named type
        // must derive from a class that declares it.
        MethodInfo method = baseType.GetMethod(StringTable.GetString96(), BindingFlags.Static | BindingFlags.Public);
        if (method == null) {
            Log.LogInfo(Rate.Normal, StringTable.GetString94() + text + StringTable.GetString97());
            return;
        }
        try {
            // An array of length one holds one null, so the invoked method must take exactly one
            // parameter. Reflection wraps exceptions thrown by the method, and they are caught
            // here so a bad command only logs.
            method.Invoke(null, new object[1]);
        } catch (Exception e) {
            Log.LogInfo(Rate.Normal, StringTable.GetString98() + text + StringTable.GetString99() + e.ToString());
        }
    }

    private void transScene() {
        if (ArgCount() != 1) {
            Log.LogInfo(Rate.Normal, StringTable.GetString100());
            return;
        }
        // The parsed int is cast to ushort unchecked, so out-of-range values wrap: 70000 becomes
        // 4464 and -1 becomes 65535. The same cast applies in exchange, shop and fight.
        ushort sceneID = (ushort)GameTime.ParseInt(Args[0]);
        MonoSingleton<SceneMng>.Instance.requestTransScene(0, sceneID);
    }

    private void exchange() {
        if (ArgCount() != 1) {
            Log.LogInfo(Rate.Normal, StringTable.GetString101());
            return;
        }
        // Passes the ushort id together with the UIShare object's own gameObject as the two panel
        // arguments.
        MonoSingleton<UIShare>.Instance.showExchangePanel(new object[]{(ushort)GameTime.ParseInt(Args[0]), MonoSingleton<UIShare>.Instance.gameObject});
    }

    private void shop() {
        if (ArgCount() != 2) {
            Log.LogInfo(Rate.Normal, StringTable.GetString102());
            return;
        }
        // Two ushort ids go to the shop screen, then the bag screen is shown with no arguments, so
        // both end up open together.
        IBaseUI<UIShop>.simpleShow(new object[]{(ushort)GameTime.ParseInt(Args[0]), (ushort)GameTime.ParseInt(Args[1])});
        IBaseUI<UIBag>.simpleShow(new object[]{});
    }

    private void fight() {
        if (ArgCount() != 1) {
            Log.LogInfo(Rate.Normal, StringTable.GetString103());
            return;
        }
        // Only sends the request over the TCP session; nothing here waits for or handles a reply.
        MonoSingleton<NetMng>.Instance.m_tcpSession.Send(CommandCode.RequestFight, new object[]{(ushort)GameTime.ParseInt(Args[0])});
    }

    private void playSE() {
        if (ArgCount() != 4) {
            Log.LogInfo(Rate.Normal, StringTable.GetString104());
            return;
        }
        // Needs exactly four arguments: a sound name followed by x, y and z, each parsed as a
        // float into the position.
        MonoSingleton<AudioMng>.Instance.playSE(Args[0], new Vector3(GameTime.ParseFloat(Args[1]), GameTime.ParseFloat(Args[2]), GameTime.ParseFloat(Args[3])), -1f);
    }

    private void playBG() {
        if (ArgCount() != 1) {
            Log.LogInfo(Rate.Normal, StringTable.GetString105());
            return;
        }
        MonoSingleton<AudioMng>.Instance.playBG(Args[0]);
    }
}

#endregion

#region SavedAccount



/// <summary>
/// One remembered account, matched by Key. Items and Records are kept most-recent-first and trimmed
/// to three entries by PushItem and PushRecord.
/// </summary>
public class SavedAccount {
    public string Key = string.Empty;
    public string Label = string.Empty;
    public List<ServerEntry> Items = new List<ServerEntry>();
    public List<LogHandle> Records = new List<LogHandle>();

    // 调用方的叫法：Account 是账号（Key），Password 是加密后的密码（Label）
    public string Account { get { return Key; } set { Key = value; } }
    public string Password { get { return Label; } set { Label = value; } }
}

#endregion

#region ServerEntry



/// <summary>
/// Only Title and Path are written to or read from the settings file; the other fields keep their
/// defaults after a load.
/// </summary>
public class ServerEntry {
    public string Title = StringTable.GetString106();
    public string Path;
    public string Note;
    public ushort Code;
    public Pattern Kind;
    public int Level;

    /// <summary>
    /// Checks the flags in a fixed priority, so the first set one wins: a Kind with both Hot and
    /// Full set returns the Hot label. A Kind with none of the four flags gives an empty string.
    /// </summary>
    public string GetKindLabel() {
        if (((Kind & Pattern.New) == Pattern.New)) {
            return StringTable.GetString107();
        }
        if (((Kind & Pattern.Hot) == Pattern.Hot)) {
            return StringTable.GetString108();
        }
        if (((Kind & Pattern.Recommended) == Pattern.Recommended)) {
            return StringTable.GetString109();
        }
        if (((Kind & Pattern.Full) == Pattern.Full)) {
            return StringTable.GetString110();
        }
        return string.Empty;
    }

    public string GetTitle() {
        return Title;
    }

    public string GetPath() {
        return Path;
    }

    // 服务器列表包与登录界面的叫法：名字（Title）、地址（Path）、端口（Code）、状态标志（Kind）、编号（Level）；
    // 区（Area）就是状态分类的标签，列表按它分组
    public string name { get { return Title; } set { Title = value; } }
    public string Name { get { return Title; } }
    public string serverName { get { return Title; } }
    public string addr { get { return Path; } set { Path = value; } }
    public string Host { get { return Path; } }
    public ushort port { get { return Code; } set { Code = value; } }
    public ushort Port { get { return Code; } }
    public Pattern state { get { return Kind; } set { Kind = value; } }
    public int Status { get { return (int)Kind; } }
    public int symbol { get { return Level; } set { Level = value; } }
    public string Area { get { return GetKindLabel(); } }
    public string getAreaName() { return GetKindLabel(); }
    public string getServerName() { return GetTitle(); }
    public string getServerActualName() { return GetTitle(); }
}

#endregion

#region AccountStore



/// <summary>
/// Loads in its constructor, so the first access to the singleton reads the file and pushes values
/// into SceneRoleManager, AudioMng, SceneMng, AOIMng and BagManager; those must already be
/// reachable at that moment.
/// </summary>
public class AccountStore : Singleton<AccountStore> {
    public List<SavedAccount> Slots = new List<SavedAccount>();
    public bool IsDirty;
    public bool ShowTips;
    public bool ShowSubtitles;
    public bool ShowHud;
    public bool ShowDamageNumbers;
    public bool ShowMinimap;
    public float VolumeBg = 0.5f;
    public float VolumeSe = 0.5f;
    public bool AutoSave;
    public bool VibrationEnabled;
    public bool ShowTutorial;
    public const int LowQuality = 1;
    public const int MediumQuality = 2;
    public const int HighQuality = 3;
    // 开场剧情已看过，下次启动直接跳过
    public bool bSkipStartPlot;
    // 天使（特殊）升级材料不足时自动购买
    public bool m_bSpicilAngelAutoBuy;
    // 卡片锻造材料不足时自动购买
    public bool tr;
    // 省电模式
    public bool tg;
    // 组队：队长自动拒绝申请、队员自动同意邀请、自动同意跟随、离线队员自动踢出（UITeam 的四个选项，存为键 130-133）
    public bool leaderAutoRefuse { get { return ShowTips; } }
    public bool memberAutoAgree { get { return ShowSubtitles; } }
    public bool followAutoAgree { get { return ShowHud; } }
    public bool leaveAutoDelMember { get { return ShowDamageNumbers; } }
    // 有免费招募时自动招募（UIScene 在没有可用的免费招募时把它关掉），存为键 136
    public bool bOverdue { get { return AutoSave; } }
    // 正在切换场景、载入中：不生成远处角色
    public bool isLoading;

    public AccountStore() {
        Load();
    }

    // 调用方的叫法
    public List<SavedAccount> history_helper { get { return Slots; } }
    public void A() { ClearDirty(); }
    public void save() { Save(); }
    public void B() { Save(); }
    public void A(int value, bool save) { SetFrameRate(value, save); }
    public void A(bool value, bool save) { SetVSync(value, save); }
    public void a(bool value, bool save) { SetMasterSound(value, save); }
    public void B(bool value, bool save) { SetBgmEnabled(value, save); }
    public void b(bool value, bool save) { SetSeEnabled(value, save); }
    public void a(int value, bool save) { SetCameraPitch(value, save); }
    public void B(int value, bool save) { SetQualityLevel(value, save); }
    public SavedAccount reChapterLoginHistory(string account, bool create) { return FindSlot(account, create); }
    public void reChapterLoginHistory(SavedAccount account, bool save) { PushSlot(account, save); }
    public void reChapterLoginHistory(string account, ServerEntry server, bool save) { PushItem(account, server, save); }
    public LogHandle reChapterServerHistory(string account, uint roleIndex, bool create) { return FindRecord(account, (PackedDbId)roleIndex, create); }
    public void reChapterServerHistory(string account, LogHandle record, bool save) { PushRecord(account, record, save); }
    public List<ServerEntry> findServerHistoryList(string account, bool create) { return GetSlotItems(account, create); }

    public void saveSpicilAngelAutoBuy() {
        Save();
    }

    public void setTeamLeaderAutoRefuse(bool value, bool save) { SetTips(value, save); }
    public void setTeamMemberAutoAgree(bool value, bool save) { SetSubtitles(value, save); }
    public void setTeamFollowAutoAgree(bool value, bool save) { SetHud(value, save); }
    public void setLeaveAutoDelTeamMember(bool value, bool save) { SetDamageNumbers(value, save); }
    public void SetOverdue(bool value, bool save) { SetAutoSave(value, save); }

    public void ClearDirty() {
        IsDirty = false;
    }

    /// <summary>
    /// Writes SceneRoleManager's maxFullRoles. Like the other setters, it acts only when the value
    /// differs, so repeated calls never trigger a save. Load passes save as false so reading the
    /// file does not rewrite it.
    /// </summary>
    public void SetFrameRate(int value, bool save) {
        if (value != Singleton<SceneRoleManager>.Instance.maxFullRoles) {
            Singleton<SceneRoleManager>.Instance.maxFullRoles = value;
            if (save) {
                Save();
            }
        }
    }

    /// <summary>
    /// Writes SceneRoleManager's ShowRoleName.
    /// </summary>
    public void SetVSync(bool value, bool save) {
        if (value != Singleton<SceneRoleManager>.Instance.ShowRoleName) {
            Singleton<SceneRoleManager>.Instance.ShowRoleName = value;
            if (save) {
                Save();
            }
        }
    }

    /// <summary>
    /// Writes SceneRoleManager's keepCompanions.
    /// </summary>
    public void SetMasterSound(bool value, bool save) {
        if (value != Singleton<SceneRoleManager>.Instance.keepCompanions) {
            Singleton<SceneRoleManager>.Instance.keepCompanions = value;
            if (save) {
                Save();
            }
        }
    }

    /// <summary>
    /// Writes AudioMng's m_enableBG; the next setter does the same for m_enableSE.
    /// </summary>
    public void SetBgmEnabled(bool value, bool save) {
        if (value != MonoSingleton<AudioMng>.Instance.m_enableBG) {
            MonoSingleton<AudioMng>.Instance.m_enableBG = value;
            if (save) {
                Save();
            }
        }
    }

    public void SetSeEnabled(bool value, bool save) {
        if (value != MonoSingleton<AudioMng>.Instance.m_enableSE) {
            MonoSingleton<AudioMng>.Instance.m_enableSE = value;
            if (save) {
                Save();
            }
        }
    }

    /// <summary>
    /// Writes SceneMng's m_cameraPitchSetting, which Save reads back directly.
    /// </summary>
    public void SetCameraPitch(int value, bool save) {
        if (value != MonoSingleton<SceneMng>.Instance.m_cameraPitchSetting) {
            MonoSingleton<SceneMng>.Instance.m_cameraPitchSetting = value;
            if (save) {
                Save();
            }
        }
    }

    /// <summary>
    /// Clamps the value to 1..3 before applying it. Example: 5 becomes 3, which turns on
    /// HighQualityMode with a camera distance scale of 1. An input of 0 becomes 1, which gives a
    /// scale of 0.6 and leaves HighQualityMode off. Shadows are rechecked after every applied
    /// change.
    /// </summary>
    public void SetQualityLevel(int value, bool save) {
        if (value != QualitySettings.GetQualityLevel()) {
            value = Mathf.Clamp(value, 1, 3);
            QualitySettings.SetQualityLevel(value);
            // Save reads the quality level that was just set, so the file receives the clamped
            // value.
            if (save) {
                Save();
            }
            GameTime.HighQualityMode = value == 3;
            MonoSingleton<SceneMng>.Instance.setupCameraDisScale((float)((value != 1) ? 1 : 0.6));
            MonoSingleton<AOIMng>.Instance.checkShadows();
        }
    }

    /// <summary>
    /// The remaining setters only touch this object's own fields, with the same change check and
    /// save flag.
    /// </summary>
    public void SetAutoSave(bool value, bool save) {
        if (AutoSave != value) {
            AutoSave = value;
            if (save) {
                Save();
            }
        }
    }

    public void SetTips(bool value, bool save) {
        if (ShowTips != value) {
            ShowTips = value;
            if (save) {
                Save();
            }
        }
    }

    public void SetSubtitles(bool value, bool save) {
        if (ShowSubtitles != value) {
            ShowSubtitles = value;
            if (save) {
                Save();
            }
        }
    }

    public void SetHud(bool value, bool save) {
        if (ShowHud != value) {
            ShowHud = value;
            if (save) {
                Save();
            }
        }
    }

    public void SetDamageNumbers(bool value, bool save) {
        if (ShowDamageNumbers != value) {
            ShowDamageNumbers = value;
            if (save) {
                Save();
            }
        }
    }

    /// <summary>
    /// A missing file is created from the current in-memory values via Save. Otherwise, accounts
    /// read from the file are appended to Slots without clearing it first.
    /// </summary>
    public void Load() {
        FileInfo fileInfo = new FileInfo(Application.persistentDataPath + StringTable.GetString111());
        if (!fileInfo.Exists) {
            Save();
            return;
        }
        string text;
        using (StreamReader reader = fileInfo.OpenText()) {
            text = reader.ReadToEnd();
        }
        // The JSON parser yields whole numbers as long and decimals as double, so values are
        // unboxed through those types before narrowing.
        Dictionary<string, object> dictionary = Json.Deserialize(text) as Dictionary<string, object>;
        if (dictionary == null) {
            Save();
            return;
        }
        if (dictionary.ContainsKey(StringTable.GetString112())) {
            List<object> list = (List<object>)dictionary[StringTable.GetString112()];
            foreach (object slotItem in list) {
                Dictionary<string, object> dictionary2 = (Dictionary<string, object>)slotItem;
                SavedAccount account = new SavedAccount();
                // Key and Label must be present in every saved account; the server list and the
                // record list are optional.
                account.Key = (string)dictionary2[StringTable.GetString113()];
                account.Label = (string)dictionary2[StringTable.GetString114()];
                if (dictionary2.ContainsKey(StringTable.GetString115())) {
                    List<object> list2 = (List<object>)dictionary2[StringTable.GetString115()];
                    using (List<object>.Enumerator enumerator2 = list2.GetEnumerator()) {
                        while (enumerator2.MoveNext()) {
                            object entryItem = enumerator2.Current;
                            Dictionary<string, object> dictionary3 = (Dictionary<string, object>)entryItem;
                            ServerEntry entry = new ServerEntry();
                            entry.Title = (string)dictionary3[StringTable.GetString116()];
                            entry.Path = (string)dictionary3[StringTable.GetString117()];
                            account.Items.Add(entry);
                        }
                    }
                }
                if (dictionary2.ContainsKey(StringTable.GetString118())) {
                    List<object> list3 = (List<object>)dictionary2[StringTable.GetString118()];
                    using (List<object>.Enumerator enumerator3 = list3.GetEnumerator()) {
                        while (enumerator3.MoveNext()) {
                            object recordItem = enumerator3.Current;
                            Dictionary<string, object> dictionary4 = (Dictionary<string, object>)recordItem;
                            LogHandle handle = new LogHandle();
                            // The stored number is narrowed from long to uint before converting to
                            // PackedDbId, matching the uint that Save writes.
                            handle.Owner = (PackedDbId)((uint)((long)dictionary4[StringTable.GetString119()]));
                            account.Records.Add(handle);
                        }
                    }
                }
                Slots.Add(account);
            }
        }
        if (dictionary.ContainsKey(StringTable.GetString120())) {
            // The stored value is clamped into SceneRoleManager's MinRoleLimit..MidRoleLimit range
            // before it is applied.
            SetFrameRate(Mathf.Clamp((int)((long)dictionary[StringTable.GetString120()]), SceneRoleManager.MinRoleLimit, SceneRoleManager.MidRoleLimit), false);
        }
        if (dictionary.ContainsKey(StringTable.GetString121())) {
            SetVSync((bool)dictionary[StringTable.GetString121()], false);
        }
        if (dictionary.ContainsKey(StringTable.GetString122())) {
            SetMasterSound((bool)dictionary[StringTable.GetString122()], false);
        }
        if (dictionary.ContainsKey(StringTable.GetString123())) {
            SetBgmEnabled((bool)dictionary[StringTable.GetString123()], false);
        }
        if (dictionary.ContainsKey(StringTable.GetString124())) {
            SetSeEnabled((bool)dictionary[StringTable.GetString124()], false);
        }
        if (dictionary.ContainsKey(StringTable.GetString125())) {
            SetCameraPitch((int)((long)dictionary[StringTable.GetString125()]), false);
        }
        if (dictionary.ContainsKey(StringTable.GetString126())) {
            SetQualityLevel(Mathf.Clamp((int)((long)dictionary[StringTable.GetString126()]), 1, 3), false);
        }
        // From here on, values are assigned directly rather than through the change-checking
        // setters.
        if (dictionary.ContainsKey(StringTable.GetString127())) {
            ShowMinimap = (bool)dictionary[StringTable.GetString127()];
        }
        if (dictionary.ContainsKey(StringTable.GetString128())) {
            VolumeBg = (float)((double)dictionary[StringTable.GetString128()]);
        }
        if (dictionary.ContainsKey(StringTable.GetString129())) {
            VolumeSe = (float)((double)dictionary[StringTable.GetString129()]);
        }
        if (dictionary.ContainsKey(StringTable.GetString130())) {
            ShowTips = (bool)dictionary[StringTable.GetString130()];
        }
        if (dictionary.ContainsKey(StringTable.GetString131())) {
            ShowSubtitles = (bool)dictionary[StringTable.GetString131()];
        }
        if (dictionary.ContainsKey(StringTable.GetString132())) {
            ShowHud = (bool)dictionary[StringTable.GetString132()];
        }
        if (dictionary.ContainsKey(StringTable.GetString133())) {
            ShowDamageNumbers = (bool)dictionary[StringTable.GetString133()];
        }
        if (dictionary.ContainsKey(StringTable.GetString134())) {
            Singleton<BagManager>.Instance.AutoUseEnabled = (bool)dictionary[StringTable.GetString134()];
        }
        if (dictionary.ContainsKey(StringTable.GetString135())) {
            Singleton<BagManager>.Instance.AutoUseFilter = (Scale2)((int)((long)dictionary[StringTable.GetString135()]));
        }
        if (dictionary.ContainsKey(StringTable.GetString136())) {
            AutoSave = (bool)dictionary[StringTable.GetString136()];
        }
        if (dictionary.ContainsKey(StringTable.GetString137())) {
            VibrationEnabled = (bool)dictionary[StringTable.GetString137()];
        }
        if (dictionary.ContainsKey(StringTable.GetString138())) {
            ShowTutorial = (bool)dictionary[StringTable.GetString138()];
        }
    }

    /// <summary>
    /// Builds the whole settings tree from scratch on each call, using the same keys Load reads, so
    /// every key Load looks for is always written.
    /// </summary>
    public void Save() {
        Dictionary<string, object> dictionary = new Dictionary<string, object>();
        List<object> list = new List<object>();
        dictionary.Add(StringTable.GetString112(), list);
        foreach (SavedAccount account in Slots) {
            Dictionary<string, object> dictionary2 = new Dictionary<string, object>();
            dictionary2.Add(StringTable.GetString113(), account.Key);
            dictionary2.Add(StringTable.GetString114(), account.Label);
            List<object> list2 = new List<object>();
            dictionary2.Add(StringTable.GetString115(), list2);
            foreach (ServerEntry entry in account.Items) {
                Dictionary<string, object> dictionary3 = new Dictionary<string, object>();
                dictionary3.Add(StringTable.GetString116(), entry.Title);
                dictionary3.Add(StringTable.GetString117(), entry.Path);
                list2.Add(dictionary3);
            }
            List<object> list3 = new List<object>();
            dictionary2.Add(StringTable.GetString118(), list3);
            using (List<LogHandle>.Enumerator enumerator3 = account.Records.GetEnumerator()) {
                while (enumerator3.MoveNext()) {
                    LogHandle handle = enumerator3.Current;
                    Dictionary<string, object> dictionary4 = new Dictionary<string, object>();
                    // Written as uint so Load's long-to-uint narrowing round-trips the value.
                    dictionary4.Add(StringTable.GetString119(), (uint)handle.Owner);
                    list3.Add(dictionary4);
                }
            }
            list.Add(dictionary2);
        }
        dictionary.Add(StringTable.GetString120(), Singleton<SceneRoleManager>.Instance.maxFullRoles);
        dictionary.Add(StringTable.GetString121(), Singleton<SceneRoleManager>.Instance.ShowRoleName);
        dictionary.Add(StringTable.GetString122(), Singleton<SceneRoleManager>.Instance.keepCompanions);
        dictionary.Add(StringTable.GetString123(), MonoSingleton<AudioMng>.Instance.m_enableBG);
        dictionary.Add(StringTable.GetString124(), MonoSingleton<AudioMng>.Instance.m_enableSE);
        dictionary.Add(StringTable.GetString125(), MonoSingleton<SceneMng>.Instance.m_cameraPitchSetting);
        dictionary.Add(StringTable.GetString126(), QualitySettings.GetQualityLevel());
        dictionary.Add(StringTable.GetString127(), ShowMinimap);
        dictionary.Add(StringTable.GetString128(), VolumeBg);
        dictionary.Add(StringTable.GetString129(), VolumeSe);
        dictionary.Add(StringTable.GetString130(), ShowTips);
        dictionary.Add(StringTable.GetString131(), ShowSubtitles);
        dictionary.Add(StringTable.GetString132(), ShowHud);
        dictionary.Add(StringTable.GetString133(), ShowDamageNumbers);
        dictionary.Add(StringTable.GetString134(), Singleton<BagManager>.Instance.AutoUseEnabled);
        dictionary.Add(StringTable.GetString135(), (int)Singleton<BagManager>.Instance.AutoUseFilter);
        dictionary.Add(StringTable.GetString136(), AutoSave);
        dictionary.Add(StringTable.GetString137(), VibrationEnabled);
        dictionary.Add(StringTable.GetString138(), ShowTutorial);
        // Write errors are logged as a warning and swallowed, so callers never see a failed save.
        try {
            StreamWriter streamWriter = File.CreateText(Application.persistentDataPath + StringTable.GetString111());
            streamWriter.Write(Json.Serialize(dictionary));
            streamWriter.Close();
        } catch (Exception ex) {
            Debug.LogWarning(StringTable.GetString139() + ex.ToString());
        }
    }

    /// <summary>
    /// With create set, an unknown key returns a new account that is not yet in Slots; PushSlot
    /// must be called to keep it.
    /// </summary>
    public SavedAccount FindSlot(string key, bool create) {
        for (int i = 0; i < Slots.Count; i++) {
            if (Slots[i].Key == key) {
                return Slots[i];
            }
        }
        if (create) {
            return new SavedAccount{ 
                Key = key
            };
        }
        return null;
    }

    /// <summary>
    /// Moves the account to the front, or adds it there, removing any older slot with the same Key.
    /// Example: with five slots, pushing a new key makes six, and the one at index 5, the oldest,
    /// is dropped.
    /// </summary>
    public void PushSlot(SavedAccount account, bool save) {
        for (int i = 0; i < Slots.Count; i++) {
            if (Slots[i].Key == account.Key) {
                Slots.RemoveAt(i);
                break;
            }
        }
        Slots.Insert(0, account);
        if (Slots.Count > 5) {
            Slots.RemoveAt(5);
        }
        if (save) {
            Save();
        }
    }

    /// <summary>
    /// With create set, an unknown key gets a fresh list that is not attached to any slot, so
    /// adding to it changes nothing stored.
    /// </summary>
    public List<ServerEntry> GetSlotItems(string key, bool create) {
        for (int i = 0; i < Slots.Count; i++) {
            if (Slots[i].Key == key) {
                return Slots[i].Items;
            }
        }
        if (create) {
            return new List<ServerEntry>();
        }
        return null;
    }

    /// <summary>
    /// Entries are matched by Path and kept newest first, three at most. If no slot has the key,
    /// nothing happens and no save runs, so the account must be pushed with PushSlot first.
    /// </summary>
    public void PushItem(string key, ServerEntry entry, bool save) {
        for (int i = 0; i < Slots.Count; i++) {
            if (Slots[i].Key == key) {
                List<ServerEntry> items = Slots[i].Items;
                for (int j = 0; j < items.Count; j++) {
                    if (items[j].Path == entry.Path) {
                        items.RemoveAt(j);
                        break;
                    }
                }
                items.Insert(0, entry);
                if (items.Count > 3) {
                    items.RemoveAt(3);
                }
                if (save) {
                    Save();
                }
                return;
            }
        }
    }

    public List<LogHandle> GetSlotRecords(string key, bool create) {
        for (int i = 0; i < Slots.Count; i++) {
            if (Slots[i].Key == key) {
                return Slots[i].Records;
            }
        }
        if (create) {
            return new List<LogHandle>();
        }
        return null;
    }

    /// <summary>
    /// Stops at the first slot with the key. If the owner is not there, or no slot has the key, it
    /// returns a new unsaved handle when create is set, and null otherwise.
    /// </summary>
    public LogHandle FindRecord(string key, PackedDbId owner, bool create) {
        for (int i = 0; i < Slots.Count; i++) {
            if (Slots[i].Key == key) {
                List<LogHandle> records = Slots[i].Records;
                for (int j = 0; j < records.Count; j++) {
                    if (records[j].Owner == owner) {
                        return records[j];
                    }
                }
                break;
            }
        }
        if (create) {
            return new LogHandle{ 
                Owner = owner
            };
        }
        return null;
    }

    /// <summary>
    /// Follows the same move-to-front rule as PushItem, matching handles by Owner and keeping
    /// three.
    /// </summary>
    public void PushRecord(string key, LogHandle handle, bool save) {
        for (int i = 0; i < Slots.Count; i++) {
            if (Slots[i].Key == key) {
                List<LogHandle> records = Slots[i].Records;
                for (int j = 0; j < records.Count; j++) {
                    if (records[j].Owner == handle.Owner) {
                        records.RemoveAt(j);
                        break;
                    }
                }
                records.Insert(0, handle);
                if (records.Count > 3) {
                    records.RemoveAt(3);
                }
                if (save) {
                    Save();
                }
                return;
            }
        }
    }
}

#endregion

#region LogEntry



/// <summary>
/// A plain holder for a tag, empty by default, and a Sample reference that starts out null.
/// </summary>
public class LogEntry {
    public string Tag = string.Empty;
    public Sample Target;

    // Log.WriteEntry 的叫法：A 是级别，ts 是这一行文字
    public Sample A { get { return Target; } set { Target = value; } }
    public string ts { get { return Tag; } set { Tag = value; } }
}

#endregion
}
