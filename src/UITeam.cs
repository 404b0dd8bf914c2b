/*
 * Drives the team panel. Awake points the five action buttons at the TeamMng object, so their
 * clicks are handled there, and registers the panel for scene-release cleanup and local events.
 * reset fills up to five member views from TeamMng's member list through SceneRoleManager. It then
 * enables each button from the fight state and the local player's team role, and copies four
 * auto-option flags from AccountStore into the checkboxes. While the panel is shown,
 * attribute-update and leave-team events call reset again, and the checkbox handlers write each
 * flag back to AccountStore.
 */
using UnityEngine;
using App.Codecs;
using App.Display;
using App.Net;
using App.PetPlacement;
using Game;
using StringResources;

[AddComponentMenu("Scripts/GUI/Single/UITeam")]
public class UITeam : IBaseUI<UITeam>
{
	public UIButtonMessage			m_btnCreate;
	public UIButtonMessage			m_btnLeave;
	public UIButtonMessage			m_btnFollow;
	public UIButtonMessage			m_btnFreeActivity;
	public UIButtonMessage			m_btnDisband;

	public UICheckbox				m_leaderAuto;
	public UICheckbox				m_memberAuto;
	public UICheckbox				m_followAuto;
	public UICheckbox				m_leaveAuto;

	public TeamPetViewItem[]		m_teamPetViewItems;

	protected override void Awake()
	{
		base.Awake();

		// Button messages go to TeamMng, not to this panel, so the create, leave, follow,
		// free-activity and disband actions are carried out there.
		m_btnCreate.target = TeamMng.Instance.gameObject;
		m_btnLeave.target = TeamMng.Instance.gameObject;
		m_btnFollow.target = TeamMng.Instance.gameObject;
		m_btnFreeActivity.target = TeamMng.Instance.gameObject;
		m_btnDisband.target = TeamMng.Instance.gameObject;

		UIManager.Instance.regeditSceneReleaseUI(gameObject);
		UIManager.Instance.regeditLocalEvent(this);
	}

	public override void reset(params object[] arg)
	{
		//! 刷新队伍成员
		int count = TeamMng.Instance.m_teamInfo.members.Count;
		// Exactly five slots are walked, so m_teamPetViewItems needs at least five entries and
		// members past the fifth are not shown.
		for (int i = 0; i < 5; ++i)
		{
			TeamPetViewItem petView = m_teamPetViewItems[i];
			// Slots past the member count are cleared: with three members, slots 3 and 4 get dbid
			// 0, model 0 and empty labels.
			if (i < count)
			{
				PackedDbId dbid = TeamMng.Instance.m_teamInfo.members[i];
				RoleData attributeBase = Singleton<SceneRoleManager>.Instance.GetRoleEntry(dbid, true).roleAttribute;

				petView.memberDbid = dbid;
				petView.setModelID(attributeBase.baseInfo.getCurModelID());
				petView.labelName.text = string.Format(StringTable.GetString632(), attributeBase.getDisplayName(false, false, true, false, StringTable.GetString494(), false, 0), (byte)attributeBase.baseInfo.level, attributeBase.baseInfo.vipLevel);
				petView.labelState.text = attributeBase.getStateText();
			}
			else
			{
				petView.memberDbid = 0;
				petView.setModelID(0);
				petView.labelName.text = string.Empty;
				petView.labelState.text = string.Empty;
			}
		}

		//! 刷新按钮
		RoleData attributeLocal = SceneMng.Instance.m_localPlayer.m_roleInfo;

		// Every button is disabled during a fight. Otherwise create needs no team, leave needs a
		// team and disband needs the team leader. Follow and free-activity need a non-leader
		// member: follow when the member is not in a free activity, and free-activity when they
		// already are, so those two are never enabled together.
		m_btnCreate.setButtonDisable(FightMng.Instance.IsFighting || (attributeLocal.inTeam()));
		m_btnLeave.setButtonDisable(FightMng.Instance.IsFighting || !(attributeLocal.inTeam()));
		m_btnFollow.setButtonDisable(FightMng.Instance.IsFighting || !(attributeLocal.inTeam()) || (attributeLocal.isLeader()) || (attributeLocal.hasEnterFreeActivity()));
		m_btnFreeActivity.setButtonDisable(FightMng.Instance.IsFighting || !(attributeLocal.inTeam()) || (attributeLocal.isLeader()) || !(attributeLocal.hasEnterFreeActivity()));
		m_btnDisband.setButtonDisable(FightMng.Instance.IsFighting || !(attributeLocal.inTeam()) || !(attributeLocal.isLeader()));

		//! 更新自动开关状态
		m_leaderAuto.setChecked(Singleton<AccountStore>.Instance.leaderAutoRefuse, false);
		m_memberAuto.setChecked(Singleton<AccountStore>.Instance.memberAutoAgree, false);
		m_followAuto.setChecked(Singleton<AccountStore>.Instance.followAutoAgree, false);
		m_leaveAuto.setChecked(Singleton<AccountStore>.Instance.leaveAutoDelMember, false);
		// The leave-auto checkbox is hidden during a fight and shown otherwise.
		m_leaveAuto.gameObject.SetActive(!FightMng.Instance.IsFighting);
	}

