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

		m_btnCreate.target = TeamMng.A.gameObject;
		m_btnLeave.target = TeamMng.A.gameObject;
		m_btnFollow.target = TeamMng.A.gameObject;
		m_btnFreeActivity.target = TeamMng.A.gameObject;
		m_btnDisband.target = TeamMng.A.gameObject;

		UIManager.A.regeditSceneReleaseUI(gameObject);
		UIManager.A.regeditLocalEvent(this);
	}

	public override void reset(params object[] arg)
	{
		//! 刷新队伍成员
		int count = TeamMng.A.m_teamInfo.members.Count;
		for (int i = 0; i < 5; ++i)
		{
			TeamPetViewItem petView = m_teamPetViewItems[i];
			if (i < count)
			{
				PackedDbId dbid = TeamMng.A.m_teamInfo.members[i];
				RoleData attributeBase = Singleton<SceneRoleManager>.A.GetRoleEntry(dbid, true).roleAttribute;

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
		RoleData attributeLocal = SceneMng.A.m_localPlayer.m_roleInfo;

		m_btnCreate.setButtonDisable(FightMng.A.IsFighting || (attributeLocal.inTeam()));
		m_btnLeave.setButtonDisable(FightMng.A.IsFighting || !(attributeLocal.inTeam()));
		m_btnFollow.setButtonDisable(FightMng.A.IsFighting || !(attributeLocal.inTeam()) || (attributeLocal.isLeader()) || (attributeLocal.hasEnterFreeActivity()));
		m_btnFreeActivity.setButtonDisable(FightMng.A.IsFighting || !(attributeLocal.inTeam()) || (attributeLocal.isLeader()) || !(attributeLocal.hasEnterFreeActivity()));
		m_btnDisband.setButtonDisable(FightMng.A.IsFighting || !(attributeLocal.inTeam()) || !(attributeLocal.isLeader()));

		//! 更新自动开关状态
		m_leaderAuto.setChecked(Singleton<AccountStore>.A.leaderAutoRefuse, false);
		m_memberAuto.setChecked(Singleton<AccountStore>.A.memberAutoAgree, false);
		m_followAuto.setChecked(Singleton<AccountStore>.A.followAutoAgree, false);
		m_leaveAuto.setChecked(Singleton<AccountStore>.A.leaveAutoDelMember, false);
		m_leaveAuto.gameObject.SetActive(!FightMng.A.IsFighting);
	}

	public override void onLocalProtocol(ResultCode cmd, params object[] arg)
	{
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

	private void onClickMember(PackedDbId dbid)
	{
		string roleName = Singleton<SceneRoleManager>.A.GetRoleName(dbid);

		UIPopMenu.A.reset();
		if (SceneMng.A.m_localPlayer.m_roleInfo.isLeader())
		{
			UIPopMenu.A.addOption(StringTable.GetString633(), TeamMng.A.gameObject, StringTable.GetString634(), dbid, !FightMng.A.IsFighting, true, true);
			UIPopMenu.A.addOption(StringTable.GetString635(), TeamMng.A.gameObject, StringTable.GetString636(), dbid, !FightMng.A.IsFighting, true, true);
		}
		UIPopMenu.A.addOption(StringTable.GetString564(), UIShare.A.gameObject, StringTable.GetString565(), roleName, true, true, false);
		UIPopMenu.A.addOption(StringTable.GetString570(), SocialMng.A.gameObject, StringTable.GetString571(), roleName, true, true, false);
		UIPopMenu.A.addOption(StringTable.GetString572(), SocialMng.A.gameObject, StringTable.GetString573(), roleName, true, true, false);
		UIPopMenu.A.addOption(StringTable.GetString574(), UIShare.A.gameObject, StringTable.GetString575(), dbid, true, true, false);
		IBaseUI<UIPopMenu>.simpleShow();
	}

	private void onCheckLeaderAuto(bool isChecked)
	{
		Singleton<AccountStore>.A.setTeamLeaderAutoRefuse(isChecked, true);
	}

	private void onCheckMemberAuto(bool isChecked)
	{
		Singleton<AccountStore>.A.setTeamMemberAutoAgree(isChecked, true);
	}

	private void onCheckFollowAuto(bool isChecked)
	{
		Singleton<AccountStore>.A.setTeamFollowAutoAgree(isChecked, true);
	}

	private void onCheckLeaveAuto(bool isChecked)
	{
		Singleton<AccountStore>.A.setLeaveAutoDelTeamMember(isChecked, true);
		if (TeamMng.A.m_teamInfo.leaderDbid == SceneMng.A.m_localPlayer.m_roleInfo.dbid &&
			Singleton<AccountStore>.A.leaveAutoDelMember)
		{
			NetMng.A.m_tcpSession.Send(CommandCode.SUB_CMD_TEAM_DISBAND, (byte)1, (PackedDbId)0);
		}

		if (isChecked)
		{
			UIMsgbox.A.reset();
			UIMsgbox.A.style = UIMsgbox.MsgboxStyle.ONE_OK_BTN;
			UIMsgbox.A.strContent = StringTable.GetString637();
			UIMsgbox.A.owner = gameObject;
			UIMsgbox.A.contentLineWidth = 220;
			UIMsgbox.A.fCountdown = GameTime.MSGBOX_COUNTDOWN;
			IBaseUI<UIMsgbox>.simpleShow();
		}
	}
}
