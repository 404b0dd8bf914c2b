/*
 * Card page that marks tab index 4 as selected on every show. Clicking a tab opens the card window
 * for that index, and index 4 shows this same window again.
 */
using System;
using UnityEngine;

// 卡片界面第5页；页签与其他卡片界面相同
[AddComponentMenu("Scripts/GUI/Single/UIModifyPrefix")]
public class UIModifyPrefix : IBaseUI<UIModifyPrefix>
{
	public UIGroupSelectTab m_groupTabs;

	private void Start()
	{
		MonoSingleton<UIManager>.Instance.regeditSceneReleaseUI(base.gameObject);
	}

	public override void reset(params object[] param)
	{
		// Reselects this page's tab each time it is shown, since the tab group is shared in look
		// with the other card windows.
		if (m_groupTabs != null) m_groupTabs.setSelectIndex(4, false);
	}

	private void onSelectTab(int tabIndex)
	{
		switch (tabIndex)
		{
		case 0:
			IBaseUI<UICardUpgrade>.simpleShow(new object[0]);
			break;
		case 1:
			IBaseUI<UICardSynthesis>.simpleShow(new object[0]);
			break;
		case 2:
			IBaseUI<UICardForge>.simpleShow(new object[0]);
			break;
		case 3:
			IBaseUI<UICardInlay>.simpleShow(new object[0]);
			break;
		case 4:
			IBaseUI<UIModifyPrefix>.simpleShow(new object[0]);
			break;
		}
	}

	private void onClose()
	{
		base.hide(new object[0]);
	}
}