	public override void onLocalProtocol(ResultCode cmd, params object[] arg)
	{
		// Events that arrive while the panel is hidden are dropped.
		if (false == isShow())
			return;

		switch (cmd)
		{
			case ResultCode.UPDATE_ATTRIBUTE:
				reset();
				break;
			case ResultCode.LEAVE_TEAM:
				reset();
				break;
		}
	}

	private void onClose()
	{
		hide();
	}

	/// <summary>
	/// Leaders get two extra team options aimed at TeamMng that carry the member's dbid and are
	/// enabled only outside a fight. The four options after them are added for everyone and carry
	/// the role name or the dbid.
	/// </summary>
	private void onClickMember(PackedDbId dbid)
	{
		string roleName = Singleton<SceneRoleManager>.Instance.GetRoleName(dbid);

		// The menu is reset first so options from an earlier click do not pile up.
		UIPopMenu.Instance.reset();
		if (SceneMng.Instance.m_localPlayer.m_roleInfo.isLeader())
		{
			UIPopMenu.Instance.addOption(StringTable.GetString633(), TeamMng.Instance.gameObject, StringTable.GetString634(), dbid, !FightMng.Instance.IsFighting, true, true);
			UIPopMenu.Instance.addOption(StringTable.GetString635(), TeamMng.Instance.gameObject, StringTable.GetString636(), dbid, !FightMng.Instance.IsFighting, true, true);
		}
		UIPopMenu.Instance.addOption(StringTable.GetString564(), UIShare.Instance.gameObject, StringTable.GetString565(), roleName, true, true, false);
		UIPopMenu.Instance.addOption(StringTable.GetString570(), SocialMng.Instance.gameObject, StringTable.GetString571(), roleName, true, true, false);
		UIPopMenu.Instance.addOption(StringTable.GetString572(), SocialMng.Instance.gameObject, StringTable.GetString573(), roleName, true, true, false);
		UIPopMenu.Instance.addOption(StringTable.GetString574(), UIShare.Instance.gameObject, StringTable.GetString575(), dbid, true, true, false);
		IBaseUI<UIPopMenu>.simpleShow();
	}

	private void onCheckLeaderAuto(bool isChecked)
	{
		Singleton<AccountStore>.Instance.setTeamLeaderAutoRefuse(isChecked, true);
	}

	private void onCheckMemberAuto(bool isChecked)
	{
		Singleton<AccountStore>.Instance.setTeamMemberAutoAgree(isChecked, true);
	}

	private void onCheckFollowAuto(bool isChecked)
	{
		Singleton<AccountStore>.Instance.setTeamFollowAutoAgree(isChecked, true);
	}

	private void onCheckLeaveAuto(bool isChecked)
	{
		Singleton<AccountStore>.Instance.setLeaveAutoDelTeamMember(isChecked, true);
		// The disband command, with a byte flag of 1 and a zero dbid, is sent only when the local
		// player leads the team and the flag read back from AccountStore after the setter call is
		// set.
		if (TeamMng.Instance.m_teamInfo.leaderDbid == SceneMng.Instance.m_localPlayer.m_roleInfo.dbid &&
			Singleton<AccountStore>.Instance.leaveAutoDelMember)
		{
			NetMng.Instance.m_tcpSession.Send(CommandCode.SUB_CMD_TEAM_DISBAND, (byte)1, (PackedDbId)0);
		}

		// The notice box, with a single OK button, a countdown and this panel as owner, appears
		// only when the option is turned on.
		if (isChecked)
		{
			UIMsgbox.Instance.reset();
			UIMsgbox.Instance.style = UIMsgbox.MsgboxStyle.ONE_OK_BTN;
			UIMsgbox.Instance.strContent = StringTable.GetString637();
			UIMsgbox.Instance.owner = gameObject;
			UIMsgbox.Instance.contentLineWidth = 220;
			UIMsgbox.Instance.fCountdown = GameTime.MSGBOX_COUNTDOWN;
			IBaseUI<UIMsgbox>.simpleShow();
		}
	}
}
