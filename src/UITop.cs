/*
 * Drives a paged leaderboard panel with seven Range2 categories and six entry views per page.
 * m_curTopType and m_curTopPage are the shared state, and tab selection, page buttons and
 * UPDATE_TOP events all go through reset with a category and a page. reset selects the tab, shows
 * only the matching group and sets the page buttons. It shows the loading label when EquipRecord
 * has no cached data for that page, then calls the matching panel filler, which writes the
 * category's player count and fills the views from EquipRecord. Separately, Update slides an
 * offset transform with iTween so the panel and a temporary background fit the screen width.
 */
using UnityEngine;
using App.Codecs;
using App.Net;
using App.PetPlacement;
using Game;
using StringResources;

[AddComponentMenu("Scripts/GUI/Single/UITop")]
public class UITop : IBaseUI<UITop>
{
	public UIGroupSelectTab		m_topTab;

	public Transform			m_groupLevel;
	public Transform			m_groupCoin;
	public Transform			m_groupIngot;
	public Transform			m_groupAngel;
	public Transform			m_groupStage;
	public Transform			m_groupPower2;
	public Transform			m_groupPower;

	public TopPetViewItem[]		m_petViewItems;
	public UIButtonMessage		m_pageUp;
	public UIButtonMessage		m_pageDown;
	public UILabel				m_curRank;
	public UILabel				m_loadWait;

	/// <summary>
	/// Current category, written only by reset.
	/// </summary>
	private Range2				m_curTopType;
	/// <summary>
	/// Zero-based page index, written only by reset and never below zero.
	/// </summary>
	private int					m_curTopPage;

	private void Start()
	{
		UIManager.Instance.regeditSceneReleaseUI(gameObject);
		UIManager.Instance.regeditLocalEvent(this);
	}

	public override void reset(params object[] arg)
	{
		// With no arguments, or a null array, the panel opens on the first page of the level
		// ranking.
		m_curTopType = Range2.LEVEL;
		m_curTopPage = 0;
		if (null != arg)
		{
			if (arg.Length > 0)
				m_curTopType = (Range2)(byte)arg[0];
			if (arg.Length > 1)
				m_curTopPage = Mathf.Max(0, (int)arg[1]);
		}

		// The tab index is the category's byte value, which matches onSelectTab casting the index
		// back.
		m_topTab.setSelectIndex((byte)m_curTopType, false);

		m_groupLevel.gameObject.SetActive(m_curTopType == Range2.LEVEL);
		m_groupCoin.gameObject.SetActive(m_curTopType == Range2.COIN);
		m_groupIngot.gameObject.SetActive(m_curTopType == Range2.INGOT);
		m_groupAngel.gameObject.SetActive(m_curTopType == Range2.ANGEL);
		m_groupStage.gameObject.SetActive(m_curTopType == Range2.STAGE);
		m_groupPower2.gameObject.SetActive(m_curTopType == Range2.POWER2);
		m_groupPower.gameObject.SetActive(m_curTopType == Range2.POWER);
		// Page up is off on the first page; page down is on only when EquipRecord reports the next
		// page as valid.
		m_pageUp.setButtonDisable(m_curTopPage <= 0);
		m_pageDown.setButtonDisable(!Singleton<EquipRecord>.Instance.isValidTopPage(m_curTopType, m_curTopPage + 1));

		// The loading label is moved to a fixed x of 70 on every reset and is shown only while the
		// requested page is not cached.
		m_loadWait.cachedTransform.localPosition = new Vector3(70, 0, 0);
		m_loadWait.gameObject.SetActive(!Singleton<EquipRecord>.Instance.isCached(m_curTopType, m_curTopPage));

		// A category outside these seven leaves the views as they were.
		switch (m_curTopType)
		{
			case Range2.LEVEL:
				resetLevelPanel();
				break;
			case Range2.COIN:
				resetCoinPanel();
				break;
			case Range2.INGOT:
				resetIngotPanel();
				break;
			case Range2.ANGEL:
				resetAngelPanel();
				break;
			case Range2.STAGE:
				resetStagePanel();
				break;
			case Range2.POWER2:
				resetPower2Panel();
				break;
			case Range2.POWER:
				resetPowerPanel();
				break;
		}
	}

