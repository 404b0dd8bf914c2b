/*
 * Generic base for singleton UI windows built on MonoSingleton<T>. Static helpers create the
 * window on demand through UIManager.createUI and then call show or hide on the single instance.
 * Windows share three UIManager slots picked by m_screenShareType: CachedUIRoot for EST_BG,
 * CachedUIObject for EST_FG and CachedUIPanel for EST_NET. show takes the slot and messages the
 * windows held in the slots, and any of them with the same type hides itself in eShow. Awake
 * caches child nodes and lays out the close button and title from the background scale, and show
 * plays an entrance tween only when the window was inactive.
 */
using UnityEngine;
using Game;
using App.Display;
using App.Net;

//--------------------------------------
// 客户端UI虚接口
//--------------------------------------
public abstract class IBaseUI<T> : MonoSingleton<T>, IProtocolHandler where T : MonoBehaviour
{
    /// <summary>
    /// Picks which UIManager slot this window competes for in show, hide and eShow. eShow reads it
    /// from other windows by reflection, so it must stay a public field with this name.
    /// </summary>
    public Selection m_screenShareType;
    /// <summary>
    /// Entrance animation that show plays when the window goes from inactive to active; enum values
    /// without a case play none.
    /// </summary>
    public Status m_showAniType;

    //---------------------------------------------------
    // 构件
    public Transform m_cacheOffsetTrans = null;    // 窗口偏移底节点
    Transform m_cacheBgTrans = null;
    public UISprite m_back = null;  // 窗口背景
    public Transform m_cacheCloseTrans = null;  // 窗口关闭按钮底节点
    Transform m_cacheTitleTrans = null;
    public UILabel m_title = null;  // 窗口标题
    public Transform m_cacheTitleBgTrans = null;   // 标题背景底节点
    // 窗口偏移节点缓存信息
    protected Vector3 m_cacheOffsetOriPos = Vector3.zero;
    protected Vector3 m_cacheOffsetOriScale = Vector3.one;
    //---------------------------------------------------

    protected IBaseUI() : base() { }

    /// <summary>
    /// These helpers return nothing; each publishes one of this window's transforms through the
    /// shared UIManager.tempTransform field, for the caller to read right after the call.
    /// </summary>
    void SetTempBg()
    {
        UIManager.tempTransform = this.m_cacheBgTrans;
    }

    void SetTempCloseBtn()
    {
        UIManager.tempTransform = this.m_cacheCloseTrans;
    }

    void SetTempUIAnimation()
    {
        // The background is published only while the offset node is tweening; otherwise the field
        // is set to null.
        UIManager.tempTransform = (this.isAnimation()) ? this.m_cacheBgTrans : null;
    }

    //---------------------------------------------------
    // 外用类方法（注意继承时虚方法与父类的区别）
    //---------------------------------------------------

    // 基本调用
    // (1) T.simpleShow
    // (2) T.simpleHide
    // (3) T.simpleToggleShowHide
    // (4) T.isSimpleShow
    // (5) T.isSimpleAnimation

    public static void simpleShow(params object[] p)
    {
        // The Equals(null) check also treats a destroyed Unity object as absent, so a window
        // destroyed earlier is created again from its type name before showing.
        if (MonoSingleton<T>.instance == null || MonoSingleton<T>.instance.Equals(null))
        {
            MonoSingleton<UIManager>.instance.createUI(typeof(T).ToString());
        }
        // If the created singleton does not derive from IBaseUI<T>, the cast yields null and the
        // call only logs an error.
        IBaseUI<T> b = MonoSingleton<T>.instance as IBaseUI<T>;
        if (b != null) b.show(p);
        else Log.LogInfo(Rate.Error, "[IBaseUI] simpleShow error, " + typeof(T).ToString() + " must inherit form IBase");
    }

    public static void simpleHide(params object[] p)
    {
        // Does nothing when the window was never created, was destroyed or is already inactive, so
        // clear is not run for a hidden window.
        if (IBaseUI<T>.isSimpleShow()) (MonoSingleton<T>.instance as IBaseUI<T>).hide(p);
    }

    public static bool isSimpleShow()
    {
        return (MonoSingleton<T>.instance != null && !MonoSingleton<T>.instance.Equals(null) && (MonoSingleton<T>.instance as IBaseUI<T>).isShow());
    }

    public static bool isSimpleAnimation()
    {
        return (MonoSingleton<T>.instance != null && !MonoSingleton<T>.instance.Equals(null) && (MonoSingleton<T>.instance as IBaseUI<T>).isAnimation());
    }

    public static void simpleToggleShowHide(params object[] p)
    {
        if (IBaseUI<T>.isSimpleShow()) IBaseUI<T>.simpleHide(p);
        else IBaseUI<T>.simpleShow(p);
    }

