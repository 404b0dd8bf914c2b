/*
 * Plays the opening story as four animated pages, but first loads the main UI atlas texture from
 * an asset bundle in streaming assets, and nothing else runs until that is done. Update works as a
 * per-frame state machine: while the atlas texture is missing it only moves the load forward.
 * After that it either leaves at once when the account's skip flag is set, or runs the one-time
 * setup and then calls one update method per page plus updateOver. The pages share two clocks:
 * m_fadeInTime for the page coming in and m_fadeOutTime for the page going out, each tied to a
 * page number. Every exit goes through hide, which also enters the main game.
 */
using UnityEngine;
using App.Display;
using App.Net;
using Game;
using StringResources;

[AddComponentMenu("Scripts/GUI/Single/UIStartUp")]
public class UIStartUp : IBaseUI<UIStartUp>
{
    /// <summary>
    /// Seconds before each page's text starts typing; page 1 also fades its sprites in over this
    /// span.
    /// </summary>
    const float MaxFadeTime = 2.0f;                 // 初始最大动画播放时间
    /// <summary>
    /// Seconds per typed character, so a 30-character text takes 3 seconds to appear.
    /// </summary>
    const float TextSkipInterval = 0.1f;            // 文字跳的间距时间
    /// <summary>
    /// Seconds a page stays after its text is fully typed before the next page starts.
    /// </summary>
    const float TextOverWait = 2f;                  // 文字显示完成后等待时间

    // 全部UI
    public UISprite m_imgBg;
    public UISprite m_imgLoadTip;
    public UILabel m_labelTipSkip;

    // 第一页
    public Transform m_page_1;
    public UISprite m_page_1_1;
    public UISprite m_page_1_2;
    public UISprite m_page_1_3;
    public UILabel m_page_1_label;
    /// <summary>
    /// Page texts come from the string table when the component is constructed; as public
    /// serialized fields, a value saved on the component replaces them.
    /// </summary>
    public string Page_1_Text = StringTable.GetString598();

    // 第二页
    public Transform m_page_2;
    public UISprite m_page_2_1;
    public UISprite m_page_2_2;
    public UISprite m_page_2_3;
    public UISprite m_page_2_4;
    public UISprite m_page_2_5;
    public UISprite m_page_2_6;
    public UISprite m_page_2_7;
    public UISprite m_page_2_8;
    public UILabel m_page_2_label;
    public Transform m_page_2_sub;
    public string Page_2_Text = StringTable.GetString599();
    /// <summary>
    /// Page 2 types this text in a second phase, after the first text and the sub-group move.
    /// </summary>
    public string Page_2_Text2 = StringTable.GetString600();

    // 第三页
    public Transform m_page_3;
    public UISprite m_page_3_1;
    public UISprite m_page_3_2;
    public UISprite m_page_3_5;
    public UISprite m_page_3_6;
    public UISprite m_page_3_7;
    public UILabel m_page_3_label;
    public string Page_3_Text = StringTable.GetString601();

    // 第四页
    public Transform m_page_4;
    public UISprite m_page_4_1;
    public UISprite m_page_4_2;
    public UISprite m_page_4_3;
    public UISprite m_page_4_4;
    public UISprite m_page_4_5;
    public UISprite m_page_4_6;
    public UILabel m_page_4_label;
    public Transform m_page_4_sub;
    public string Page_4_Text = StringTable.GetString602();
    
    /// <summary>
    /// Seconds since the current page started; reset to 0 on every page change, including taps.
    /// </summary>
    float m_fadeInTime = 0f;                         // 动画播放淡入的时间
    /// <summary>
    /// Page currently entering, 1 to 4; a value above 4 means the sequence has ended.
    /// </summary>
    int m_fadeInPage = 1;                           // 播放淡入页
    /// <summary>
    /// Page still sliding or fading out, or 0 when none; a tap sets it to 0, so the old page
    /// vanishes without its exit animation.
    /// </summary>
    int m_fadeOutPage = 0;                           // 播放淡出页
    float m_fadeOutTime = 0f;                        // 动画播放淡出的时间