	private void resetLevelPanel()
	{
		// The header shows the category's player count, or a fallback string when the count is
		// zero or less.
		m_curRank.text = string.Format(StringTable.GetString638(), Singleton<EquipRecord>.Instance.m_levelPlayerCount > 0 ? Singleton<EquipRecord>.Instance.m_levelPlayerCount.ToString() : StringTable.GetString286());

		// The per-category page size, indexed by the enum value, turns a slot on the page into an
		// absolute rank: with a page size of 6, page 2 slot 3 gives 2 * 6 + 3 + 1 = 16.
		int pageSize = Singleton<EquipRecord>.Instance.m_pageSize[(int)Range2.LEVEL];
		// Six views are always walked, so m_petViewItems needs at least six entries; slots for
		// which getTopMember gives no entry are hidden.
		for (int i = 0; i < 6; ++i)
		{
			TopPetViewItem petView = m_petViewItems[i];
			TopEntry member = Singleton<EquipRecord>.Instance.getTopMember(Range2.LEVEL, m_curTopPage, i, true);
			if (null != member)
			{
				petView.gameObject.SetActive(true);
				petView.memberInfo = member;

				petView.labelRank.text = Singleton<EquipRecord>.Instance.getRankText(m_curTopPage * pageSize + i + 1);
				petView.labelName.text = string.Format(StringTable.GetString639(), member.getDisplayName(), member.roleLevel);
				petView.setModelID(member.getCurModelID());
			}
			else
			{
				petView.gameObject.SetActive(false);
			}
		}
	}

	private void resetCoinPanel()
	{
		// This has the same layout as the level panel, but uses the coin count, page size and
		// entries.
		m_curRank.text = string.Format(StringTable.GetString638(), Singleton<EquipRecord>.Instance.m_coinPlayerCount > 0 ? Singleton<EquipRecord>.Instance.m_coinPlayerCount.ToString() : StringTable.GetString286());

		int pageSize = Singleton<EquipRecord>.Instance.m_pageSize[(int)Range2.COIN];
		for (int i = 0; i < 6; ++i)
		{
			TopPetViewItem petView = m_petViewItems[i];
			TopEntry member = Singleton<EquipRecord>.Instance.getTopMember(Range2.COIN, m_curTopPage, i, true);
			if (null != member)
			{
				petView.gameObject.SetActive(true);
				petView.memberInfo = member;

				petView.labelRank.text = Singleton<EquipRecord>.Instance.getRankText(m_curTopPage * pageSize + i + 1);
				// The coin value is passed through FormatDate before formatting instead of being
				// shown as a raw number.
				petView.labelName.text = string.Format(StringTable.GetString640(), member.getDisplayName(), Singleton<LinkTextFormatter>.Instance.FormatDate(member.value, true));
				petView.setModelID(member.getCurModelID());
			}
			else
			{
				petView.gameObject.SetActive(false);
			}
		}
	}

	private void resetIngotPanel()
	{
		m_curRank.text = string.Format(StringTable.GetString638(), Singleton<EquipRecord>.Instance.m_ingotPlayerCount > 0 ? Singleton<EquipRecord>.Instance.m_ingotPlayerCount.ToString() : StringTable.GetString286());

		int pageSize = Singleton<EquipRecord>.Instance.m_pageSize[(int)Range2.INGOT];
		for (int i = 0; i < 6; ++i)
		{
			TopPetViewItem petView = m_petViewItems[i];
			TopEntry member = Singleton<EquipRecord>.Instance.getTopMember(Range2.INGOT, m_curTopPage, i, true);
			if (null != member)
			{
				petView.gameObject.SetActive(true);
				petView.memberInfo = member;

				petView.labelRank.text = Singleton<EquipRecord>.Instance.getRankText(m_curTopPage * pageSize + i + 1);
				// Only the display name goes into this format; no value is shown.
				petView.labelName.text = string.Format(StringTable.GetString641(), member.getDisplayName());
				petView.setModelID(member.getCurModelID());
			}
			else
			{
				petView.gameObject.SetActive(false);
			}
		}
	}

	private void resetAngelPanel()
	{
		m_curRank.text = string.Format(StringTable.GetString638(), Singleton<EquipRecord>.Instance.m_angelPlayerCount > 0 ? Singleton<EquipRecord>.Instance.m_angelPlayerCount.ToString() : StringTable.GetString286());

		int pageSize = Singleton<EquipRecord>.Instance.m_pageSize[(int)Range2.ANGEL];
		for (int i = 0; i < 6; ++i)
		{
			TopPetViewItem petView = m_petViewItems[i];
			TopEntry member = Singleton<EquipRecord>.Instance.getTopMember(Range2.ANGEL, m_curTopPage, i, true);
			if (null != member)
			{
				petView.gameObject.SetActive(true);
				petView.memberInfo = member;

				petView.labelRank.text = Singleton<EquipRecord>.Instance.getRankText(m_curTopPage * pageSize + i + 1);
				// The angel panel uses getAngelCoin for the value and the idle model ID instead of
				// the current one.
				petView.labelName.text = string.Format(StringTable.GetString642(), member.getDisplayName(), member.getAngelCoin());
				petView.setModelID(member.getIdleModelID());
			}
			else
			{
				petView.gameObject.SetActive(false);
			}
		}
	}