    //---------------------------------------------------
    // 私有类方法（注意继承时虚方法与父类的区别）
    //---------------------------------------------------

    protected override void Awake()
    {
        base.Awake();
        // Child nodes are looked up by the enum member names. Any of them may be missing, and the
        // later layout steps check each one for null.
        m_cacheOffsetTrans = this.m_cachedTransform.FindChild(EUIMisc_CtorName.offset.ToString());
        m_cacheBgTrans = this.m_cachedTransform.FindChild(EUIMisc_CtorName.bg.ToString());
        m_cacheCloseTrans = this.m_cachedTransform.FindChild(EUIMisc_CtorName.close.ToString());
        m_cacheTitleTrans = this.m_cachedTransform.FindChild(EUIMisc_CtorName.title.ToString());
        m_cacheTitleBgTrans = this.m_cachedTransform.FindChild(EUIMisc_CtorName.titlebg.ToString());//m_offsetTrans不为空，其它四个为空也没事

        // The background sprite and the title label are taken only when their nodes exist.
        if( m_cacheBgTrans != null ) m_back = this.m_cachedTransform.FindChild(EUIMisc_CtorName.bg.ToString()).GetComponent<UISprite>();
        if( m_cacheTitleTrans != null ) m_title = this.m_cachedTransform.FindChild(EUIMisc_CtorName.title.ToString()).GetComponent<UILabel>();
        if (m_cacheOffsetTrans != null)
        {
            // The layout position and scale captured here are where the show tweens always end,
            // and the slide starting points are offset from them.
            m_cacheOffsetOriPos = m_cacheOffsetTrans.localPosition;
            m_cacheOffsetOriScale = m_cacheOffsetTrans.localScale;
            // This layout runs only when both the offset and background nodes exist, and it uses
            // the background's local scale as the window size; e.g. a 400 x 300 scale puts the
            // close button at (184, 134), the title at (0, 154) and the title background at (0,
            // 142).
            if (m_cacheBgTrans != null)
            {
                Vector3 ltSize = m_cacheBgTrans.localScale;
                if (m_cacheCloseTrans != null)
                {
                    m_cacheCloseTrans.localPosition = new Vector3(ltSize.x * 0.5f - 16, ltSize.y * 0.5f - 16, 0);  // 先按预设值布
                }
                if (m_cacheTitleTrans != null)
                {
                    m_cacheTitleTrans.localPosition = new Vector3(0, ltSize.y * 0.5f + 4, 0);  // 先按预设值布
                    UILabel c = m_cacheTitleTrans.GetComponent<UILabel>();
                    if (c != null)
                    {
                        // Applies a fixed title style: a half-transparent black outline and a
                        // vertical orange gradient on a yellow base colour.
                        c.effectStyle = UILabel.Effect.Outline;
                        c.effectColor = new Color(0, 0, 0, 0.5f);
                        c.gradual = UILabel.Gradual.Vert;
                        c.gradualColor = new Color(1, 0.5f, 0, 1);
                        c.color = new Color(1, 1, 0, 1);
                    }
                }
                if (m_cacheTitleBgTrans != null)
                {
                    m_cacheTitleBgTrans.localPosition = new Vector3(0, ltSize.y * 0.5f - 8, 0);  // 先按预设值布
                }
            }
        }
    }

    // reset
    // 仅重新设置显示/内容
    public virtual void reset(params object[] p) { }

    // clear
    // 隐藏窗口时清除窗口本身的状态信息
    public virtual void clear(params object[] p) { }