    /// <summary>
    /// Load pipeline state: the download, its bundle and the texture request are each non-null only
    /// while their step runs, and all three are cleared together once the texture is applied.
    /// </summary>
    WWW m_wwwAtlas01Texture = null;
    AssetBundle m_assetBundle = null;
    AssetBundleRequest m_assetBundleRequest = null;
    
    /// <summary>
    /// Set on the first frame after the atlas is ready and the plot is not skipped; it gates the
    /// one-time setup and the screen-change refit.
    /// </summary>
    bool m_init = false;

    protected override void Awake()
    {
        base.Awake();

        m_labelTipSkip.gameObject.SetActive(false);

        // A black, oversized background covers the screen while the atlas loads; the real
        // full-screen fit happens in the one-time setup.
        m_imgBg.color = Color.black;

        m_imgBg.cachedTransform.localScale = new Vector3(5000, 5000, 1);
    }

    void Start()
    {
        // Registers for release on scene change and for the events handled in onLocalProtocol.
        UIManager.instance.regeditSceneReleaseUI(gameObject);
        UIManager.instance.regeditLocalEvent(this);
    }

    public override void hide(params object[] _params)
    {
        base.hide(_params);

        // Because the main game is entered here, every way out of the start-up screen starts the
        // game: load error, skip flag or end of the sequence.
        Main.instance.enter();
    }

    void Update()
    {
        // Until the atlas has a texture, each frame moves the load one step and returns, so no
        // page plays before the atlas is ready.
        if (UIManager.instance.m_uiAtlas.texture == null)
        {//第三步，图片集也读取好后开SHOW出来，理论上也可以做成交互式的，比如完成了动画玩家没有点结束，那么就等到加载完了图片集再SHOW出来,但总觉得不踏实
            if (m_wwwAtlas01Texture == null)
            {
                // Devices that support 4096-pixel textures load a different bundle from smaller
                // ones.
                if (SystemInfo.maxTextureSize >= 4096)
                {
                    m_wwwAtlas01Texture = new WWW(WWWResourceMng.instance.m_localStreamAssetPath + StringTable.GetString603());
                }
                else
                {
                    m_wwwAtlas01Texture = new WWW(WWWResourceMng.instance.m_localStreamAssetPath + StringTable.GetString604());
                }
            }
            else
            {
                // A download error makes the code treat the atlas as absent: it logs the max
                // texture size with the error and closes the start-up screen.
                if (!string.IsNullOrEmpty(m_wwwAtlas01Texture.error))
                {
                    Log.LogWarning(Rate.Warning, string.Format(StringTable.GetString605(), SystemInfo.maxTextureSize, m_wwwAtlas01Texture.error));

                    // 加载图有问题当作没有
                    m_wwwAtlas01Texture = null;
                    hide();
                }
                else
                {
                    if (m_wwwAtlas01Texture.isDone)
                    {
                        if (m_assetBundleRequest == null)
                        {
                            // The bundle is read only after the download is done, and the texture
                            // loads asynchronously, so later frames poll the request.
                            m_assetBundle = m_wwwAtlas01Texture.assetBundle;
                            m_assetBundleRequest = m_assetBundle.LoadAsync(StringTable.GetString606(), typeof(Texture));
                        }
                        else
                        {
                            if (m_assetBundleRequest.isDone)
                            {
                                UIManager.instance.m_uiAtlas.spriteMaterial.mainTexture = m_assetBundleRequest.asset as Texture;

								// Unload(false) frees the bundle's data but keeps the loaded
								// texture, which the atlas material still uses.
								m_assetBundle.Unload(false);
								
                                m_wwwAtlas01Texture = null;
                                m_assetBundle = null;
                                m_assetBundleRequest = null;

                                // With the skip flag set, the screen closes as soon as the texture
                                // is in place and plays no page.
                                if (Singleton<AccountStore>.instance.bSkipStartPlot)
                                {
                                    hide();
                                }
                            }
                        }
                    }
                }
            }
            return;
        }


        // updateOver saves this flag after a full play-through, so later starts skip the pages.
        if (Singleton<AccountStore>.instance.bSkipStartPlot)
        {
            hide();
            return;
        }


        // One-time setup swaps the loading tip for the skip hint, turns the background white, fits
        // it to the screen and starts the start-up music.
        if (!m_init)
        {
            m_init = true;
            m_imgLoadTip.gameObject.SetActive(false);
            m_labelTipSkip.gameObject.SetActive(true);
            m_imgBg.color = Color.white;
            UIManager.instance.setSpriteFullScreen(m_imgBg);

            AudioMng.instance.playBGDirect(AudioMng.instance.m_acDefaultStartUp);
        }

		// Both clocks run every frame; only the one tied to an active page number is read.
		m_fadeInTime  += (float)Time.deltaTime;
		m_fadeOutTime += (float)Time.deltaTime;

        // Splits m_fadeInTime into whole seconds and a fraction. The cross value is a triangle
        // wave that rises from 0 to 1 in even seconds and falls back in odd ones: 2.3 s gives 0.3,
        // and 3.3 s gives 0.7.
        int deltaFade = (int)m_fadeInTime;
        float processDelta = m_fadeInTime - deltaFade;
        float processDeltaCross = deltaFade % 2 == 0 ? processDelta : 1f - processDelta;

        // Every page method runs each frame and uses the page numbers to decide whether to animate
        // its page in, animate it out or hide it.
        updatePage1(deltaFade, processDelta, processDeltaCross);
        updatePage2(deltaFade, processDelta, processDeltaCross);
        updatePage3(deltaFade, processDelta, processDeltaCross);
        updatePage4(deltaFade, processDelta, processDeltaCross);
        updateOver(deltaFade, processDelta, processDeltaCross);

        // The tap is applied after the page updates, so the new page starts next frame; a tap on
        // page 4 lets updateOver end the sequence next frame without the fade-out.
        if (GameTime.touchDown)
        {//一旦有点击立刻转到下一页
            m_fadeInPage++;
            m_fadeOutPage = 0;
            m_fadeInTime = 0f;
            m_fadeOutTime = 0f;
        }
    }
    