	private void resetStagePanel()
	{
		m_curRank.text = string.Format(StringTable.GetString638(), Singleton<EquipRecord>.Instance.m_stagePlayerCount > 0 ? Singleton<EquipRecord>.Instance.m_stagePlayerCount.ToString() : StringTable.GetString286());

		int pageSize = Singleton<EquipRecord>.Instance.m_pageSize[(int)Range2.STAGE];
		for (int i = 0; i < 6; ++i)
		{
			TopPetViewItem petView = m_petViewItems[i];
			TopEntry member = Singleton<EquipRecord>.Instance.getTopMember(Range2.STAGE, m_curTopPage, i, true);
			if (null != member)
			{
				petView.gameObject.SetActive(true);
				petView.memberInfo = member;

				petView.labelRank.text = Singleton<EquipRecord>.Instance.getRankText(m_curTopPage * pageSize + i + 1);
				// The stage entry shows the stage name that IconResolver looks up from
				// progStageID.
				petView.labelName.text = string.Format(StringTable.GetString643(), member.getDisplayName(), Singleton<IconResolver>.Instance.getStageName(member.progStageID));
				petView.setModelID(member.getCurModelID());
			}
			else
			{
				petView.gameObject.SetActive(false);
			}
		}
	}

	private void resetPower2Panel()
	{
		m_curRank.text = string.Format(StringTable.GetString638(), Singleton<EquipRecord>.Instance.m_power2PlayerCount > 0 ? Singleton<EquipRecord>.Instance.m_power2PlayerCount.ToString() : StringTable.GetString286());

		int pageSize = Singleton<EquipRecord>.Instance.m_pageSize[(int)Range2.POWER2];
		for (int i = 0; i < 6; ++i)
		{
			TopPetViewItem petView = m_petViewItems[i];
			TopEntry member = Singleton<EquipRecord>.Instance.getTopMember(Range2.POWER2, m_curTopPage, i, true);
			if (null != member)
			{
				petView.gameObject.SetActive(true);
				petView.memberInfo = member;

				petView.labelRank.text = Singleton<EquipRecord>.Instance.getRankText(m_curTopPage * pageSize + i + 1);
				// This uses the same format string as the angel panel, filled with the raw value.
				petView.labelName.text = string.Format(StringTable.GetString642(), member.getDisplayName(), member.value);
				petView.setModelID(member.getCurModelID());
			}
			else
			{
				petView.gameObject.SetActive(false);
			}
		}
	}

	private void resetPowerPanel()
	{
		m_curRank.text = string.Format(StringTable.GetString638(), Singleton<EquipRecord>.Instance.m_powerPlayerCount > 0 ? Singleton<EquipRecord>.Instance.m_powerPlayerCount.ToString() : StringTable.GetString286());

		int pageSize = Singleton<EquipRecord>.Instance.m_pageSize[(int)Range2.POWER];
		for (int i = 0; i < 6; ++i)
		{
			TopPetViewItem petView = m_petViewItems[i];
			TopEntry member = Singleton<EquipRecord>.Instance.getTopMember(Range2.POWER, m_curTopPage, i, true);
			if (null != member)
			{
				petView.gameObject.SetActive(true);
				petView.memberInfo = member;

				petView.labelRank.text = Singleton<EquipRecord>.Instance.getRankText(m_curTopPage * pageSize + i + 1);
				// The power panel has its own format string and shows the raw value.
				petView.labelName.text = string.Format(StringTable.GetString644(), member.getDisplayName(), member.value);
				petView.setModelID(member.getCurModelID());
			}
			else
			{
				petView.gameObject.SetActive(false);
			}
		}
	}

