/*
 * Shows a server notice and an activity list built from a JSON document fetched over HTTP. reset
 * clears both sections and shows their load-wait labels. It then renders the cached JSON or, when
 * there is none, starts the download coroutine. The coroutine builds the URL, waits for the
 * response, parses it and hands the dictionary to setJson. setJson caches the result in m_json and
 * renders it, or falls back to the waiting state when given null.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using App.Codecs;
using App.Net;
using Game;
using StringResources;

/// <summary>
/// Panel with two scrollable text sections. Each section has a content label and a load-wait label.
/// </summary>
[AddComponentMenu("Scripts/GUI/Single/UIAnnouncement")]
public class UIAnnouncement : IBaseUI<UIAnnouncement>
{
    public UIDraggablePanel m_serverNotifyPanel;
    public UILabel m_serverNotifyContent;
    public UILabel m_serverNotifyLoadWait;

    public UIDraggablePanel m_activityListPanel;
    public UILabel m_activityListContent;
    public UILabel m_activityListLoadWait;

    /// <summary>
    /// Parsed announcement cache. Once non-null, later resets render it without downloading again.
    /// hide does not clear it, because it is private to this class.
    /// </summary>
    Dictionary<string, object> m_json;

	// Use this for initialization
	void Start () 
    {
        MonoSingleton<UIManager>.Instance.regeditSceneReleaseUI(gameObject);
	}

    /// <summary>
    /// Ignores args. Both sections are cleared before any content arrives, so earlier text never
    /// shows while a download is pending.
    /// </summary>
    public override void reset(params object[] args)
    {
        m_serverNotifyContent.text = string.Empty;
        m_serverNotifyLoadWait.gameObject.SetActive(true);
        // Returns the scroll panel to drag amount 0,0 for each fresh show.
        m_serverNotifyPanel.SetDragAmountLate(0.0f, 0.0f, false);

        m_activityListContent.text = string.Empty;
        m_activityListLoadWait.gameObject.SetActive(true);
        m_activityListPanel.SetDragAmountLate(0.0f, 0.0f, false);

        if (m_json != null)
        {
            setJson(m_json);
        }
        else
        {
            StartCoroutine(requestWWWLoad());
        }
    }

    /// <summary>
    /// The URL is the update host followed by a formatted path. The format arguments are the data
    /// root folder, the current server name and the current client time, so the URL differs from
    /// one request to the next.
    /// </summary>
    IEnumerator requestWWWLoad()
    {
        string wwwPath = MonoSingleton<WWWResourceMng>.Instance.m_webUpdateHostUrl + string.Format(StringTable.GetString182(),
            MonoSingleton<WWWResourceMng>.Instance.m_dataRootFolder,
            MonoSingleton<NetMng>.Instance.m_curServerCfg.serverName,
            MonoSingleton<NetMng>.Instance.CurClientTime32);
        WWW www = new WWW(wwwPath);

        // Yielding the WWW suspends the coroutine until the download finishes or fails.
        yield return www;

        // On an error, setJson is never called. The load-wait labels stay visible and m_json stays
        // null, so the next reset downloads again.
        if (string.IsNullOrEmpty(www.error))
        {
            // If the body is not a JSON object, the as-cast yields null and setJson shows the
            // waiting state.
            setJson(App.Levels.Json.Deserialize(www.text) as Dictionary<string, object>);
        }

        // Reached on both the success and the error path, so the request is disposed either way.
        www.Dispose();
    }

    /// <summary>
    /// Caches sourceJson even when it is null, so a null result makes the next reset download
    /// again.
    /// </summary>
    void setJson(Dictionary<string, object> sourceJson)
    {
        m_json = sourceJson;

        // Restores the same placeholder state that reset sets up.
        if (sourceJson == null)
        {
            m_serverNotifyContent.text = string.Empty;
            m_serverNotifyLoadWait.gameObject.SetActive(true);
            m_serverNotifyPanel.SetDragAmountLate(0.0f, 0.0f, false);

            m_activityListContent.text = string.Empty;
            m_activityListLoadWait.gameObject.SetActive(true);
            m_activityListPanel.SetDragAmountLate(0.0f, 0.0f, false);
        }
        else
        {
            m_serverNotifyLoadWait.gameObject.SetActive(false);
            m_activityListLoadWait.gameObject.SetActive(false);

            // Link parameters are optional. Each element of the list becomes one link built from
            // two string fields of that element. strParams stays null when the key is absent or
            // the list is empty, and the later code then uses the raw text without substitution.
            object[] strParams = null;
            if (sourceJson.ContainsKey(StringTable.GetString171()))
            {
                List<object> strParamsJsonList = sourceJson[StringTable.GetString171()] as List<object>;
                int strParamsCnt = strParamsJsonList.Count;
                if (strParamsCnt > 0)
                {
                    strParams = new object[strParamsCnt];
                    for (int i = 0; i < strParamsCnt; ++i)
                    {
                        Dictionary<string, object> strParamsJson = strParamsJsonList[i] as Dictionary<string, object>;
                        strParams[i] = Singleton<LinkTextFormatter>.Instance.FormatLink(Rung.Text,
                            GameTime.GetJsonString(strParamsJson, StringTable.GetString172()),
                            GameTime.GetJsonString(strParamsJson, StringTable.GetString117()), string.Empty);
                    }
                }
            }

            // The notice is prefixed with a line built from the three decimal digits of LanguageId
            // and the server name. For LanguageId 123, the arguments are 1, 2 and 3 (hundreds,
            // tens, units).
            if (sourceJson.ContainsKey(StringTable.GetString173()))
            {
                string curLanSeverInfo = string.Format(StringTable.GetString174(),
                    GameTime.LanguageId / 100 % 10, GameTime.LanguageId / 10 % 10, GameTime.LanguageId % 10,
                    MonoSingleton<NetMng>.Instance.m_curServerCfg.serverName);

                if (strParams != null)
                {
                    // FormatParams merges the link parameters into the notice text before it is
                    // appended.
                    m_serverNotifyContent.text = curLanSeverInfo + GameTime.FormatParams(
                        GameTime.GetJsonString(sourceJson, StringTable.GetString173()), strParams);
                }
                else
                {
                    m_serverNotifyContent.text = curLanSeverInfo + GameTime.GetJsonString(sourceJson, StringTable.GetString173());
                }

                m_serverNotifyPanel.SetDragAmountLate(0.0f, 0.0f, false);
            }

            // Each activity entry adds three formatted fields, each with its own template, and
            // passes them through FormatParams when link parameters exist.
            if (sourceJson.ContainsKey(StringTable.GetString175()))
            {
                string strContent = string.Empty;
                List<object> actListJson = sourceJson[StringTable.GetString175()] as List<object>;
                for (int i = 0, cnt = actListJson.Count; i < cnt; i++)
                {
                    Dictionary<string, object> actJson = actListJson[i] as Dictionary<string, object>;

                    if (strParams != null)
                    {
                        strContent += string.Format(StringTable.GetString176(),
                            GameTime.FormatParams(GameTime.GetJsonString(actJson, StringTable.GetString117()), strParams));

                        strContent += string.Format(StringTable.GetString177(),
                            GameTime.FormatParams(GameTime.GetJsonString(actJson, StringTable.GetString178()), strParams));

                        strContent += string.Format(StringTable.GetString179(),
                            GameTime.FormatParams(GameTime.GetJsonString(actJson, StringTable.GetString180()), strParams));
                    }
                    else
                    {
                        strContent += string.Format(StringTable.GetString176(), GameTime.GetJsonString(actJson, StringTable.GetString117()));
                        strContent += string.Format(StringTable.GetString177(), GameTime.GetJsonString(actJson, StringTable.GetString178()));
                        strContent += string.Format(StringTable.GetString179(), GameTime.GetJsonString(actJson, StringTable.GetString180()));
                    }

                    // The separator goes only between entries. With three entries it is appended
                    // after the first and second, never after the last.
                    if (i + 1 < cnt)
                    {
                        strContent += StringTable.GetString181();
                    }
                }

                m_activityListContent.text = strContent;
                m_activityListPanel.SetDragAmountLate(0.0f, 0.0f, false);
            }
        }
    }

    /// <summary>
    /// Hides the panel but keeps m_json, so reopening it renders the cached data without a new
    /// request.
    /// </summary>
    void onClose()
    {
        hide();
    }

    void onHelp()
    {
        IBaseUI<UIHelp>.simpleShow();
    }
}