    /// <summary>
    /// Page 1 fades its sprites in over MaxFadeTime, then shows its first sprite at once and raises
    /// it. It also bobs another sprite with the cross wave and types its text. On leaving, it
    /// slides left over 2 seconds.
    /// </summary>
    void updatePage1(int fadeTime, float fadeTimeProcess, float fadeTimeProcessCross)
    {
        if (m_fadeInPage == 1)
        {
            m_page_1.gameObject.SetActive(true);

            float fadeTimeDelta = m_fadeInTime;
            float alphaCharacter = Mathf.Min(1f, fadeTimeDelta / MaxFadeTime);

            // m_page_1_1 stays hidden until MaxFadeTime, then rises from y 300 to 515 over the
            // next 3 seconds.
            m_page_1_1.alpha = fadeTimeDelta > MaxFadeTime ? 1f : 0f;
            m_page_1_2.alpha = alphaCharacter;
            m_page_1_3.alpha = alphaCharacter;
            m_page_1_label.alpha = alphaCharacter;

            fadeTimeDelta -= MaxFadeTime;
            Vector3 pos = m_page_1_1.cachedTransform.localPosition;
            pos.y = 300 + 215 * Mathf.Clamp(fadeTimeDelta / 3f, 0f, 1f);
            m_page_1_1.cachedTransform.localPosition = pos;

            pos = m_page_1_3.cachedTransform.localPosition;
            pos.y = 170 + 10 * fadeTimeProcessCross;
            m_page_1_3.cachedTransform.localPosition = pos;

            int fullTextLength = Page_1_Text.Length;
            // The character count is the time since MaxFadeTime divided by TextSkipInterval,
            // clamped so negative time shows nothing; at 2.55 s, 0.55 / 0.1 floors to 5
            // characters.
            int intFlag = Mathf.Clamp(Mathf.FloorToInt(fadeTimeDelta / TextSkipInterval), 0, fullTextLength);
            m_page_1_label.text = Page_1_Text.Substring(0, intFlag);
            // Once the text is fully shown, the page waits TextOverWait more seconds: a
            // 20-character text finishes at 4 s and hands over after 6 s.
            if (intFlag == fullTextLength)
            {
                fadeTimeDelta -= fullTextLength * TextSkipInterval;

                if (fadeTimeDelta > TextOverWait)
                {
                    m_fadeInPage++;
                    m_fadeInTime = 0f;
                    // The outgoing page number lets this method keep sliding page 1 out while page
                    // 2 enters on the reset clocks.
                    m_fadeOutPage = 1;
                    m_fadeOutTime = 0f;
                }
            }
        }
        else if (m_fadeOutPage == 1)
        {
            if (m_fadeOutTime < 2f)
            {
                // Slides left by one view width over 2 seconds; then m_fadeOutPage returns to 0
                // and the next frame deactivates the page.
                m_page_1.localPosition = new Vector3(-GameTime.s_nViewSize * m_fadeOutTime / 2f, 0, 0);
            }
            else
            {
                m_fadeOutPage = 0;
            }
        }
        else
        {
            m_page_1.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Page 2 slides in from the right, sways five sprites and types a first text, then moves its
    /// sub-group. It then types a second text at a new label position while three sprites fade in
    /// one after another.
    /// </summary>
    void updatePage2(int fadeTime, float fadeTimeProcess, float fadeTimeProcessCross)
    {
        if (m_fadeInPage == 2)
        {
            m_page_2.gameObject.SetActive(true);

            float fadeTimeDelta = m_fadeInTime;
            // Slides in from x equal to the view width to 0 over 2 seconds, clamped at 0.
            m_page_2.localPosition = new Vector3(Mathf.Max(0f, GameTime.s_nViewSize * (1f - fadeTimeDelta / 2f)), 0, 0);

            // The cross wave swings the rotation between 0 and 10 degrees, one full swing every 2
            // seconds.
            Quaternion qua = Quaternion.Euler(0f, 0f, fadeTimeProcessCross * 10f);
            m_page_2_4.cachedTransform.localRotation = qua;
            m_page_2_5.cachedTransform.localRotation = qua;
            m_page_2_6.cachedTransform.localRotation = qua;
            m_page_2_7.cachedTransform.localRotation = qua;
            m_page_2_8.cachedTransform.localRotation = qua;

            fadeTimeDelta -= MaxFadeTime;
            int fullTextLength = Page_2_Text.Length;
            int intFlag = Mathf.Clamp(Mathf.FloorToInt(fadeTimeDelta / TextSkipInterval), 0, fullTextLength);
            m_page_2_label.text = Page_2_Text.Substring(0, intFlag);

            if (intFlag == fullTextLength)
            {
                fadeTimeDelta -= fullTextLength * TextSkipInterval;

                // For 0.8 s after the first text, the sub-group glides linearly to (-120, -240);
                // halfway through it is at (-60, -120).
                if(fadeTimeDelta < 0.8f)
                {
                    m_page_2_6.alpha = 0f;
                    m_page_2_7.alpha = 0f;
                    m_page_2_8.alpha = 0f;
                    m_page_2_sub.localPosition = new Vector3(-120f * fadeTimeDelta / 0.8f, -240f * fadeTimeDelta / 0.8f, 0f);
                }
                else
                {
                    fadeTimeDelta -= 0.8f;
                    m_page_2_sub.localPosition = new Vector3(-120f, -240f, 0f);

                    Vector3 pos = m_page_2_label.cachedTransform.localPosition;
                    // The label is moved and widened for the second text, which types from its
                    // first character once the 0.8 s move ends.
                    pos.x = 130f - 640f;
                    pos.y = 260f;
                    m_page_2_label.cachedTransform.localPosition = pos;
                    m_page_2_label.lineWidth = 500;

                    fullTextLength = Page_2_Text2.Length;
                    intFlag = Mathf.Clamp(Mathf.FloorToInt(fadeTimeDelta / TextSkipInterval), 0, fullTextLength);
                    m_page_2_label.text = Page_2_Text2.Substring(0, intFlag);
                    if (intFlag == fullTextLength)
                    {
                        fadeTimeDelta -= fullTextLength * TextSkipInterval;

                        if (fadeTimeDelta > TextOverWait)
                        {
                            m_fadeInPage++;
                            m_fadeInTime = 0f;
                            m_fadeOutPage = 2;
                            m_fadeOutTime = 0f;
                        }
                    }
                    else
                    {
                        // While the second text types, sprites 8, 7 and 6 fade in over one second
                        // each, starting 1, 2 and 3 seconds into this phase; once the text is
                        // complete their alpha stays where it was.
                        fadeTimeDelta -= 1f;
                        m_page_2_8.alpha = Mathf.Clamp(fadeTimeDelta / 1f, 0f, 1f);
                        fadeTimeDelta -= 1f;
                        m_page_2_7.alpha = Mathf.Clamp(fadeTimeDelta / 1f, 0f, 1f);
                        fadeTimeDelta -= 1f;
                        m_page_2_6.alpha = Mathf.Clamp(fadeTimeDelta / 1f, 0f, 1f);
                    }
                }
            }
            else
            {
                // Until the first text is complete, the three sprites stay hidden and the
                // sub-group sits at its origin.
                m_page_2_6.alpha = 0f;
                m_page_2_7.alpha = 0f;
                m_page_2_8.alpha = 0f;
                m_page_2_sub.localPosition = Vector3.zero;
            }
        }
        else if (m_fadeOutPage == 2)
        {
            if (m_fadeOutTime < 2f)
            {
                // Page 2 leaves faster than page 1, moving 1.5 view widths in the same 2 seconds.
                m_page_2.localPosition = new Vector3(-GameTime.s_nViewSize * 1.5f * m_fadeOutTime / 2f, 0, 0);
            }
            else
            {
                m_fadeOutPage = 0;
            }
        }
        else
        {
            m_page_2.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Page 3 slides in, bobs one sprite, flips two sprites between frames, loops a sprite that
    /// grows and fades, and types its text before sliding left.
    /// </summary>
    void updatePage3(int fadeTime, float fadeTimeProcess, float fadeTimeProcessCross)
    {
        if (m_fadeInPage == 3)
        {
            m_page_3.gameObject.SetActive(true);

            float fadeTimeDelta = m_fadeInTime;
            m_page_3.localPosition = new Vector3(Mathf.Max(0f, GameTime.s_nViewSize * (1f - fadeTimeDelta / 2f)), 0, 0);

            Vector3 pos = m_page_3_7.cachedTransform.localPosition;
            pos.y = 160 + 10 * fadeTimeProcessCross;
            m_page_3_7.cachedTransform.localPosition = pos;

            // Within each second the sprite names switch every half second: m_page_3_2 shows "6"
            // then "7", and m_page_3_5 the reverse.
            m_page_3_2.spriteName = (Mathf.FloorToInt(fadeTimeProcess / 0.5f) % 2 + 6).ToString();
            m_page_3_5.spriteName = (7 - Mathf.FloorToInt(fadeTimeProcess / 0.5f) % 2).ToString();

            #region m_img54
            Vector3 pos3Start = new Vector3(-175f, 540f, 0f);
            Vector3 scale3Start = new Vector3(20f, 18f, 0);
            Vector3 pos3End = new Vector3(-100f, 473f, 0f);
            Vector3 scale3End = new Vector3(165f, 150f, 0);

            // m_page_3_6 loops every 1.4 s from its start to its end position and scale. It is
            // fully opaque for the first half of a loop, then fades to 0: at 1.05 s the loop is
            // 0.75 done and alpha is 0.5.
            float process3 = m_fadeInTime % 1.4f / 1.4f;
            float a3 = 1f - Mathf.Max((process3 - 0.5f) / 0.5f, 0);
            m_page_3_6.cachedTransform.localPosition = Vector3.Lerp(pos3Start, pos3End, process3);
            m_page_3_6.cachedTransform.localScale = Vector3.Lerp(scale3Start, scale3End, process3);
            m_page_3_6.alpha = a3;
            #endregion

            fadeTimeDelta -= MaxFadeTime;
            int fullTextLength = Page_3_Text.Length;
            int intFlag = Mathf.Clamp(Mathf.FloorToInt(fadeTimeDelta / TextSkipInterval), 0, fullTextLength);
            m_page_3_label.text = Page_3_Text.Substring(0, intFlag);

            if (intFlag == fullTextLength)
            {
                fadeTimeDelta -= fullTextLength * TextSkipInterval;

                if (fadeTimeDelta > TextOverWait)
                {
                    m_fadeInPage++;
                    m_fadeInTime = 0f;
                    m_fadeOutPage = 3;
                    m_fadeOutTime = 0f;
                }
            }
        }
        else if (m_fadeOutPage == 3)
        {
            if (m_fadeOutTime < 2f)
            {
                m_page_3.localPosition = new Vector3(-GameTime.s_nViewSize * m_fadeOutTime / 2f, 0, 0);
            }
            else
            {
                m_fadeOutPage = 0;
            }
        }
        else
        {
            m_page_3.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Page 4 slides in and bobs a sprite, then animates its sub-group and three sprites in timed
    /// stages and types its text. On leaving, it fades everything out, the background included,
    /// instead of sliding.
    /// </summary>
    void updatePage4(int fadeTime, float fadeTimeProcess, float fadeTimeProcessCross)
    {
        if (m_fadeInPage == 4)
        {
            m_page_4.gameObject.SetActive(true);

            float fadeTimeDelta = m_fadeInTime;
            m_page_4.localPosition = new Vector3(Mathf.Max(0f, GameTime.s_nViewSize * (1f - fadeTimeDelta / 2f)), 0, 0);

            Vector3 pos = m_page_4_6.cachedTransform.localPosition;
            // f1 is a triangle wave with a 1-second period, so m_page_4_6 bobs between y 203 and
            // 207 once per second.
            float f1 = fadeTimeProcess % 0.5f / 0.5f;
            f1 = Mathf.FloorToInt(fadeTimeProcess / 0.5f) % 2 == 0 ? f1 : 1f - f1;
            pos.y = 203 + 4 * f1;
            m_page_4_6.cachedTransform.localPosition = pos;

            // 人物摆出来
            Vector3 pos1 = new Vector3(0f, -160f, 0f);
            // Staged timeline: between 2 and 3.5 s the sub-group grows from 0.8 to full scale and
            // rises from y -160; m_page_4_2 and m_page_4_3 move and grow between 3.5 and 4.5 s,
            // and m_page_4_1 between 4.5 and 5.3 s.
            Vector3 pos2 = new Vector3(0.8f, 0.8f, 1.0f);
            Vector3 pos3 = new Vector3(0f, 0f, 0f);
            Vector3 pos4 = new Vector3(1f, 1.0f, 1.0f);

            fadeTimeDelta = m_fadeInTime - 2f;
            float progress = Mathf.Clamp(fadeTimeDelta / 1.5f, 0f, 1f);
            m_page_4_sub.localPosition = Vector3.Lerp(pos1, pos3, progress);
            m_page_4_sub.localScale = Vector3.Lerp(pos2, pos4, progress);

            fadeTimeDelta -= 1.5f;
            progress = Mathf.Clamp(fadeTimeDelta / 1f, 0f, 1f);
            #region m_img42
            Vector3 pos21 = new Vector3(0f, 440f, 0f);
            Vector3 pos22 = new Vector3(68f, 139f, 1.0f);
            Vector3 pos23 = new Vector3(-101f, 506f, 0f);
            Vector3 pos24 = new Vector3(132f, 271f, 1.0f);
            m_page_4_2.cachedTransform.localPosition = Vector3.Lerp(pos21, pos23, progress);
            m_page_4_2.cachedTransform.localScale = Vector3.Lerp(pos22, pos24, progress);
            #endregion
            #region m_img43
            Vector3 pos31 = new Vector3(0f, 440f, 0f);
            Vector3 pos32 = new Vector3(45f, 83f, 1.0f);
            Vector3 pos33 = new Vector3(89f, 491f, 0f);
            Vector3 pos34 = new Vector3(116f, 211f, 1.0f);
            m_page_4_3.cachedTransform.localPosition = Vector3.Lerp(pos31, pos33, progress);
            m_page_4_3.cachedTransform.localScale = Vector3.Lerp(pos32, pos34, progress);
            #endregion

            fadeTimeDelta -= 1f;
            progress = Mathf.Clamp(fadeTimeDelta / 0.8f, 0f, 1f);
            #region m_img41
            Vector3 pos11 = new Vector3(0f, 280f, 0f);
            Vector3 pos12 = new Vector3(258f, 234f, 1.0f);
            Vector3 pos13 = new Vector3(0f, 505f, 0f);
            Vector3 pos14 = new Vector3(442f, 401f, 1.0f);
            m_page_4_1.cachedTransform.localPosition = Vector3.Lerp(pos11, pos13, progress);
            m_page_4_1.cachedTransform.localScale = Vector3.Lerp(pos12, pos14, progress);
            #endregion

            // 文字显示
            fadeTimeDelta = m_fadeInTime - MaxFadeTime;
            // fadeTimeDelta was reset from m_fadeInTime just above, so the text still starts at
            // MaxFadeTime despite the stage offsets.
            int fullTextLength = Page_4_Text.Length;
            int intFlag = Mathf.Clamp(Mathf.FloorToInt(fadeTimeDelta / TextSkipInterval), 0, fullTextLength);
            m_page_4_label.text = Page_4_Text.Substring(0, intFlag);

            if (intFlag == fullTextLength)
            {
                fadeTimeDelta -= fullTextLength * TextSkipInterval;

                if (fadeTimeDelta > TextOverWait)
                {
                    m_fadeInPage++;
                    m_fadeInTime = 0f;
                    m_fadeOutPage = 4;
                    m_fadeOutTime = 0f;
                }
            }
        }
        else if (m_fadeOutPage == 4)
        {
            if (m_fadeOutTime < 2f)
            {
                // Alpha falls from 1 to 0 over 2 seconds, and the powers make some sprites fade
                // earlier: at 1 s the factor is 0.5, so m_page_4_1 is at 0.125, m_page_4_2 to
                // m_page_4_4 at 0.25, and the rest, background included, at 0.5.
                float process = 1f - Mathf.Min(1f, m_fadeOutTime / 2f);
                m_page_4_1.alpha = process * process * process;
                m_page_4_2.alpha = process * process;
                m_page_4_3.alpha = process * process;
                m_page_4_4.alpha = process * process;
                m_page_4_5.alpha = process;
                m_page_4_6.alpha = process;
                m_page_4_label.alpha = process;
                m_imgBg.alpha = process;
            }
            else
            {
                m_fadeOutPage = 0;
            }
        }
        else
        {
            m_page_4.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Runs once page 4 has finished its fade-out, or right after a tap past page 4. It closes the
    /// screen and saves the skip flag, so later starts go straight to the game.
    /// </summary>
    void updateOver(int fadeTime, float fadeTimeProcess, float fadeTimeProcessCross)
    {
        if (m_fadeInPage > 4 && m_fadeOutPage == 0)
        {
            hide();

            Singleton<AccountStore>.instance.bSkipStartPlot = true;
            Singleton<AccountStore>.instance.save();
        }
    }

	public override void onLocalProtocol(ResultCode _eProtocol, object[] _params)
    {
        if (!isShow())
            return;

        switch (_eProtocol)
        {
            case ResultCode.UserScreenChange:
                // Before setup the background is still the black oversized cover, so the refit
                // waits until m_init is set.
                if (m_init)
                {
                    UIManager.instance.setSpriteFullScreen(m_imgBg);
                }
                break;
        }
    }
}