	private void Update()
	{
		// The Equals(null) check also catches a destroyed Unity object whose C# reference is not
		// yet null.
		if (null != UIManager.CachedUIRoot && !UIManager.CachedUIRoot.Equals(null))
		{
			Transform tempBg = UIManager.GetTempBgStatic(UIManager.CachedUIRoot);
			Vector3 exclusiveScale = tempBg.localScale;

			Vector3 thisScale = m_back.cachedTransform.localScale;

			// rightFlat is half the screen width minus half this panel's x scale and the full
			// background x scale, and a negative value means overflow. With a screen width of 960,
			// a panel scale of 800 and a background of 200, it is 480 - 600 = -120, so the target
			// x becomes the original plus 120.
			float rightFlat = GameTime.SCREEN_WIDTH * 0.5f - (thisScale.x * 0.5f + exclusiveScale.x);
			// When everything fits, this branch does nothing and the offset stays where it is.
			if (rightFlat < 0.0f)
			{
				Vector3 moveTarget = m_cacheOffsetOriPos;
				moveTarget.x -= rightFlat;

				// A tween starts only when the offset is more than 1 unit from the target, so no
				// new tween is started once the offset has reached it.
				if (false == GameTime.isApproximately(m_cacheOffsetTrans.localPosition, moveTarget, 1.0f))
					iTween.MoveTo(m_cacheOffsetTrans.gameObject, iTween.Hash(StringTable.GetString312(), true, StringTable.GetString313(), moveTarget, StringTable.GetString178(), 0.2f, StringTable.GetString314(), iTween.EaseType.spring));
			}
		}
		else
		{
			// Without a UI root, the offset is eased back to its original position.
			if (false == GameTime.isApproximately(m_cacheOffsetTrans.localPosition, m_cacheOffsetOriPos, 1.0f))
				iTween.MoveTo(m_cacheOffsetTrans.gameObject, iTween.Hash(StringTable.GetString312(), true, StringTable.GetString313(), m_cacheOffsetOriPos, StringTable.GetString178(), 0.2f, StringTable.GetString314(), iTween.EaseType.spring));
		}
	}

	public override void onLocalProtocol(ResultCode cmd, params object[] arg)
	{
		// Updates that arrive while the panel is hidden are dropped.
		if (false == isShow())
			return;

		switch (cmd)
		{
			case ResultCode.UPDATE_TOP:
				// Only an update for the shown category redraws the panel, and it keeps the
				// current page.
				Range2 topType = (Range2)(byte)arg[0];
				if (topType == m_curTopType)
					reset(m_curTopType, m_curTopPage);
				break;
		}
	}

	private void onClose()
	{
		hide();
	}

	private void onSelectTab(int index)
	{
		// Changing tab always starts at page 0.
		reset((Range2)(byte)index, 0);
	}

	private void onClickMember(TopEntry member)
	{
		// Clicking one's own entry does nothing.
		if (member.dbid == SceneMng.Instance.m_localPlayer.m_roleInfo.dbid)
			return;

		// The menu opens only when UIShare reports being shown, and it is reset first so earlier
		// options do not remain.
		if (IBaseUI<UIShare>.isSimpleShow())
		{
			UIPopMenu.Instance.reset();
			UIPopMenu.Instance.titleText = member.roleName;
			UIPopMenu.Instance.addOption(StringTable.GetString564(), UIShare.Instance.gameObject, StringTable.GetString565(), member.roleName, true, true, false);
			UIPopMenu.Instance.addOption(StringTable.GetString570(), SocialMng.Instance.gameObject, StringTable.GetString571(), member.roleName, true, true, false);
			UIPopMenu.Instance.addOption(StringTable.GetString572(), SocialMng.Instance.gameObject, StringTable.GetString573(), member.roleName, true, true, false);
			UIPopMenu.Instance.addOption(StringTable.GetString574(), UIShare.Instance.gameObject, StringTable.GetString575(), member.dbid, true, true, false);
			IBaseUI<UIPopMenu>.simpleShow();
		}
	}

	private void onClickPageUp()
	{
		// Paging goes through reset, whose clamp stops page -1; page down has no bound here and
		// relies on its button being disabled.
		reset(m_curTopType, m_curTopPage - 1);
	}

	private void onClickPageDown()
	{
		reset(m_curTopType, m_curTopPage + 1);
	}

	private void onClickItem(ItemSlot itemSlot)
	{
		// Items without an item base show no tooltip.
		if (null != itemSlot.itemBase)
		{
			UIShow.Instance.reset();
			UIShow.Instance.strContent = Singleton<BagManager>.Instance.BuildDescription(itemSlot.item, itemSlot.itemBase, false, false, false);
			// The tooltip is anchored to the slot's quality object. As the second text, materials
			// get an equipped description by item ID and equipment gets a slot description.
			UIShow.Instance.attachTarget = itemSlot.quality;

			//! @remark 目前只有宝石、装备，会装额外属性
			if (itemSlot.itemBase.type == Stage.MATERIAL)
				UIShow.Instance.strContent2 = Singleton<BagManager>.Instance.GetEquippedDescription(itemSlot.itemBase.itemID, true);
			else if (itemSlot.itemBase.type == Stage.EQUIPMENT)
				UIShow.Instance.strContent2 = Singleton<BagManager>.Instance.GetSlotDescription(itemSlot.item, itemSlot.itemBase, true);

			IBaseUI<UIShow>.simpleShow();
		}
	}
}