    // show
    public virtual void show(params object[] p)
    {
        // Claims this window's slot. Each window held in a slot that is messaged is activated and
        // then sent eShow with this window's GameObject. A receiver hides itself only if its type
        // matches this window's, so windows of other types stay active. Nothing happens when this
        // window already holds its slot.
        switch (m_screenShareType)
        {
            case Selection.EST_BG:
                if (this.gameObject != UIManager.CachedUIRoot && !this.gameObject.Equals(UIManager.CachedUIRoot))
                {
                    if (UIManager.CachedUIRoot != null && !UIManager.CachedUIRoot.Equals(null))
                    {
                        UIManager.CachedUIRoot.SetActive(true);
                        UIManager.CachedUIRoot.SendMessage(EUIMsgType.eShow.ToString(), new object[] { this.gameObject }, SendMessageOptions.DontRequireReceiver);
                    }
                    if (UIManager.CachedUIPanel != null && !UIManager.CachedUIPanel.Equals(null))
                    {
                        UIManager.CachedUIPanel.SetActive(true);
                        UIManager.CachedUIPanel.SendMessage(EUIMsgType.eShow.ToString(), new object[] { this.gameObject }, SendMessageOptions.DontRequireReceiver);
                    }
                    UIManager.CachedUIRoot = this.gameObject;
                }
                break;
            case Selection.EST_FG:
                if (this.gameObject != UIManager.CachedUIObject && !this.gameObject.Equals(UIManager.CachedUIObject))
                {
                    if (UIManager.CachedUIObject != null && !UIManager.CachedUIObject.Equals(null))
                    {
                        UIManager.CachedUIObject.SetActive(true);
                        UIManager.CachedUIObject.SendMessage(EUIMsgType.eShow.ToString(), new object[] { this.gameObject }, SendMessageOptions.DontRequireReceiver);
                    }
                    if (UIManager.CachedUIPanel != null && !UIManager.CachedUIPanel.Equals(null))
                    {
                        UIManager.CachedUIPanel.SetActive(true);
                        UIManager.CachedUIPanel.SendMessage(EUIMsgType.eShow.ToString(), new object[] { this.gameObject }, SendMessageOptions.DontRequireReceiver);
                    }
                    UIManager.CachedUIObject = this.gameObject;
                }
                break;
            case Selection.EST_NET:
                if (this.gameObject != UIManager.CachedUIPanel && !this.gameObject.Equals(UIManager.CachedUIPanel))
                {
                    if (UIManager.CachedUIRoot != null && !UIManager.CachedUIRoot.Equals(null))
                    {
                        UIManager.CachedUIRoot.SetActive(true);
                        UIManager.CachedUIRoot.SendMessage(EUIMsgType.eShow.ToString(), new object[] { this.gameObject }, SendMessageOptions.DontRequireReceiver);
                    }
                    if (UIManager.CachedUIObject != null && !UIManager.CachedUIObject.Equals(null))
                    {
                        UIManager.CachedUIObject.SetActive(true);
                        UIManager.CachedUIObject.SendMessage(EUIMsgType.eShow.ToString(), new object[] { this.gameObject }, SendMessageOptions.DontRequireReceiver);
                    }
                    if (UIManager.CachedUIPanel != null && !UIManager.CachedUIPanel.Equals(null))
                    {
                        UIManager.CachedUIPanel.SetActive(true);
                        UIManager.CachedUIPanel.SendMessage(EUIMsgType.eShow.ToString(), new object[] { this.gameObject }, SendMessageOptions.DontRequireReceiver);
                    }
                    UIManager.CachedUIPanel = this.gameObject;
                }
                break;
        }
        // activeSelf is read before activation so the entrance tween plays only on an
        // inactive-to-active change; showing an open window again only runs reset.
        bool selfActivedLastTime = this.gameObject.activeSelf;
        this.gameObject.SetActive(true);
        if (!selfActivedLastTime)
        {
            switch (m_showAniType)
            {
                case Status.ESAT_LEFT:
                    if (m_cacheOffsetTrans != null)
                    {
                        // Horizontal slides start one virtual screen width to the left (or right,
                        // below) of the layout position and spring back over 0.4 s. The vertical
                        // slides use the virtual height and take 0.5 s.
                        m_cacheOffsetTrans.localPosition = new Vector3(m_cacheOffsetOriPos.x - GameTime.UI_VIRTUAL_W, m_cacheOffsetOriPos.y, m_cacheOffsetOriPos.z);
                        iTween.MoveTo(m_cacheOffsetTrans.gameObject, iTween.Hash("ispartical", true, "position", m_cacheOffsetOriPos, "time", 0.4f, "easetype", iTween.EaseType.spring));
                    }
                    break;
                case Status.ESAT_RIGHT:
                    if (m_cacheOffsetTrans != null)
                    {
                        m_cacheOffsetTrans.localPosition = new Vector3(m_cacheOffsetOriPos.x + GameTime.UI_VIRTUAL_W, m_cacheOffsetOriPos.y, m_cacheOffsetOriPos.z);
                        iTween.MoveTo(m_cacheOffsetTrans.gameObject, iTween.Hash("ispartical", true, "position", m_cacheOffsetOriPos, "time", 0.4f, "easetype", iTween.EaseType.spring));
                    }
                    break;
                case Status.ESAT_UP:
                    if (m_cacheOffsetTrans != null)
                    {
                        m_cacheOffsetTrans.localPosition = new Vector3(m_cacheOffsetOriPos.x, m_cacheOffsetOriPos.y + GameTime.UI_VIRTUAL_H, m_cacheOffsetOriPos.z);
                        iTween.MoveTo(m_cacheOffsetTrans.gameObject, iTween.Hash("ispartical", true, "position", m_cacheOffsetOriPos, "time", 0.5f, "easetype", iTween.EaseType.easeInBounce));
                    }
                    break;
                case Status.ESAT_DOWN:
                    if (m_cacheOffsetTrans != null)
                    {
                        m_cacheOffsetTrans.localPosition = new Vector3(m_cacheOffsetOriPos.x, m_cacheOffsetOriPos.y - GameTime.UI_VIRTUAL_H, m_cacheOffsetOriPos.z);
                        iTween.MoveTo(m_cacheOffsetTrans.gameObject, iTween.Hash("ispartical", true, "position", m_cacheOffsetOriPos, "time", 0.5f, "easetype", iTween.EaseType.easeInBounce));
                    }
                    break;
                case Status.ESAT_SCALE:
                    if (m_cacheOffsetTrans != null)
                    {
                        // Starts at 20% of the layout scale and grows back to it; e.g. a scale of
                        // 1 begins at 0.2.
                        m_cacheOffsetTrans.localScale = new Vector3(m_cacheOffsetOriScale.x*0.2f, m_cacheOffsetOriScale.y*0.2f, m_cacheOffsetOriScale.z* 0.2f);
                        iTween.ScaleTo(m_cacheOffsetTrans.gameObject, iTween.Hash("ispartical", true, "scale", m_cacheOffsetOriScale, "time", 0.5f, "easetype", iTween.EaseType.easeInBounce));
                    }
                    break;
            }
            // The offset node is activated after the tween is set up, whatever its stored active
            // state.
            if (m_cacheOffsetTrans != null) m_cacheOffsetTrans.gameObject.SetActive(true);
        }
        
        // reset runs on every show, after activation and any tween setup, so subclasses fill in
        // contents while the object is already active.
        this.reset(p);
    }

