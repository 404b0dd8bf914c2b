/*
 * Runs the pre-game front end as one screen with five tabs: server notice, account login, server
 * list, role creation and partner creation. reset(tab, ...) is the single switch point; it records
 * m_curTab, closes the bug-report and account panels and rebuilds the chosen tab, while Update
 * slides a shared offset transform toward that tab's anchor and, on the partner tab, turns the
 * attribute wheel and loads the partner model. Network replies arrive in onNetProtocol, which
 * dispatches on m_curTab and on the hash code that NetMng.createConnect returned, so only the
 * connection a tab opened can drive it. The chain runs from the account-server connect and
 * authentication, through the server list and game-server login, to the role list; that list
 * either enters the first role's scene or falls through to role and partner creation, whose
 * request comes back as a fresh role list. Most button handlers check m_curTab first and do
 * nothing on other tabs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Game;
using App.Display;
using App.Codecs;
using App.Net;
using App.PetPlacement;

/// <summary>
/// Every tab change goes through the reset override, which the onNetProtocol and button handlers
/// below call with a PageTab and, for CreateRole, an error string.
/// </summary>
[AddComponentMenu("Scripts/GUI/Single/UIMisc")]
public class UIMisc : IBaseUI<UIMisc> 
{
    /// <summary>
    /// reset casts its first parameter straight to this enum, and Update and onNetProtocol branch
    /// on it, so a new tab needs a case in each of those places.
    /// </summary>
    public enum PageTab
        {
        ServerNotice=0,	//服务器通告界面
        Login,			//登录界面
        ServerList,	    //服务器列表界面
        CreateRole,		//创角色界面
        CreatePet,		//创伙伴界面
        }
    
    /// <summary>
    /// Written only by reset; Update reads it to pick the slide target, and onNetProtocol and the
    /// handlers read it to decide whether they act.
    /// </summary>
    public PageTab m_curTab;							//当前标签
    /// <summary>
    /// m_transOffset is the transform Update moves each frame; the five per-tab transforms below
    /// are read only for their localPosition, which becomes the slide target for their tab.
    /// </summary>
    public Transform m_transOffset;
    public Transform m_transOffsetServerNotice;
    public Transform m_transOffsetLogin;
    public Transform m_transOffsetServerList;
    public Transform m_transOffsetCreateRole;
    public Transform m_transOffsetCreatePet;
    public float m_smoothTime = 0.5f;
    /// <summary>
    /// Current smoothed position of m_transOffset. Its start value means the first frames slide in
    /// from (-1350, 20, 0) toward the current tab's anchor. m_smoothVelocity holds SmoothDamp's
    /// per-axis velocity between frames.
    /// </summary>
    Vector3 m_smoothPos = new Vector3(-1350, 20, 0);
    Vector3 m_smoothVelocity = Vector3.zero;

    //0.服务器通告面板
    public Transform m_groupLogin;
    public UILabel m_serverNoticeLabel;//服务器通告信息

    //1.登录界面
    public UIInput m_inputAccount;
    public UIInput m_inputPassword;
    public UIPopupList m_popupAccountList;
    public UIButtonMessage m_platformLoginInBtn;
    /// <summary>
    /// Time of the last accepted platform-login click. The start value of -999 lets the first click
    /// pass the one-second check in onPlatformLoginIn.
    /// </summary>
    float m_lastClickPlatformLoginInBtnTime=-999;
    /// <summary>
    /// Written only while still negative, so it keeps the time resetLogin first ran in platform
    /// mode; Update shows the platform button once 5 seconds have passed since then.
    /// </summary>
    float m_lastShowPlatformLoginInBtnTime=-999;
    /// <summary>
    /// Hash returned by createConnect for the login connection; onNetProtocol ignores login-tab
    /// events that carry any other hash.
    /// </summary>
    int m_loginSocketHashCode;              //登录网络HashCode
    public GameObject m_reportBugPanel;		//BUG反馈界面
    public UIInput m_reportBugInput;
    /// <summary>
    /// Time the last report was sent. The start value of -999 lets the first report through the
    /// 30-second cooldown in onReportBugOK.
    /// </summary>
    float m_lastReportBugTime = -999;
    public GameObject m_accountMngPanel;				//账户管理界面
    public UILabel m_accountMngTitle;
    public UIGroupSelectTab m_accountMngTab;
    public UIInput m_accountMngInput1;
    public UIInput m_accountMngInput2;
    public UIInput m_accountMngInput3;
    public UILabel m_accountMngPrefix1;
    public UILabel m_accountMngPrefix2;
    public UILabel m_accountMngPrefix3;
    public UILabel m_accountMngTip1;
    public UILabel m_accountMngTip2;
    public UILabel m_accountMngTip3;
    public UILabel m_accountMngOption1;
    public UILabel m_accountMngOption2;
    public UILabel m_accountMngOption3;
    /// <summary>
    /// Hash of the connection opened by onAccountMngOK; while the account panel is open, events
    /// from other connections are ignored.
    /// </summary>
    int m_accountMngSocketHashCode;         //账户管理网络HashCode

    //2.服务器列表界面
    public UIGroupSelectTab m_serverAreaGroup;
    public UIGroupSelectTab m_serverGroup;
    public UIGroupSelectTab m_historyServerGroup;
    public UIDraggablePanel m_serverGroupPanel;
    /// <summary>
    /// Filled when SYN_SERVERINFO arrives. resetServerAreaList, resetServerList and onEnter all
    /// iterate it, so the ServerList tab must not be reset before this array is set.
    /// </summary>
    ServerEntry[] m_arrServerInfos;
    /// <summary>
    /// Holds the text of the picked item from either server group; onEnter compares it with
    /// getServerActualName, which is what the first list handed to setItems contains.
    /// </summary>
    string m_curSelectedServer;
    int m_selectServerSocketHashCode;       //选择服务器网络HashCode

    //3.创角色界面
    public Transform m_boyViewTransParent;
    public Transform m_girlViewTransParent;
    public UIInput m_inputCreateName;
    public UILabel m_labelError;
    public Transform m_boyFlag;
    public Transform m_girlFlag;
    Transform m_boyFlagEffect;
    Transform m_girlFlagEffect;
    /// <summary>
    /// Stays NIL until a sex is picked; resetCreateRole forces a girl selection while it is still
    /// NIL.
    /// </summary>
    Pad m_curSelectSex = Pad.NIL;
    Transform m_boyViewTrans;
    Transform m_girlViewTrans;
    /// <summary>
    /// Created at the start of loadNamesProcess, so a non-null family list also means loading has
    /// already started.
    /// </summary>
    List<string> m_listFamilyName;		//姓名表中的姓
    List<string> m_listBoyName;			//男孩子姓名表
    List<string> m_listGirlName;		//女孩子姓名表

    //4.创伙伴界面
    public UIGroupSelectTab m_GroupAttr;		//属性组
    public float m_groupAttrSmoothTime = 0.3f;
    /// <summary>
    /// Current wheel rotation in degrees. Update smooths it toward the selected attribute's angle,
    /// and m_groupAttrVelocity carries SmoothDamp's velocity between frames.
    /// </summary>
    float m_groupAttrAngle = 0;
    float m_groupAttrVelocity;
    public UILabel m_attrDesc;
    public UILabel m_loadWait;
    public UIButtonMessage m_petSelectOKBtn;
    /// <summary>
    /// The attribute's byte value is one more than its m_GroupAttr tab index; Awake subtracts one
    /// and onSelectPet adds one.
    /// </summary>
    Flags m_curSelectedPetAttr = Flags.PHYSICS;
    public Transform m_petViewParent;
    /// <summary>
    /// Null means no partner model is shown; on the partner tab Update loads one on every frame in
    /// which this is null.
    /// </summary>
    GameObject m_petView;
    Transform m_petViewTrans;
    Transform m_petViewBackEffectTrans;

    /// <summary>
    /// Sets input limits and validators once for the component's lifetime. The account-panel
    /// validators set later by resetAccountMng replace these per mode, while the login and
    /// create-name inputs keep theirs; for example, a role name is capped at 6 characters.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        m_serverNoticeLabel.text = string.Empty;
        m_reportBugPanel.SetActive(false);
        m_accountMngPanel.SetActive(false);
        m_accountMngInput1.maxChars = 30;
        m_accountMngInput2.maxChars = 30;
        m_accountMngInput3.maxChars = 30;
        m_inputAccount.maxChars = 30;
        m_inputPassword.maxChars = 30;
        m_inputAccount.validator = new UIInput.InputValidator(GameTime.OnAccountValidator);
        m_inputPassword.validator = new UIInput.InputValidator(GameTime.OnPassWordValidator);

        m_inputCreateName.maxChars = 6;
        m_inputCreateName.validator = new UIInput.InputValidator(GameTime.OnChineseValidator);
        // Brings the wheel tab in line with the starting attribute, using the minus-one offset
        // between flag value and tab index.
        m_GroupAttr.setSelectIndex((byte)m_curSelectedPetAttr - 1, false);
    }

	/// <summary>
	/// Registers with NetMng and UIManager; onNetProtocol and onLocalProtocol below are the
	/// overrides that receive those events.
	/// </summary>
	void Start()
    {
        MonoSingleton<UIManager>.Instance.regeditSceneReleaseUI(gameObject);
        MonoSingleton<NetMng>.Instance.regeditNetEvent(this);
        MonoSingleton<UIManager>.Instance.regeditLocalEvent(this);
	}

    /// <summary>
    /// _params[0] must be a PageTab. The CreateRole case also reads _params[1] as a string, so
    /// callers for that tab pass a second argument; null or empty shows the default label. Both
    /// login overlays are hidden first so neither survives a tab switch, and resetLogin may reopen
    /// the account panel after that. The start BGM is requested on every call.
    /// </summary>
    public override void reset(params object[] _params)
    {
        m_curTab = (PageTab)_params[0];

        m_reportBugPanel.SetActive(false);
        m_accountMngPanel.SetActive(false);

        switch (m_curTab)
        {
            case PageTab.ServerNotice:
                resetServerNotice();
                break;
            case PageTab.Login:
                resetLogin();
                break;
            case PageTab.ServerList:
                resetServerAreaList();
                break;
            case PageTab.CreateRole:
                resetCreateRole((string)_params[1]);
                break;
            case PageTab.CreatePet:
                resetCreatePet();
                break;
        }

        MonoSingleton<AudioMng>.Instance.playBG(CommandTable.BGM_START);
    }

    void resetServerNotice()
    {
        // An empty or null notice jumps straight to the Login tab through a nested reset, so that
        // case never shows a blank notice page.
        m_serverNoticeLabel.text = MonoSingleton<NetMng>.Instance.m_strServerNotice;
        if (string.IsNullOrEmpty(MonoSingleton<NetMng>.Instance.m_strServerNotice))
        {
            reset(PageTab.Login);
        }
    }

    void resetReportBug()
    {
        // Only one overlay is open at a time: the account panel is closed when the report panel
        // opens, and the report text starts empty.
        m_reportBugPanel.SetActive(true);
        m_accountMngPanel.SetActive(false);
        m_reportBugInput.text = string.Empty;
    }

    /// <summary>
    /// The Channel2 value cast to byte is the m_accountMngTab index. onAccountMngOK,
    /// processAccountMngConnectOK, processAccountMngResult and callbaceAccountMngOK all read the
    /// mode back from that tab, so the enum order and the tab order must match. Each mode
    /// reconfigures validators, keyboard types and labels for the three inputs and clears their
    /// text.
    /// </summary>
    void resetAccountMng(Channel2 _accountMng)
    {
        m_reportBugPanel.SetActive(false);
        m_accountMngPanel.SetActive(true);

        m_accountMngTab.setSelectIndex((byte)_accountMng);
        m_accountMngInput1.text = string.Empty;
        m_accountMngInput2.text = string.Empty;
        m_accountMngInput3.text = string.Empty;

        switch (_accountMng)
        {
            // Registration uses field 1 for the account, field 2 for the password and field 3 for
            // an email; onAccountMngOK treats the email as optional.
            case Channel2.REGEDIT:
                m_accountMngInput1.validator = new UIInput.InputValidator(GameTime.OnAccountValidator);
                m_accountMngInput2.validator = new UIInput.InputValidator(GameTime.OnPassWordValidator);
                m_accountMngInput3.validator = new UIInput.InputValidator(GameTime.OnEmailValidator);
                m_accountMngInput1.type = UIInput.InputType.ASCIICapable;
                m_accountMngInput2.type = UIInput.InputType.ASCIICapable;
                m_accountMngInput3.type = UIInput.InputType.EmailAddress;
                m_accountMngPrefix1.text = LocalString.GetString("LABEL_UIMISC_LABEL3");
                m_accountMngPrefix2.text = LocalString.GetString("LABEL_UIMISC_LABEL1");
                m_accountMngPrefix3.text = LocalString.GetString("LABEL_UIMISC_LABEL4");
                m_accountMngTip1.text = LocalString.GetString("LABEL_UIMISC_LABEL5");
                m_accountMngTip2.text = LocalString.GetString("LABEL_UIMISC_LABEL5");
                m_accountMngTip3.text = LocalString.GetString("LABEL_UIMISC_LABEL6");
                m_accountMngOption1.text = LocalString.GetString("LABEL_UIMISC_LABEL7");
                m_accountMngOption2.text = LocalString.GetString("LABEL_UIMISC_LABEL7");
                m_accountMngOption3.text = string.Empty;
                m_accountMngTitle.text = LocalString.GetString("LABEL_UIMISC_LABEL8");
                break;
            case Channel2.EDITPASSWORD:
                m_accountMngInput1.validator = new UIInput.InputValidator(GameTime.OnAccountValidator);
                m_accountMngInput2.validator = new UIInput.InputValidator(GameTime.OnPassWordValidator);
                m_accountMngInput3.validator = new UIInput.InputValidator(GameTime.OnEmailValidator);
                m_accountMngInput1.type = UIInput.InputType.ASCIICapable;
                m_accountMngInput2.type = UIInput.InputType.ASCIICapable;
                m_accountMngInput3.type = UIInput.InputType.EmailAddress;
                m_accountMngPrefix1.text = LocalString.GetString("LABEL_UIMISC_LABEL9");
                m_accountMngPrefix2.text = LocalString.GetString("LABEL_UIMISC_LABEL1");
                m_accountMngPrefix3.text = LocalString.GetString("LABEL_UIMISC_LABEL4");
                m_accountMngTip1.text = string.Empty;
                m_accountMngTip2.text = string.Empty;
                m_accountMngTip3.text = string.Empty;
                m_accountMngOption1.text = LocalString.GetString("LABEL_UIMISC_LABEL7");
                m_accountMngOption2.text = LocalString.GetString("LABEL_UIMISC_LABEL7");
                m_accountMngOption3.text = LocalString.GetString("LABEL_UIMISC_LABEL7");
                m_accountMngTitle.text = LocalString.GetString("LABEL_UIMISC_LABEL12");
                break;
            // In this mode the third field takes a password validator, and
            // processAccountMngConnectOK sends it as the fifth request element instead of the
            // fourth.
            case Channel2.RESETKEY:
                m_accountMngInput1.validator = new UIInput.InputValidator(GameTime.OnAccountValidator);
                m_accountMngInput2.validator = new UIInput.InputValidator(GameTime.OnPassWordValidator);
                m_accountMngInput3.validator = new UIInput.InputValidator(GameTime.OnPassWordValidator);
                m_accountMngInput1.type = UIInput.InputType.ASCIICapable;
                m_accountMngInput2.type = UIInput.InputType.ASCIICapable;
                m_accountMngInput3.type = UIInput.InputType.ASCIICapable;
                m_accountMngPrefix1.text = LocalString.GetString("LABEL_UIMISC_LABEL9");
                m_accountMngPrefix2.text = LocalString.GetString("LABEL_UIMISC_LABEL13");
                m_accountMngPrefix3.text = LocalString.GetString("LABEL_UIMISC_LABEL14");
                m_accountMngTip1.text = string.Empty;
                m_accountMngTip2.text = string.Empty;
                m_accountMngTip3.text = LocalString.GetString("LABEL_UIMISC_LABEL5");
                m_accountMngOption1.text = LocalString.GetString("LABEL_UIMISC_LABEL7");
                m_accountMngOption2.text = LocalString.GetString("LABEL_UIMISC_LABEL7");
                m_accountMngOption3.text = LocalString.GetString("LABEL_UIMISC_LABEL7");
                m_accountMngTitle.text = LocalString.GetString("LABEL_UIMISC_LABEL15");
                break;
            // Here the second field is the email one, and processAccountMngConnectOK sends it in
            // the email slot.
            case Channel2.RESETEMAIL:
                m_accountMngInput1.validator = new UIInput.InputValidator(GameTime.OnAccountValidator);
                m_accountMngInput2.validator = new UIInput.InputValidator(GameTime.OnEmailValidator);
                m_accountMngInput3.validator = new UIInput.InputValidator(GameTime.OnPassWordValidator);
                m_accountMngInput1.type = UIInput.InputType.ASCIICapable;
                m_accountMngInput2.type = UIInput.InputType.EmailAddress;
                m_accountMngInput3.type = UIInput.InputType.ASCIICapable;
                m_accountMngPrefix1.text = LocalString.GetString("LABEL_UIMISC_LABEL9");
                m_accountMngPrefix2.text = LocalString.GetString("LABEL_UIMISC_LABEL4");
                m_accountMngPrefix3.text = LocalString.GetString("LABEL_UIMISC_LABEL14");
                m_accountMngTip1.text = string.Empty;
                m_accountMngTip2.text = string.Empty;
                m_accountMngTip3.text = LocalString.GetString("LABEL_UIMISC_LABEL5");
                m_accountMngOption1.text = LocalString.GetString("LABEL_UIMISC_LABEL7");
                m_accountMngOption2.text = LocalString.GetString("LABEL_UIMISC_LABEL7");
                m_accountMngOption3.text = LocalString.GetString("LABEL_UIMISC_LABEL7");
                m_accountMngTitle.text = LocalString.GetString("LABEL_UIMISC_LABEL16");
                break;
        }
    }

    void resetLogin()
    {
        // Platform mode hides the manual account and password group. Depending on m_loginShowType,
        // it either starts the platform login at once or shows a button for it.
        if (MonoSingleton<PlatformMng>.Instance.m_isAccessPlatformLogin)
        {
            m_groupLogin.gameObject.SetActive(false);

            if (MonoSingleton<PlatformMng>.Instance.m_loginShowType== Gauge.Always)
            {
                m_platformLoginInBtn.gameObject.SetActive(false);
                MonoSingleton<PlatformMng>.Instance.LoginIn();
            }
            else if (MonoSingleton<PlatformMng>.Instance.m_loginShowType == Gauge.OnlyMyFirst && Singleton<AccountStore>.Instance.history_helper.Count==0)
            {
                // With Gauge.OnlyMyFirst, auto-login happens only when no account has been stored
                // yet; otherwise the else branch shows the button.
                m_platformLoginInBtn.gameObject.SetActive(false);
                MonoSingleton<PlatformMng>.Instance.LoginIn();
            }
            else
            {
                m_platformLoginInBtn.gameObject.SetActive(true);
            }

            // Runs only the first time, because the start value is negative; later visits keep the
            // original timestamp for Update's 5-second check.
            if (m_lastShowPlatformLoginInBtnTime < 0) 
            {
                m_lastShowPlatformLoginInBtnTime = GameTime.RealtimeSinceStartup;
            }
        }
        else
        {
            m_groupLogin.gameObject.SetActive(true);
            m_platformLoginInBtn.gameObject.SetActive(false);

            // The dropdown is rebuilt from stored history on each visit. Entry 0 prefills the
            // inputs, and its stored password is decrypted before it is shown.
            m_popupAccountList.items.Clear();

            if (Singleton<AccountStore>.Instance.history_helper.Count > 0)
            {
                SavedAccount acc = Singleton<AccountStore>.Instance.history_helper[0];

                m_inputAccount.text = acc.Account;
                m_inputPassword.text = GameTime.EncryptHelper.DecryptString(acc.Password);//真实密码
                foreach (SavedAccount _account in Singleton<AccountStore>.Instance.history_helper)
                {
                    m_popupAccountList.items.Add(_account.Account);//登录用账号
                }

                m_popupAccountList.selection = acc.Account;
            }
            else
            {
                // With no history, the password is cleared and the registration panel opens.
                // m_inputAccount is left as it was.
                m_inputPassword.text = string.Empty;
                m_popupAccountList.selection = string.Empty;
                resetAccountMng(Channel2.REGEDIT);
            }
        }
        
    }

    void resetServerAreaList()
    {
        // Builds the area tab labels from m_arrServerInfos, selects the first area and then builds
        // that area's server list.
        List<string> _serverAreaList = new List<string>();
        foreach (ServerEntry _serverInfo in m_arrServerInfos)
        {
            if (!_serverAreaList.Contains(_serverInfo.Area))
            {
                _serverAreaList.Add(_serverInfo.getAreaName());
            }
        }
        m_serverAreaGroup.setItems(_serverAreaList, null, null);
        m_serverAreaGroup.setSelectIndex(0, false);

        resetServerList();
    }

    void resetServerList()
    {
        // The selected area tab's text must equal ServerEntry.Area for a server to be listed under
        // it.
        string _curServerArea = m_serverAreaGroup.getItemText(m_serverAreaGroup.getCurSelectIndex());
        List<string> _serverList = new List<string>();
        List<string> _actualnameList = new List<string>();
        foreach (ServerEntry _serverInfo in m_arrServerInfos)
        {
            if (_serverInfo.Area.Equals(_curServerArea))
            {
                // The first list holds actual names and the second display names; onEnter relies
                // on the first list when it matches m_curSelectedServer.
                _serverList.Add(_serverInfo.getServerActualName());
                _actualnameList.Add(_serverInfo.getServerName());
            }
        }
        m_serverGroup.setItems(_serverList, _actualnameList, null);

        // Stored server history for the current account is kept only where a server with the same
        // actual name exists in the current list. For example, three history entries of which one
        // is missing from m_arrServerInfos give two history items.
        List<ServerEntry> _historyList = Singleton<AccountStore>.Instance.findServerHistoryList(MonoSingleton<NetMng>.Instance.m_account, true);
        List<string> _hServerList = new List<string>();
        List<string> _hActualServerList = new List<string>();
        foreach (ServerEntry _serverInfo in _historyList)
        {
            foreach (ServerEntry _recentInfo in m_arrServerInfos)
            {
                if (_serverInfo.getServerActualName().Equals(_recentInfo.getServerActualName()))
                {
                    _hActualServerList.Add(_recentInfo.getServerActualName());
                    _hServerList.Add(_recentInfo.getServerName());
                    break;
                }
            }
        }
        m_historyServerGroup.setItems(_hActualServerList, _hServerList, null);
        // Preselection prefers the newest history item; index -1 clears the other group, so
        // exactly one group shows a selection and m_curSelectedServer matches it.
        if (m_historyServerGroup.getItemCount() > 0)
        {
            m_serverGroup.setSelectIndex(-1, false);
            m_historyServerGroup.setSelectIndex(0, false);
            m_curSelectedServer = m_historyServerGroup.getItemText(0);
        }
        else
        {
            m_serverGroup.setSelectIndex(0, false);
            m_historyServerGroup.setSelectIndex(-1, false);
            m_curSelectedServer = m_serverGroup.getItemText(0);
        }

        // Scrolls the server panel back to its start after the items change.
        m_serverGroupPanel.SetDragAmountLate(0, 0,false);
    }

    void resetCreateRole(string _errorString)
    {
        // Each preview model is built only once, on the first visit, and reused after that. It is
        // parented under its view transform with an identity local transform.
        if (m_boyViewTrans == null)
        {
            RoleData _tmpProp = new RoleData();
            _tmpProp.Sex = Pad.SEX_BOY;
            // Six equipment slots are filled from the table's secondaryStats array for the boy
            // preview, and from primaryStats for the girl preview below.
            for (byte i = 0; i < 6; ++i)
            {
                _tmpProp.Equips[i].ItemID = Singleton<RoleEquipTable>.Instance.secondaryStats[i];
            }
            m_boyViewTrans = Singleton<RoleEquipTable>.Instance.CreateModel(_tmpProp).transform;
            m_boyViewTrans.gameObject.layer = 8;
            m_boyViewTrans.parent = m_boyViewTransParent;
            m_boyViewTrans.localPosition = Vector3.zero;
            m_boyViewTrans.localRotation = Quaternion.identity;
            m_boyViewTrans.localScale = Vector3.one;

            Vector3 _playerSize;
            // A BoxCollider is added to the parent and sized to the measured model, with its
            // center raised by half the height so the box stands on the parent's origin. It is
            // added only with the model, so repeat visits add no second collider.
            GameTime.CalculateObjectSizeWithChildren(m_boyViewTrans.gameObject, new Vector3(0.3f, 0.3f, 0.3f), out _playerSize);
            BoxCollider _bc = m_boyViewTransParent.gameObject.AddComponent<BoxCollider>();
            _bc.center = new Vector3(0, _playerSize.y * 0.5f, 0);
            _bc.size = _playerSize;
        }

        if (m_girlViewTrans == null)
        {
            RoleData _tmpProp = new RoleData();
            _tmpProp.Sex = Pad.SEX_GIRL;
            for (byte i = 0; i < 6; ++i)
            {
                _tmpProp.Equips[i].ItemID = Singleton<RoleEquipTable>.Instance.primaryStats[i];
            }
            m_girlViewTrans = Singleton<RoleEquipTable>.Instance.CreateModel(_tmpProp).transform;
            m_girlViewTrans.gameObject.layer = 8;
            m_girlViewTrans.parent = m_girlViewTransParent;
            m_girlViewTrans.localPosition = Vector3.zero;
            m_girlViewTrans.localRotation = Quaternion.identity;
            m_girlViewTrans.localScale = Vector3.one;

            Vector3 _playerSize;
            GameTime.CalculateObjectSizeWithChildren(m_girlViewTrans.gameObject, new Vector3(0.3f, 0.3f, 0.3f), out _playerSize);
            BoxCollider _bc = m_girlViewTransParent.gameObject.AddComponent<BoxCollider>();
            _bc.center = new Vector3(0, _playerSize.y * 0.5f, 0);
            _bc.size = _playerSize;
        }

        //错误提示(打清信息或是错误信息)
        if (string.IsNullOrEmpty(_errorString))
        {
            // A null or empty error string, as passed by onReturnCreateRole and onRecvRoleListMsg,
            // shows the default label.
            m_labelError.text = LocalString.GetString("LABEL_UIMISC_LABEL17");
        }
        else
        {
            m_labelError.text = _errorString;
        }

        //随机角色名
        if (m_listFamilyName == null)
        {
            // The first visit starts loading the name tables, and the coroutine picks a name when
            // it finishes.
            StartCoroutine(loadNamesProcess());
        }
        else
        {
            // Later visits keep a typed name, so returning from the partner tab does not overwrite
            // it; only an empty field gets a random name.
            if (string.IsNullOrEmpty(m_inputCreateName.text))
            {
                onRandomName();
            }
        }

        if (m_boyFlagEffect == null)
        {
            // Both flag effects are created once. They must exist before onSelectGirl runs below,
            // because it toggles both of them and animates both preview models.
            m_boyFlagEffect = MonoSingleton<EffectMng>.Instance.generateEffect(CommandTable.EF_FLAG, null);
            m_boyFlagEffect.parent = m_boyFlag;
            m_boyFlagEffect.localPosition = new Vector3(0, 0, -0.1f);
            m_boyFlagEffect.localRotation = Quaternion.identity;
            m_boyFlagEffect.localScale = new Vector3(0.6f, 0.6f, 1);
        }

        if (m_girlFlagEffect == null)
        {
            m_girlFlagEffect = MonoSingleton<EffectMng>.Instance.generateEffect(CommandTable.EF_FLAG, null);
            m_girlFlagEffect.parent = m_girlFlag;
            m_girlFlagEffect.localPosition = new Vector3(0, 0, -0.1f);
            m_girlFlagEffect.localRotation = Quaternion.identity;
            m_girlFlagEffect.localScale = new Vector3(0.6f, 0.6f, 1);
        }

        if (m_curSelectSex == Pad.NIL)
        {
            // A first visit defaults to girl. This works because m_curTab is already CreateRole,
            // which onSelectGirl checks.
            onSelectGirl();
        }
        // This sets flag visibility again from m_curSelectSex, which covers visits where the sex
        // was already chosen and onSelectGirl was not called.
        if (m_curSelectSex == Pad.SEX_BOY)
        {
            m_boyFlagEffect.gameObject.SetActive(true);
            m_girlFlagEffect.gameObject.SetActive(false);
        }
        else if (m_curSelectSex == Pad.SEX_GIRL)
        {
            m_boyFlagEffect.gameObject.SetActive(false);
            m_girlFlagEffect.gameObject.SetActive(true);
        }
        else
        {
            m_boyFlagEffect.gameObject.SetActive(false);
            m_girlFlagEffect.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Loads the family, boy and girl name tables in turn from the local streaming-assets path.
    /// Each is split on newlines and then commas, and empty pieces are dropped, so "a,b,\nc" yields
    /// a, b and c.
    /// </summary>
    IEnumerator loadNamesProcess()
    {
        m_listFamilyName = new List<string>();
        m_listBoyName = new List<string>();
        m_listGirlName = new List<string>();

        WWW _www = new WWW(MonoSingleton<WWWResourceMng>.Instance.m_localStreamAssetPath + CommandTable.STRING_NAME1);
        yield return _www;
        // A failed load only logs a warning; that list stays empty and loading continues with the
        // next file.
        if (string.IsNullOrEmpty(_www.error))
        {
            string[] lines = _www.text.Split('\n');
            for (int i = 0, len = lines.Length; i < len; ++i)
            {
                string[] words = lines[i].Split(',');
                for (int j = 0, len2 = words.Length; j < len2; ++j)
                {
                    if (!string.IsNullOrEmpty(words[j]))
                    {
                        m_listFamilyName.Add(words[j]);
                    }
                }
            }
        }
        else
        {
            Log.LogWarning(Rate.Warning, LocalString.GetString("LABEL_UIMISC_LABEL18")+_www.error);
        }

        _www = new WWW(MonoSingleton<WWWResourceMng>.Instance.m_localStreamAssetPath + CommandTable.STRING_BOYNAME);
        yield return _www;
        if (string.IsNullOrEmpty(_www.error))
        {
            string[] lines = _www.text.Split('\n');
            for (int i = 0, len = lines.Length; i < len; ++i)
            {
                string[] words = lines[i].Split(',');
                for (int j = 0, len2 = words.Length; j < len2; ++j)
                {
                    if (!string.IsNullOrEmpty(words[j]))
                    {
                        m_listBoyName.Add(words[j]);
                    }
                }
            }
        }
        else
        {
            Log.LogWarning(Rate.Warning, LocalString.GetString("LABEL_UIMISC_LABEL19")+_www.error);
        }

        _www = new WWW(MonoSingleton<WWWResourceMng>.Instance.m_localStreamAssetPath + CommandTable.STRING_GIRLNAME);
        yield return _www;
        if (string.IsNullOrEmpty(_www.error))
        {
            string[] lines = _www.text.Split('\n');
            for (int i = 0, len = lines.Length; i < len; ++i)
            {
                string[] words = lines[i].Split(',');
                for (int j = 0, len2 = words.Length; j < len2; ++j)
                {
                    if (!string.IsNullOrEmpty(words[j]))
                    {
                        m_listGirlName.Add(words[j]);
                    }
                }
            }
        }
        else
        {
            Log.LogWarning(Rate.Warning, LocalString.GetString("LABEL_UIMISC_LABEL20")+_www.error);
        }

        // Picks a name once all three tables are done. onRandomName does nothing unless the
        // CreateRole tab is still current.
        onRandomName();
    }

    void resetCreatePet()
    {
        // The old model is destroyed and the references cleared, so Update loads the model for the
        // newly selected attribute on the next frame.
        if (m_petView != null)
        {
            Destroy(m_petView);
            m_petView = null;
            m_petViewTrans = null;
        }

        switch(m_curSelectedPetAttr)
        {
            case Flags.PHYSICS:
                m_attrDesc.text = LocalString.GetString("LABEL_UIMISC_LABEL21");
                break;
            case Flags.TECHNIQUE:
                m_attrDesc.text = LocalString.GetString("LABEL_UIMISC_LABEL22");
                break;
            case Flags.MAGIC:
                m_attrDesc.text = LocalString.GetString("LABEL_UIMISC_LABEL23");
                break;
            case Flags.GRASS:
                m_attrDesc.text = LocalString.GetString("LABEL_UIMISC_LABEL24");
                break;
            case Flags.WATER:
                m_attrDesc.text = LocalString.GetString("LABEL_UIMISC_LABEL25");
                break;
        }

        // The wait label stays visible until Update has placed the new model. The OK button is
        // disabled only while the WATER attribute is selected.
        m_loadWait.gameObject.SetActive(true);
        m_petSelectOKBtn.setButtonDisable(m_curSelectedPetAttr == Flags.WATER);
    }

    void Update()
    {
        #region【风格动画】
        // Picks the current tab's anchor; tmp stays zero only if m_curTab holds a value outside
        // the enum.
        Vector3 tmp = Vector3.zero;
        if (m_curTab == PageTab.ServerNotice)
        {
            tmp = m_transOffsetServerNotice.localPosition;
        }
        else if (m_curTab == PageTab.Login)
        {
            tmp = m_transOffsetLogin.localPosition;
        }
        else if (m_curTab == PageTab.ServerList)
        {
            tmp = m_transOffsetServerList.localPosition;
        }
        else if (m_curTab == PageTab.CreateRole)
        {
            tmp = m_transOffsetCreateRole.localPosition;
        }
        else if (m_curTab == PageTab.CreatePet)
        {
            tmp = m_transOffsetCreatePet.localPosition;
        }

        // Each axis is damped on its own toward the anchor with m_smoothTime (0.5 by default), and
        // the velocity is kept in m_smoothVelocity so the motion carries across frames.
        m_smoothPos.x = GameTime.SmoothDamp(m_smoothPos.x, tmp.x, ref m_smoothVelocity.x, m_smoothTime);
        m_smoothPos.y = GameTime.SmoothDamp(m_smoothPos.y, tmp.y, ref m_smoothVelocity.y, m_smoothTime);
        m_smoothPos.z = GameTime.SmoothDamp(m_smoothPos.z, tmp.z, ref m_smoothVelocity.z, m_smoothTime);
        m_transOffset.localPosition = m_smoothPos;
        #endregion
        
        if (m_curTab == PageTab.CreatePet)
        {
            #region【创建伙伴界面展现属性角转】
            // The five attributes sit 72 degrees apart on the wheel: 0, 72, 144, 216 and 288.
            float _rotJump = 0;
            switch (m_curSelectedPetAttr)
            {
                case Flags.PHYSICS:
                    _rotJump = 0;
                    break;
                case Flags.TECHNIQUE:
                    _rotJump = 144;
                    break;
                case Flags.MAGIC:
                    _rotJump = 72;
                    break;
                case Flags.GRASS:
                    _rotJump = 216;
                    break;
                case Flags.WATER:
                    _rotJump = 288;
                    break;
            }

            // Wraps the angle into [0, 360) and then shifts one end by 360 so the damping takes
            // the shorter way. Example: angle 0 and target 288 gives 288 - 0 > 180, so the angle
            // becomes 360 and the wheel turns 72 degrees back to 288 instead of 288 forward.
            m_groupAttrAngle = Mathf.Repeat(m_groupAttrAngle, 360);
            if ((_rotJump - m_groupAttrAngle) > 180)
            {
                m_groupAttrAngle += 360;
            }
            else if ((m_groupAttrAngle - _rotJump) > 180)
            {
                _rotJump += 360;
            }
            if (Mathf.Abs(_rotJump - m_groupAttrAngle) > 180)
            {
                m_groupAttrAngle = 360 - m_groupAttrAngle;
            }

            m_groupAttrAngle = GameTime.SmoothDamp(m_groupAttrAngle, _rotJump, ref m_groupAttrVelocity, m_groupAttrSmoothTime);
            m_GroupAttr.m_cachedTransform.localRotation = Quaternion.Euler(0, 0, m_groupAttrAngle);
            #endregion

            #region【伙伴模型设置】
            // The model loads only after GameTime.IsLoaded and while no model is shown. A _typeID
            // of 0 means no attribute matched and nothing is requested.
            if (GameTime.IsLoaded && m_petView == null)
            {
                ushort _typeID = 0;
                switch (m_curSelectedPetAttr)
                {
                    case Flags.PHYSICS:
                        _typeID = 5;
                        break;
                    case Flags.TECHNIQUE:
                        _typeID = 3;
                        break;
                    case Flags.MAGIC:
                        _typeID = 4;
                        break;
                    case Flags.GRASS:
                        _typeID = 1;
                        break;
                    case Flags.WATER:
                        _typeID = 1035;
                        break;
                }

                if (_typeID != 0)
                {
                    m_petView = Singleton<CompanionSpawner>.Instance.LoadModelPrefab(_typeID);
                }
                // If LoadModelPrefab returns null, m_petView stays null and the load is tried
                // again on the next frame, with the wait label still showing.
                if (m_petView != null)
                {
                    // The model takes the parent's layer and the table's scale for that type, and
                    // the wait label is hidden only once a model is in place.
                    GameTime.ChangeObjectLayer(m_petView, m_petViewParent.gameObject.layer);
                    m_petViewTrans = m_petView.transform;

                    m_petViewTrans.parent = m_petViewParent;
                    m_petViewTrans.localPosition = Vector3.zero;
                    m_petViewTrans.localRotation = Quaternion.identity;
                    m_petViewTrans.localScale = Singleton<CompanionSpawner>.Instance.GetModelScale(_typeID);

                    m_loadWait.gameObject.SetActive(false);
                }
            }
            #endregion
        }

        // In platform mode, the login button reappears once 5 seconds have passed since
        // m_lastShowPlatformLoginInBtnTime, even if it was hidden for auto-login.
        if (m_curTab == PageTab.Login)
        {
            if (MonoSingleton<PlatformMng>.Instance.m_isAccessPlatformLogin)
            {
                if (GameTime.RealtimeSinceStartup - m_lastShowPlatformLoginInBtnTime > 5f &&
                    !m_platformLoginInBtn.gameObject.activeSelf)
                {
                    m_platformLoginInBtn.gameObject.SetActive(true);
                }
            }
        }
    }

    public override void onNetProtocol(int _hashCode, CommandCode _eventType, object[] _params)
    {
        // Events are ignored while this UI is hidden. After that, the current tab and the stored
        // connection hash decide who handles them.
        if (!isShow())
            return;

        if (m_curTab == PageTab.Login)
        {
            #region【帐户管理】
            // While the account panel is open, only its connection is listened to, so a login
            // connection opened earlier cannot advance the login chain.
            if (m_accountMngPanel.activeSelf)
            {
                if (_hashCode != m_accountMngSocketHashCode)
                    return;

                switch (_eventType)
                {
                    case CommandCode.CONNECT_OK:	//连接服务器成功
                        {
                            processAccountMngConnectOK();
                        }
                        break;   
                    case CommandCode.ACCOUNT_MANAGE:
                        // The unboxing cast requires _params[0] to be a boxed byte; any other
                        // boxed type throws.
                        processAccountMngResult((Tone)(byte)_params[0]);
                        break;
                    case CommandCode.Auth://连接失败
                        {
                            switch ((byte)_params[0])
                            {
                                // Only result 3 is handled on the account connection; other Auth
                                // results are dropped.
                                case 3:
                                    MonoSingleton<NetMng>.Instance.showDisconnectedMsgbox(LocalString.GetString("LABEL_UIMISC_LABEL46"), false, gameObject, false);
                                    break;
                            }
                        }
                        break;
                }
            }
            #endregion
            else
            {
                #region【登录界面】
                // Login chain: CONNECT_OK sends the authentication request, Auth result 0 asks for
                // the server list, and SYN_SERVERINFO opens the ServerList tab.
                if (_hashCode != m_loginSocketHashCode)
                    return;

                switch (_eventType)
                {
                    case CommandCode.CONNECT_OK:	//连接服务器成功
                        {
                            authenticateGame();
                        }
                        break;
                    case CommandCode.Auth:
                        {
                            switch ((byte)_params[0])
                            {
                                case 0:
                                    authenticateSucc((string)_params[1], (string)_params[2]);
                                    break;
                                case 1:
                                    // Result 1 clears the typed password before showing the
                                    // message. Results 3 and default show the same message, and
                                    // only default also clears the password.
                                    m_inputPassword.text = string.Empty;
                                    MonoSingleton<NetMng>.Instance.showDisconnectedMsgbox(LocalString.GetString("LABEL_UIMISC_LABEL26"), false, gameObject, false);
                                    break;
                                case 2:
                                    // Result 2 closes the connection and opens the iOS version URL
                                    // through PlatformMng.
                                    MonoSingleton<NetMng>.Instance.closeCurConnect();
                                    MonoSingleton<PlatformMng>.Instance.showUpdateVersionUrl(GameTime.m_VersionURLForIOS);
                                    break;
                                case 3:
                                    MonoSingleton<NetMng>.Instance.showDisconnectedMsgbox(LocalString.GetString("LABEL_UIMISC_LABEL46"), false, gameObject, false);
                                    break;
                                default:
                                    m_inputPassword.text = string.Empty;
                                    MonoSingleton<NetMng>.Instance.showDisconnectedMsgbox(LocalString.GetString("LABEL_UIMISC_LABEL46"), false, gameObject, false);
                                    break;
                            }
                        }
                        break;
                    case CommandCode.SYN_SERVERINFO:	//收到所有服务器信息
                        {
                            IBaseUI<UIMsgbox>.simpleHide();
                            // The parameter array itself is used as the server list. Through array
                            // covariance this cast succeeds only when the runtime array really is
                            // a ServerEntry[]; otherwise it throws InvalidCastException.
                            m_arrServerInfos = (ServerEntry[])_params;
                            reset(PageTab.ServerList);
                        }
                        break;
                }
                #endregion
            }
        }
        else if (m_curTab == PageTab.ServerList)
        {
            #region【服务器列表界面】
            // Only the game-server connection opened by onEnter is followed: connect, then login
            // with the stored account and session id, then the role list.
            if (_hashCode != m_selectServerSocketHashCode)
                return;

            switch (_eventType)
            {
                case CommandCode.CONNECT_OK:	//连接服务器成功
                    {
                        MonoSingleton<NetMng>.Instance.m_tcpSession.Send(CommandCode.REQ_LOGIN_SERVER, new object[] { MonoSingleton<NetMng>.Instance.m_account, MonoSingleton<NetMng>.Instance.m_sessionid });
                    }
                    break;
                case CommandCode.LOGIN_SERVER_RESULT:
                    {
                        switch ((byte)_params[0])
                        {
                            case 0://0 成功
                                // On success the role list is requested, and the wait box stays up
                                // until SYN_ROLELIST arrives.
                                MonoSingleton<NetMng>.Instance.m_tcpSession.Send(CommandCode.REQ_ROLE_LIST, new object[0]);
                                MonoSingleton<NetMng>.Instance.showWaitServerMsgbox(LocalString.GetString("LABEL_UIMISC_LABEL47"), true, gameObject);
                                break;
                            case 1:
                                MonoSingleton<NetMng>.Instance.showDisconnectedMsgbox(LocalString.GetString("LABEL_UIMISC_LABEL27"), true, gameObject, false);
                                break;
                            case 2:
                                MonoSingleton<NetMng>.Instance.showDisconnectedMsgbox(LocalString.GetString("LABEL_UIMISC_LABEL28"), true, gameObject, false);
                                break;
                            default:
                                MonoSingleton<NetMng>.Instance.showDisconnectedMsgbox(LocalString.GetString("LABEL_UIMISC_LABEL29"), true, gameObject, false);
                                break;
                        }
                    }
                    break;
                case CommandCode.SYN_ROLELIST://接收角色列表
                    {
                        onRecvRoleListMsg(_params);
                    }
                    break;
            }
            #endregion
        }
        else if (m_curTab == PageTab.CreatePet)
        {
            #region【创建伙伴界面】
            // This branch has no hash check, so CREATE_ROLE and SYN_ROLELIST are handled whatever
            // connection delivers them.
            switch (_eventType)
            {
                case CommandCode.CREATE_ROLE://创角色
                    switch ((byte)_params[0])
                    {
                        // Result 0 requests the role list, which ends in onRecvRoleListMsg
                        // entering the new role. Other results go back to the CreateRole tab with
                        // an error label.
                        case 0:
                            MonoSingleton<NetMng>.Instance.m_tcpSession.Send(CommandCode.REQ_ROLE_LIST, new object[0]);
                            break;
                        case 1:
                            IBaseUI<UIMsgbox>.simpleHide();
                            reset(PageTab.CreateRole,LocalString.GetString("LABEL_UIMISC_LABEL30"));
                            break;
                        default:
                            IBaseUI<UIMsgbox>.simpleHide();
                            reset(PageTab.CreateRole,LocalString.GetString("LABEL_UIMISC_LABEL31"));
                            break;
                    }
                    break;
                case CommandCode.SYN_ROLELIST://接收角色列表
                    {
                        onRecvRoleListMsg(_params);
                    }
                    break;
            }
            #endregion
        }
    }

    //接收角色列表
    void onRecvRoleListMsg(object[] _params)
    {
        // Closes the wait box, then either enters the first role in the list or, if the list is
        // empty, opens role creation.
        IBaseUI<UIMsgbox>.simpleHide();

        // As with the server list, the parameter array itself must be a RoleData[] at runtime for
        // this cast to succeed.
        RoleData[] _arrRI = (RoleData[])_params;
        if (_arrRI.Length > 0)
        {
            RoleData _rolePropTmp = _arrRI[0];
            // Only the first role is used: the select request sends its Index, and the scene
            // change starts at its ZoneID.
            MonoSingleton<NetMng>.Instance.m_tcpSession.Send(CommandCode.REQ_SELECT_ROLE, new object[] { _rolePropTmp.Index });
            MonoSingleton<SceneMng>.Instance.transScene(_rolePropTmp.ZoneID, _rolePropTmp, null, string.Empty);

            // The login and server history are updated for the current account and server and then
            // saved through AccountStore.save before leaving.
            Singleton<AccountStore>.Instance.reChapterLoginHistory(MonoSingleton<NetMng>.Instance.m_account, MonoSingleton<NetMng>.Instance.m_curServerCfg, false);
            LogHandle _historyServer = Singleton<AccountStore>.Instance.reChapterServerHistory(MonoSingleton<NetMng>.Instance.m_account, _rolePropTmp.Index, true);
            Singleton<AccountStore>.Instance.reChapterServerHistory(MonoSingleton<NetMng>.Instance.m_account, _historyServer, false);
            Singleton<AccountStore>.Instance.save();
            
            // The chosen role is reported to PlatformMng before this UI hides.
            MonoSingleton<PlatformMng>.Instance.selectRole((uint)_rolePropTmp.Index, _rolePropTmp.Name, _rolePropTmp.Attr.Level);
            hide();
        }
        else
        {
            // An empty list opens role creation with the default label, and the ServerList tab's
            // CREATE_ROLE path is not involved.
            reset(PageTab.CreateRole, string.Empty);
        }
    }

    public override void onLocalProtocol(ResultCode _notifyID, object[] _params)
    {
        if (!isShow())
            return;

        // Only drag events on the partner tab are handled; they turn the model around its up axis.
        if (m_curTab == PageTab.CreatePet)
        {
            switch (_notifyID)
            {
                //【创建伙伴界面】旋转
                case ResultCode.UIMISC_PET_HORIZONTAL:
                    if (m_petViewTrans != null)
                    {
                        // _params[0] must be a boxed Vector2. Rotate takes degrees, so a
                        // horizontal delta of 10 turns the model by -10 degrees.
                        Vector2 _deltaMove = (Vector2)_params[0];
                        m_petViewTrans.Rotate(Vector3.up, -_deltaMove.x);
                    }
                    break;
            }
        }
    }

    #region【服务器通告界面】
    void onServerNoticeOk()
    {
        if (m_curTab != PageTab.ServerNotice)
            return;

        // Dismissing the notice always goes on to the Login tab.
        reset(PageTab.Login);
    }
    #endregion

    #region【登录界面】
    //连接登录服务器
    public void connectLoginServer()
    {
        // Ignored on other tabs. In platform mode it connects at once; in manual mode it needs
        // both account and password non-empty and otherwise does nothing, without a message.
        if (m_curTab != PageTab.Login)
            return;

        // Both branches open the account-server connection and keep its hash, which onNetProtocol
        // uses to filter login events until the next connect replaces it.
        if (MonoSingleton<PlatformMng>.Instance.m_isAccessPlatformLogin)
        {
            m_loginSocketHashCode = MonoSingleton<NetMng>.Instance.createConnect(MonoSingleton<NetMng>.Instance.m_strAccountServerHost, MonoSingleton<NetMng>.Instance.m_nAccountServerPort);
            MonoSingleton<NetMng>.Instance.showWaitServerMsgbox(LocalString.GetString("LABEL_UIMISC_LABEL32"), false, gameObject);
        }
        else if (m_inputAccount.text.Length > 0 && m_inputPassword.text.Length > 0)
        {
            m_loginSocketHashCode = MonoSingleton<NetMng>.Instance.createConnect(MonoSingleton<NetMng>.Instance.m_strAccountServerHost, MonoSingleton<NetMng>.Instance.m_nAccountServerPort);
            MonoSingleton<NetMng>.Instance.showWaitServerMsgbox(LocalString.GetString("LABEL_UIMISC_LABEL32"), false, gameObject);
        }
    }

    //验证游戏
    public void authenticateGame()
    {
        // Runs on CONNECT_OK of the login connection. In platform mode it sends PlatformMng's
        // stored credentials, otherwise the typed ones, and both include the client version
        // number.
        if (MonoSingleton<PlatformMng>.Instance.m_isAccessPlatformLogin)
        {
            MonoSingleton<NetMng>.Instance.m_tcpSession.Send(CommandCode.REQ_AUTHENTICATE, new object[] { MonoSingleton<PlatformMng>.Instance.m_loginAccount, MonoSingleton<PlatformMng>.Instance.m_loginPassword, GameTime.m_VersionNumber });
        }
        else
        {
            MonoSingleton<NetMng>.Instance.m_tcpSession.Send(CommandCode.REQ_AUTHENTICATE, new object[] { m_inputAccount.text, m_inputPassword.text, GameTime.m_VersionNumber });
        }
        
        MonoSingleton<NetMng>.Instance.showWaitServerMsgbox(LocalString.GetString("LABEL_UIMISC_LABEL48"), false, gameObject);
    }

    //验证游戏成功,请求获取服务器列表
    public void authenticateSucc(string _sessionID, string _account)
    {
        // Runs on Auth result 0. It stores the session id and account in NetMng, which the
        // game-server login in onNetProtocol sends later, then requests the server list.
        MonoSingleton<NetMng>.Instance.m_sessionid = _sessionID;
        MonoSingleton<NetMng>.Instance.m_account = _account;
        MonoSingleton<NetMng>.Instance.m_tcpSession.Send(CommandCode.REQ_SERVER_LIST, new object[0]);
        MonoSingleton<NetMng>.Instance.showWaitServerMsgbox(LocalString.GetString("LABEL_UIMISC_LABEL49"), false, gameObject);

        //登录成功后,记录当前账户
        if (MonoSingleton<PlatformMng>.Instance.m_isAccessPlatformLogin)
        {
            // The account is saved to login history with its encrypted password. Platform mode
            // stores the fixed PlatformMng.LOGIN_PSD rather than any user input.
            SavedAccount _pAcc = Singleton<AccountStore>.Instance.reChapterLoginHistory(MonoSingleton<NetMng>.Instance.m_account, true);
            _pAcc.Password = GameTime.EncryptHelper.EncryptString(PlatformMng.LOGIN_PSD);
            Singleton<AccountStore>.Instance.reChapterLoginHistory(_pAcc, true);
        }
        else
        {
            SavedAccount _pAcc = Singleton<AccountStore>.Instance.reChapterLoginHistory(m_inputAccount.text, true);
            _pAcc.Password = GameTime.EncryptHelper.EncryptString(m_inputPassword.text);
            Singleton<AccountStore>.Instance.reChapterLoginHistory(_pAcc, true);
        }
    }
    /// <summary>
    /// Fills the inputs from the first stored account whose name equals the choice, and decrypts
    /// its password; an unknown name leaves the inputs unchanged.
    /// </summary>
    void onSelectAccount(string _account)
    {
        if (m_curTab != PageTab.Login)
            return;

        foreach (SavedAccount acc in Singleton<AccountStore>.Instance.history_helper)
        {
            if (acc.Account.Equals(_account))
            {
                m_inputAccount.text = acc.Account;
                m_inputPassword.text = GameTime.EncryptHelper.DecryptString(acc.Password);//真实密码
                break;
            }
        }
    }
    void onLogin()
    {
        if (m_curTab != PageTab.Login)
            return;

        // Manual and platform login both go through the same connect path.
        connectLoginServer();
    }
    void onExit()
    {
        if (m_curTab != PageTab.Login)
            return;

        // Leaving goes through PlatformMng.exit, and only from the Login tab.
        MonoSingleton<PlatformMng>.Instance.exit();
    }
    void onReportBug()
    {
        if (m_curTab != PageTab.Login)
            return;

        // Opens the report overlay with empty text and closes the account overlay.
        resetReportBug();
    }
    void onReportBugOK()
    {
        if (m_curTab != PageTab.Login)
            return;

        // A 30-second cooldown with the remaining seconds rounded up. Example: last report at 100,
        // now 112.4, gives 30 - 12.4 = 17.6, shown as 18.
        if (GameTime.RealtimeSinceStartup - m_lastReportBugTime<30)
        {
            MonoSingleton<Text2DMng>.Instance.addText2DTip(string.Format(LocalString.GetString("LABEL_UIMISC_LABEL33"), 
                Mathf.CeilToInt(30-(GameTime.RealtimeSinceStartup - m_lastReportBugTime))), 28f);
            return;
        }

        if (string.IsNullOrEmpty(m_reportBugInput.text))
        {
            MonoSingleton<Text2DMng>.Instance.addText2DTip(LocalString.GetString("LABEL_UIMISC_LABEL34"), 28f);
        }
        else
        {
            // The timestamp is set only when a report is actually sent, so an empty attempt does
            // not start the cooldown.
            m_lastReportBugTime = GameTime.RealtimeSinceStartup;
            MonoSingleton<NetMng>.Instance.sendDebugMail(m_inputAccount.text, m_reportBugInput.text);
            m_reportBugPanel.SetActive(false);
        }
    }
    void onReportBugCancel()
    {
        if (m_curTab != PageTab.Login)
            return;

        if (!m_reportBugPanel.activeSelf)
            return;

        m_reportBugPanel.SetActive(false);
    }
    

    void onAccountRegedit()
    {
        if (m_curTab != PageTab.Login)
            return;

        // Registration and password change are the entry modes; the other modes are reached
        // through the panel's tab.
        resetAccountMng(Channel2.REGEDIT);
    }
    void onAccountMng()
    {
        if (m_curTab != PageTab.Login)
            return;

        resetAccountMng(Channel2.EDITPASSWORD);
    }
    void onAccountMngTab(int _tabIndex)
    {
        if (m_curTab != PageTab.Login)
            return;

        if (!m_accountMngPanel.activeSelf)
            return;

        // The tab index maps to Channel2 through a byte cast, using the same order resetAccountMng
        // relies on.
        resetAccountMng((Channel2)(byte)_tabIndex);
    }
    void onAccountMngOK()
    {
        if (m_curTab != PageTab.Login)
            return;

        if (!m_accountMngPanel.activeSelf)
            return;

        // Client-side checks run before any connection opens, and the first failing field shows a
        // tip and returns. For example, an account "abc" has length 3, which is under 6, so no
        // request is made.
        switch ((Channel2)(byte)m_accountMngTab.getCurSelectIndex())
        {
            case Channel2.REGEDIT:
            case Channel2.EDITPASSWORD:
                {
                    if (m_accountMngInput1.text.Length < 6)
                    {
                        MonoSingleton<Text2DMng>.Instance.addText2DTip(LocalString.GetString("LABEL_UIMISC_LABEL35"), 28f);
                        return;
                    }
                    if (m_accountMngInput2.text.Length < 6)
                    {
                        MonoSingleton<Text2DMng>.Instance.addText2DTip(LocalString.GetString("LABEL_UIMISC_LABEL36"), 28f);
                        return;
                    }
                    // In these two modes the email may be left empty, but any non-empty text must
                    // pass OnAccountMngEmailValidator.
                    if (!string.IsNullOrEmpty(m_accountMngInput3.text) && !GameTime.OnAccountMngEmailValidator(m_accountMngInput3.text))
                    {
                        MonoSingleton<Text2DMng>.Instance.addText2DTip(LocalString.GetString("LABEL_UIMISC_LABEL37"), 28f);
                        return;
                    }
                }
                break;
            case Channel2.RESETKEY:
                {
                    if (m_accountMngInput1.text.Length < 6)
                    {
                        MonoSingleton<Text2DMng>.Instance.addText2DTip(LocalString.GetString("LABEL_UIMISC_LABEL35"), 28f);
                        return;
                    }
                    if (m_accountMngInput2.text.Length < 6)
                    {
                        MonoSingleton<Text2DMng>.Instance.addText2DTip(LocalString.GetString("LABEL_UIMISC_LABEL36"), 28f);
                        return;
                    }
                    if (m_accountMngInput3.text.Length < 6)
                    {
                        MonoSingleton<Text2DMng>.Instance.addText2DTip(LocalString.GetString("LABEL_UIMISC_LABEL36"), 28f);
                        return;
                    }
                }
                break;
            case Channel2.RESETEMAIL:
                {
                    if (m_accountMngInput1.text.Length < 6)
                    {
                        MonoSingleton<Text2DMng>.Instance.addText2DTip(LocalString.GetString("LABEL_UIMISC_LABEL35"), 28f);
                        return;
                    }
                    // In RESETEMAIL the email field is required and must pass the validator.
                    if (string.IsNullOrEmpty(m_accountMngInput2.text) || !GameTime.OnAccountMngEmailValidator(m_accountMngInput2.text))
                    {
                        MonoSingleton<Text2DMng>.Instance.addText2DTip(LocalString.GetString("LABEL_UIMISC_LABEL37"), 28f);
                        return;
                    }
                    if (m_accountMngInput3.text.Length < 6)
                    {
                        MonoSingleton<Text2DMng>.Instance.addText2DTip(LocalString.GetString("LABEL_UIMISC_LABEL36"), 28f);
                        return;
                    }
                }
                break;
        }

        // The request itself is sent only after CONNECT_OK for this hash arrives, through
        // processAccountMngConnectOK.
        m_accountMngSocketHashCode = MonoSingleton<NetMng>.Instance.createConnect(MonoSingleton<NetMng>.Instance.m_strAccountServerHost, MonoSingleton<NetMng>.Instance.m_nAccountServerPort);
        MonoSingleton<NetMng>.Instance.showWaitServerMsgbox(LocalString.GetString("LABEL_UIMISC_LABEL32"), false, gameObject);
    }
    void onAccountMngCancel()
    {
        if (m_curTab != PageTab.Login)
            return;

        if (!m_accountMngPanel.activeSelf)
            return;

        // Closes the panel; any request already sent is not cancelled.
        m_accountMngPanel.SetActive(false);
    }

    #endregion

    #region【账户管理】
    void processAccountMngConnectOK()
    {
        // The request is an opcode byte 0-3 followed by four strings: account field,
        // password-validated field, email-validated field, and another password-validated field.
        // Unused slots are empty; for example, RESETKEY sends its third input in the fifth
        // element.
        switch ((Channel2)(byte)m_accountMngTab.getCurSelectIndex())
        {
            case Channel2.REGEDIT:
                MonoSingleton<NetMng>.Instance.m_tcpSession.Send(CommandCode.REQ_ACCOUNT_MANAGE, new object[] { (byte)0, m_accountMngInput1.text, m_accountMngInput2.text, m_accountMngInput3.text, string.Empty });
                break;
            case Channel2.EDITPASSWORD:
                MonoSingleton<NetMng>.Instance.m_tcpSession.Send(CommandCode.REQ_ACCOUNT_MANAGE, new object[] { (byte)1, m_accountMngInput1.text, m_accountMngInput2.text, m_accountMngInput3.text, string.Empty });
                break;
            case Channel2.RESETKEY:
                MonoSingleton<NetMng>.Instance.m_tcpSession.Send(CommandCode.REQ_ACCOUNT_MANAGE, new object[] { (byte)2, m_accountMngInput1.text, m_accountMngInput2.text, string.Empty, m_accountMngInput3.text });
                break;
            case Channel2.RESETEMAIL:
                MonoSingleton<NetMng>.Instance.m_tcpSession.Send(CommandCode.REQ_ACCOUNT_MANAGE, new object[] { (byte)3, m_accountMngInput1.text, string.Empty, m_accountMngInput2.text, m_accountMngInput3.text });
                break;
        }
    }
    void processAccountMngResult(Tone _result)
    {
        // Closes the account connection and builds a one-button message box whose text combines
        // the mode's title with the result.
        MonoSingleton<NetMng>.Instance.closeCurConnect();
        UIMsgbox.Instance.reset();
        UIMsgbox.Instance.style = UIMsgbox.MsgboxStyle.ONE_OK_BTN;
        UIMsgbox.Instance.fCountdown = GameTime.DEFAULT_COUNTDOWN;

        string _string = string.Empty;
        switch ((Channel2)(byte)m_accountMngTab.getCurSelectIndex())
        {
            case Channel2.REGEDIT:
                _string = LocalString.GetString("LABEL_UIMISC_LABEL8");
                break;
            case Channel2.EDITPASSWORD:
                _string = LocalString.GetString("LABEL_UIMISC_LABEL12");
                break;
            case Channel2.RESETKEY:
                _string = LocalString.GetString("LABEL_UIMISC_LABEL15");
                break;
            case Channel2.RESETEMAIL:
                _string = LocalString.GetString("LABEL_UIMISC_LABEL16");
                break;
        }

        switch (_result)
        {
            // Only registration success sets callbackObj and callbackFun; the other results show a
            // message only.
            case Tone.RET_REG_SUCC:
                UIMsgbox.Instance.strContent = _string + LocalString.GetString("LABEL_UIMISC_LABEL38");
                UIMsgbox.Instance.callbackObj = gameObject;
                UIMsgbox.Instance.callbackFun = LocalString.GetString("LABEL_UIMISC_LABEL39");
                break;
            case Tone.RET_CHPWD_SUCC:
                UIMsgbox.Instance.strContent = LocalString.GetString("LABEL_UIMISC_LABEL40") + _string + LocalString.GetString("LABEL_UIMISC_LABEL41");
                break;
            case Tone.RET_CHPWD_FAIL:
                UIMsgbox.Instance.strContent = LocalString.GetString("LABEL_UIMISC_LABEL40") + _string + LocalString.GetString("LABEL_UIMISC_LABEL42");
                break;
            case Tone.RET_CHKEY_SUCC:
                UIMsgbox.Instance.strContent = LocalString.GetString("LABEL_UIMISC_LABEL40") + _string + LocalString.GetString("LABEL_UIMISC_LABEL41");
                break;
            case Tone.RET_CHKEY_FAIL:
                UIMsgbox.Instance.strContent = LocalString.GetString("LABEL_UIMISC_LABEL40") + _string + LocalString.GetString("LABEL_UIMISC_LABEL43");
                break;
            case Tone.RET_CHEM_SUCC:
                UIMsgbox.Instance.strContent = LocalString.GetString("LABEL_UIMISC_LABEL40") + _string + LocalString.GetString("LABEL_UIMISC_LABEL44");
                break;
            case Tone.RET_CHEM_FAIL:
                UIMsgbox.Instance.strContent = LocalString.GetString("LABEL_UIMISC_LABEL40") + _string + LocalString.GetString("LABEL_UIMISC_LABEL45");
                break;
        }
        // A Tone value without a case shows the box with empty content.
        IBaseUI<UIMsgbox>.simpleShow();
    }
    void callbaceAccountMngOK(UIMsgbox.MsgboxResult _result)
    {
        // On OK, registration copies the new credentials and logs in at once. RESETKEY and
        // RESETEMAIL copy only the account and clear the password, and every mode closes the
        // panel.
        if (_result.bOK)
        {
            switch ((Channel2)(byte)m_accountMngTab.getCurSelectIndex())
            {
                case Channel2.REGEDIT:
                    m_inputAccount.text = m_accountMngInput1.text;
                    m_inputPassword.text = m_accountMngInput2.text;
                    connectLoginServer();
                    break;
                case Channel2.RESETKEY:
                case Channel2.RESETEMAIL:
                    m_inputAccount.text = m_accountMngInput1.text;
                    m_inputPassword.text = string.Empty;
                    break;
            }
            m_accountMngPanel.SetActive(false);
        }
    }

    void onPlatformLoginIn()
    {
        if (m_curTab != PageTab.Login)
            return;

        // Clicks less than one second after the previous accepted click are ignored.
        if (GameTime.RealtimeSinceStartup - m_lastClickPlatformLoginInBtnTime < 1) 
        {
            return;
        }
        m_lastClickPlatformLoginInBtnTime = GameTime.RealtimeSinceStartup;
        MonoSingleton<PlatformMng>.Instance.LoginIn();
    }

#endregion

#region【服务器列表界面】
    void onReturnLogin()
    {
        if (m_curTab != PageTab.ServerList)
            return;

        // Going back rebuilds the Login tab from stored history.
        reset(PageTab.Login);
    }
    void onEnter()
    {
        if (m_curTab != PageTab.ServerList)
            return;

        // Enters the first server whose actual name equals the selection. It connects only when
        // bit 0 of Status is clear; otherwise nothing happens and no message is shown.
        for (int i = 0, len = m_arrServerInfos.Length; i < len; ++i)
        {
            ServerEntry _tmp = m_arrServerInfos[i];
            if (_tmp.getServerActualName() == m_curSelectedServer)
            {
                if ((_tmp.Status & 1) != 1)
                {
                    // The chosen entry becomes NetMng.m_curServerCfg, which onRecvRoleListMsg
                    // records in login history.
                    MonoSingleton<NetMng>.Instance.m_curServerCfg = _tmp;
                    m_selectServerSocketHashCode = MonoSingleton<NetMng>.Instance.createConnect(_tmp.Host, _tmp.Port, 0, true);
                    MonoSingleton<NetMng>.Instance.showWaitServerMsgbox(LocalString.GetString("LABEL_UIMISC_LABEL46"), true, gameObject);

                    // PlatformMng receives a one-based position within m_arrServerInfos, so the
                    // first entry is 1.
                    MonoSingleton<PlatformMng>.Instance.selectGameServer((uint)(i + 1), _tmp.Name);
                }
                break;
            }
        }
    }
    void onSelectServerArea(int _index)
    {
        // Has no tab guard and ignores _index; the list is rebuilt from the area tab's current
        // selection.
        resetServerList();
    }
    void onSelectServer(int _index)
    {
        // Picking a normal server clears the history selection, and picking a history server below
        // does the reverse, so only one group stays selected.
        m_curSelectedServer = m_serverGroup.getItemText(_index);
        m_historyServerGroup.setSelectIndex(-1, false);
    }
    void onSelectServerDouble(int _index)
    {
        // Double-click enters the server directly through the same path as the enter button.
        onEnter();
    }
    void onSelectHistoryServer(int _index)
    {
        m_curSelectedServer = m_historyServerGroup.getItemText(_index);
        m_serverGroup.setSelectIndex(-1, false);
    }
    void onSelectHistoryServerDouble(int _index)
    {
        onEnter();
    }
#endregion

#region【创建角色界面】
    void onReturnServerList()
    {
        if (m_curTab != PageTab.CreateRole)
            return;

        // Returns to the server list by rebuilding it from the stored m_arrServerInfos, without
        // asking the server again.
        reset(PageTab.ServerList);
    }
    void onRandomName()
    {
        if (m_curTab != PageTab.CreateRole)
            return;

        // Uses the family table together with the boy or girl table for the current sex. While
        // loading is still running, the tables may be empty or only partly filled.
        if (m_curSelectSex == Pad.NIL)
        {
            MonoSingleton<Text2DMng>.Instance.addText2DTip(LocalString.GetString("LABEL_UIMISC_LABEL46"), 28f);
        }
        else if (m_curSelectSex == Pad.SEX_BOY)
        {
            m_inputCreateName.text = GameTime.getRandomName(m_listFamilyName, m_listBoyName);
        }
        else
        {
            m_inputCreateName.text = GameTime.getRandomName(m_listFamilyName, m_listGirlName);
        }
    }
    void onCreateRoleOK()
    {
        if (m_curTab != PageTab.CreateRole)
            return;

        // The name and sex are only checked here. Nothing is sent until onSelectPetOK sends them
        // together with the partner attribute.
        if (m_curSelectSex == Pad.NIL)
        {
            MonoSingleton<Text2DMng>.Instance.addText2DTip(LocalString.GetString("LABEL_UIMISC_LABEL46"), 28f);
        }
        else if (GameTime.IsValidRoleName(m_inputCreateName.text))
        {
            reset(PageTab.CreatePet);
        }
        else
        {
            MonoSingleton<Text2DMng>.Instance.addText2DTip(LocalString.GetString("LABEL_UIMISC_LABEL48"), 28f);
        }
    }
    void onSelectBoy()
    {
        if (m_curTab != PageTab.CreateRole)
            return;

        // Picking the sex that is already selected does nothing. Otherwise the chosen model plays
        // the stand action, the other plays the select-from action, the flag effects swap and a
        // fresh random name replaces the input.
        if (m_curSelectSex != Pad.SEX_BOY)
        {
            m_curSelectSex = Pad.SEX_BOY;
            m_boyViewTrans.animation.CrossFade(CommandTable.ACTION_STAND, 0.3f);
            m_girlViewTrans.animation.CrossFade(CommandTable.ACTION_SELECTFROM, 0.3f);
            onRandomName();
            m_boyFlagEffect.gameObject.SetActive(true);
            m_girlFlagEffect.gameObject.SetActive(false);
        }
    }
    void onSelectGirl()
    {
        if (m_curTab != PageTab.CreateRole)
            return;

        if (m_curSelectSex != Pad.SEX_GIRL)
        {
            // Mirrors onSelectBoy with the roles reversed, and also overwrites any typed name.
            m_curSelectSex = Pad.SEX_GIRL;
            m_boyViewTrans.animation.CrossFade(CommandTable.ACTION_SELECTFROM, 0.3f);
            m_girlViewTrans.animation.CrossFade(CommandTable.ACTION_STAND, 0.3f);
            onRandomName();
            m_boyFlagEffect.gameObject.SetActive(false);
            m_girlFlagEffect.gameObject.SetActive(true);
        }
    }
#endregion

#region【创建伙伴界面】
    void onReturnCreateRole()
    {
        if (m_curTab != PageTab.CreatePet)
            return;

        // Passing null shows the default label, and the typed name is kept because it is not
        // empty.
        reset(PageTab.CreateRole,null);
    }

    void onSelectPetOK()
    {
        if (m_curTab != PageTab.CreatePet)
            return;

        // A single request carries the name, the sex as a byte and the attribute as a byte. The
        // reply comes back as CREATE_ROLE on the partner tab.
        MonoSingleton<NetMng>.Instance.m_tcpSession.Send(CommandCode.REQ_CREATE_ROLE, new object[] { m_inputCreateName.text, (byte)m_curSelectSex, (byte)m_curSelectedPetAttr });
        MonoSingleton<NetMng>.Instance.showWaitServerMsgbox(LocalString.GetString("LABEL_UIMISC_LABEL49"), true, gameObject);
    }
    void onSelectPet(int _attrIndex)
    {
        if (m_curTab != PageTab.CreatePet)
            return;

        // Converts the zero-based wheel tab to the attribute value. Example: tab 0 gives flag
        // value 1, which matches Awake's minus-one mapping.
        m_curSelectedPetAttr = (Flags)(byte)(_attrIndex + 1);
        resetCreatePet();
    }
#endregion
}
