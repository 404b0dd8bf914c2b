/*
 * Shows the player's social lists under tabs and opens a pop-up action menu for a listed member.
 * reset takes the list type from a single argument or keeps the current one, then fetches role IDs
 * from SocialMng. It fills a growing pool of NormalMenuItem rows and shows a colour-coded
 * existed/max count. Selecting a tab calls reset, and so does a REFRESH_SOCIAL local protocol
 * while the window is shown. onClickMemberMenu builds UIPopMenu options for the current type, and
 * only does so when IBaseUI<UIShare>.isSimpleShow() is true.
 */
using System;
using System.Collections.Generic;
using App.Codecs;
using App.Net;
using App.PetPlacement;
using Game;
using StringResources;
using UnityEngine;

[AddComponentMenu("Scripts/GUI/Single/UISocial")]
public class UISocial : IBaseUI<UISocial>
{
    public UIGroupSelectTab m_socialTab;
    public UIDraggablePanel m_memberListPanel;
    public UILabel m_capcityText;
    /// <summary>
    /// The current tab's list type. It is kept between calls, so reset with no argument redraws the
    /// same list.
    /// </summary>
    private Switch m_curSocialType;
    private List<NormalMenuItem> m_listMemberMenu = new List<NormalMenuItem>();

    private void onClickMemberMenu(PackedDbId roleId)
    {
        if (IBaseUI<UIShare>.isSimpleShow())
        {
            RoleInfoSync role = Singleton<SceneRoleManager>.Instance.GetRoleEntry(roleId, true);
            // Switch.A gets five options and Switch.a gets two; any other type opens no menu. Some
            // options carry roleId and others role.Data.alp.
            switch (this.m_curSocialType)
            {
                case Switch.A:
                    // UIPopMenu.Instance is one shared menu, so it is reset before the options are
                    // added and shown only after they are all in place.
                    UIPopMenu.Instance.reset();
                    UIPopMenu.Instance.addOption(StringTable.FV(), MonoSingleton<UIShare>.Instance.gameObject, StringTable.Fv(), roleId, true, true, false);
                    UIPopMenu.Instance.addOption(StringTable.FW(), MonoSingleton<UIShare>.Instance.gameObject, StringTable.Fw(), role.Data.alp, true, true, false);
                    UIPopMenu.Instance.addOption(StringTable.fl(), MonoSingleton<SocialMng>.Instance.gameObject, StringTable.fM(), role.Data.alp, true, true, false);
                    UIPopMenu.Instance.addOption(StringTable.fA(), MonoSingleton<SocialMng>.Instance.gameObject, StringTable.fa(), role.Data.alp, true, true, false);
                    UIPopMenu.Instance.addOption(StringTable.fB(), MonoSingleton<UIShare>.Instance.gameObject, StringTable.fb(), roleId, true, true, false);
                    IBaseUI<UIPopMenu>.simpleShow(new object[0]);
                    return;

                case Switch.a:
                    UIPopMenu.Instance.reset();
                    UIPopMenu.Instance.addOption(StringTable.FZ(), MonoSingleton<SocialMng>.Instance.gameObject, StringTable.Fz(), role.Data.alp, true, true, false);
                    UIPopMenu.Instance.addOption(StringTable.fl(), MonoSingleton<SocialMng>.Instance.gameObject, StringTable.fm(), role.Data.alp, true, true, false);
                    IBaseUI<UIPopMenu>.simpleShow(new object[0]);
                    return;
            }
        }
    }

    private void onClose()
    {
        this.hide(new object[0]);
    }

    private void onSelectTab(int index)
    {
        // The tab index is narrowed to a byte and cast to Switch, so the tab order must match the
        // enum values.
        this.reset(new object[] { (Switch) ((byte) index) });
    }

    public override void onLocalProtocol(ResultCode code, params object[] args)
    {
        if (this.isShow())
        {
            ResultCode result = code;
            // Refreshes only while shown. A hidden window is rebuilt on its next reset.
            if (result == ResultCode.REFRESH_SOCIAL)
            {
                this.reset(new object[] { this.m_curSocialType });
            }
        }
    }

    public override void clear(params object[] args)
    {
    }

    public override void reset(params object[] args)
    {
        // Only an argument array of exactly one element changes the type. A null array or any
        // other length keeps the current type.
        if ((args != null) && (args.Length == 1))
        {
            this.m_curSocialType = (Switch) ((byte) args[0]);
        }
        this.m_socialTab.setSelectIndex((byte) this.m_curSocialType, false);
        List<PackedDbId> list = MonoSingleton<SocialMng>.Instance.checkSocialList(this.m_curSocialType, true);
        int count = list.Count;
        // Rows are created only for the shortfall. The pool never shrinks, and spare rows are
        // hidden.
        int missing = count - this.m_listMemberMenu.Count;
        if (missing > 0)
        {
            for (int j = 0; j < missing; j++)
            {
                NormalMenuItem item = NormalMenuItem.dynamicCreate(string.Empty, this.m_back.depth, true, this.m_memberListPanel.panel.cachedTransform, Vector3.zero, new Vector2(310f, 40f), 20f, false, base.gameObject, StringTable.fL(), (PackedDbId) 0, string.Empty, string.Empty, string.Empty, string.Empty);
                this.m_listMemberMenu.Add(item);
            }
        }
        int menuCount = this.m_listMemberMenu.Count;
        for (int i = 0; i < menuCount; i++)
        {
            NormalMenuItem menuItem = this.m_listMemberMenu[i];
            if (i < count)
            {
                menuItem.gameObject.SetActive(true);
                // Rows stack downward 42 apart (40 high plus a 2 gap), so row 3 sits at y = −126.
                menuItem.cacheTrans.localPosition = new Vector3(0f, (float) (i * -42), 0f);
                RoleInfoSync role = Singleton<SceneRoleManager>.Instance.GetRoleEntry(list[i], false);
                menuItem.label.text = role.Data.A(true, false, true, false, StringTable.eN(), false, 1);
                // Each row stores role.Data.alo as its callback parameter.
                menuItem.callBackParam = role.Data.alo;
            }
            else
            {
                menuItem.gameObject.SetActive(false);
            }
        }
        int existedCount = MonoSingleton<SocialMng>.Instance.getExistedCount(this.m_curSocialType);
        int maxCount = MonoSingleton<SocialMng>.Instance.getMaxCount(this.m_curSocialType);
        string capacityColor = StringTable.GetString211();
        // The colour depends on GameTime.A of the existed and max counts. A result of 1 or more
        // picks one string, 0.875 up to 1 picks another, and anything lower keeps the default.
        float ratio = GameTime.A((float) existedCount, (float) maxCount);
        if (ratio >= 1f)
        {
            capacityColor = StringTable.GetString212();
        }
        else if (ratio >= 0.875f)
        {
            capacityColor = StringTable.GetString213();
        }
        // The format receives the colour string, the existed count and the max count, in that
        // order.
        this.m_capcityText.text = string.Format(StringTable.GetString214(), capacityColor, existedCount, maxCount);
        // Scrolls the list back to the start after each rebuild.
        this.m_memberListPanel.SetDragAmountLate(0f, 0f, false);
    }

    private void Start()
    {
        // The window is registered for local events as well as for scene release.
        MonoSingleton<UIManager>.Instance.regeditSceneReleaseUI(base.gameObject);
        MonoSingleton<UIManager>.Instance.regeditLocalEvent(this);
    }
}