    // hide
    public virtual void hide(params object[] p)
    {
        // Message box and number-input dialogs owned by this window are hidden along with it.
        if (MonoSingleton<UIMsgbox>.instance != null && !MonoSingleton<UIMsgbox>.instance.Equals(null) && MonoSingleton<UIMsgbox>.instance.isOwner(this.gameObject))
        {
            MonoSingleton<UIMsgbox>.instance.hide();
        }
        if (MonoSingleton<UIInputNum>.instance != null && !MonoSingleton<UIInputNum>.instance.Equals(null) && MonoSingleton<UIInputNum>.instance.isOwner(this.gameObject))
        {
            MonoSingleton<UIInputNum>.instance.hide();
        }
        // clear runs while the object is still active, before it is deactivated.
        this.clear(p);
        this.gameObject.SetActive(false);
        // The slot is released only if this window holds it, so hiding a window that was displaced
        // earlier leaves the newer holder in place.
        switch (m_screenShareType)
        {
            case Selection.EST_BG:
                if (this.gameObject == UIManager.CachedUIRoot) UIManager.CachedUIRoot = null;
                break;
            case Selection.EST_FG:
                if (this.gameObject == UIManager.CachedUIObject) UIManager.CachedUIObject = null;
                break;
            case Selection.EST_NET:
                if (this.gameObject == UIManager.CachedUIPanel) UIManager.CachedUIPanel = null;
                break;
        }
    }
    
    // eShow
    // show 中发给同层缓存窗口：同类型（m_screenShareType）的新窗口显示时，本窗口让出该层
    void eShow(object[] p)
    {
        // p[0] is the GameObject of the window being shown. GetField finds the public
        // m_screenShareType on any IBaseUI component, including the inherited field, and
        // components without it are skipped. hide is then called with an empty argument array.
        foreach (MonoBehaviour c in ((GameObject)p[0]).GetComponents<MonoBehaviour>())
        {
            System.Reflection.FieldInfo f = c.GetType().GetField("m_screenShareType");
            if (f != null && (Selection)f.GetValue(c) == m_screenShareType) this.hide();
        }
    }

    // isShow
    public bool isShow()
    {
        // Uses activeSelf, so a window whose own object is active counts as shown even if a parent
        // is inactive.
        return this.gameObject.activeSelf;
    }

    public bool isAnimation()
    {
        // True while an iTween component is attached to the offset node, which is the case while a
        // show tween is running.
        return m_cacheOffsetTrans != null && m_cacheOffsetTrans.GetComponent<iTween>() != null;
    }
    
    // onNetProtocol
    // 收包协议方法调用
    public virtual void onNetProtocol(int msgid, CommandCode prottype, object[] p) { }
    
    // onLocalProtocol
    // 内部协议方法调用
    public virtual void onLocalProtocol(ResultCode prottype, object[] p) { }
    protected virtual void onBeforeDestory()
    {
        // Clears the singleton reference so the next simpleShow creates a new window instead of
        // reaching a destroyed one.
        MonoSingleton<T>.instance = null;
    }
}
