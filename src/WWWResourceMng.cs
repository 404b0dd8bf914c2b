using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using App.Display;
//===============================
// 资源管理：从本地 StreamingAssets 读取资源包（AssetBundle），按键名保存
//===============================
public class WWWResourceMng : MonoSingleton<WWWResourceMng>
{
    // 资源包键名（文件为 键名 + BundleExtension）
    public static string ConfigBundle = "config";     // 表格
    public static new string A = "ui";                // 界面图集
    public static string B = "role_a";                // 角色模型（Pad.a）
    public static string b = "role_b";                // 角色模型（其他）
    public static string c = "effect";                // 角色特效
    public static string D = "sound";                 // 音效
    /// <summary>
    /// As initialized, this matches c, so the effect bundle is the base entry loaded under c.
    /// </summary>
    public static string EffectPath = "effect";       // 特效
    public const string BundleExtension = ".unity3d";

    // 特效包（initResLoad 后可用）
    public static AssetBundle m_bundleEffect;
    public static AssetBundle effectBundle { get { return m_bundleEffect; } }

    // 本地资源目录（以 / 结尾），网络更新地址（设置项，指向本机；环境变量 GAME_UPDATE_URL 可覆盖）
    public string m_localStreamAssetPath = Application.streamingAssetsPath + "/";
    public string m_webUpdateHostUrl = Environment.GetEnvironmentVariable("GAME_UPDATE_URL") ?? "http://127.0.0.1:8080/";
    public string m_dataRootFolder = string.Empty;

    /// <summary>
    /// Filled once at static initialization, so later changes to the key fields do not change which
    /// bundles load.
    /// </summary>
    static readonly string[] s_baseResKeys = { ConfigBundle, A, B, b, c, D };

    Dictionary<string, LoadedResource> m_dictRes = new Dictionary<string, LoadedResource>();

    // 读取基础资源包，完成后调用 callbackObj 的 callBackBaseResUpdateDone
    public void initResLoad(GameObject callbackObj, string dataRootFolder, float startProgress, float progressWeight)
    {
        m_dataRootFolder = dataRootFolder;
        StartCoroutine(loadBaseRes(callbackObj));
    }

    IEnumerator loadBaseRes(GameObject callbackObj)
    {
        foreach (string key in s_baseResKeys)
        {
            // Keys already present are skipped, including failed ones, so a second call neither
            // reloads nor retries them.
            if (m_dictRes.ContainsKey(key))
                continue;
            WWW www = new WWW(m_localStreamAssetPath + key + BundleExtension);
            // Waits one frame per poll until the request finishes.
            while (!www.isDone)
                yield return null;
            AssetBundle bundle = null;
            if (string.IsNullOrEmpty(www.error))
                bundle = www.assetBundle;
            else
                Log.LogWarning(Rate.Warning, www.error);
            // Stored even on error with a null bundle, so getRes returns an entry while
            // hasResByKey is false.
            m_dictRes[key] = new LoadedResource(key, bundle);
        }
        // Runs after every base key has an entry, so this lookup finds the effect key.
        m_bundleEffect = m_dictRes[EffectPath].Bundle;
        if (callbackObj != null)
            callbackObj.SendMessage("callBackBaseResUpdateDone");
    }

    // 按键名取已加载的资源包（未加载为 null）
    public LoadedResource getRes(string key)
    {
        LoadedResource res;
        m_dictRes.TryGetValue(key, out res);
        return res;
    }

    public bool hasResByKey(string key)
    {
        LoadedResource res;
        // True only when the key exists and its bundle actually loaded.
        return m_dictRes.TryGetValue(key, out res) && res.Bundle != null;
    }

    public UnityEngine.Object getObjFromRes(string key, string name, Type type)
    {
        LoadedResource res = getRes(key);
        if (res == null || res.Bundle == null)
            return null;
        return res.Bundle.Load(name, type);
    }

    public void releaseRes(string key, bool unloadAllLoadedObjects)
    {
        LoadedResource res = getRes(key);
        if (res == null)
            return;
        if (res.Bundle != null)
            res.Bundle.Unload(unloadAllLoadedObjects);
        // The entry is removed even with a null bundle, so a later load of the key starts fresh.
        m_dictRes.Remove(key);
    }

    // 按需读取资源包：已读取则直接返回
    public AssetBundle loadResBackstage(string key, string fileName)
    {
        LoadedResource res = getRes(key);
        if (res == null)
        {
            // Loads synchronously from the streaming-assets path with fileName used as given, with
            // no BundleExtension added; an existing entry is returned as is, even if its bundle is
            // null.
            res = new LoadedResource(key, AssetBundle.CreateFromFile(Application.streamingAssetsPath + "/" + fileName));
            m_dictRes[key] = res;
        }
        return res.Bundle;
    }
}
