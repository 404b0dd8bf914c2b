/*
 * NPC dialog that fills its content, its mission button and its menu from the NPC config and
 * mission states. Menu rows come from a pool of NormalMenuItem that only grows; extra rows are
 * hidden rather than destroyed. Mission rows come first and function rows after them. The mission
 * button sends the stored operation for the session mission to the server.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using App.Codecs;
using App.Display;
using App.Net;
using Game;

//--------------------------------------
// NPC 对话：simpleShow(npc, 会话任务ID, bool)；任务ID 为 0 时列出在这里可接、可交的任务和该 NPC 的功能菜单，
// 否则显示该任务当前状态的对话，可接或可交时显示任务按钮
//--------------------------------------
[AddComponentMenu("Scripts/GUI/Single/UINpcTalk")]
public class UINpcTalk : IBaseUI<UINpcTalk>
{
	public UILabel m_npcName;
	public Transform m_menuRoot;
	public Transform m_missionProcessBtnTrans;
	public UILabel m_missionProcessBtnLabel;
	public UILabel m_content;

	public List<NormalMenuItem> m_listMenu = new List<NormalMenuItem>();
	public int m_sessionMissionID;

	Npc m_trigerNpc;
	byte m_missionOperation;	// 任务按钮发的操作：0 接取，2 提交

	private void Start()
	{
		MonoSingleton<UIManager>.Instance.regeditSceneReleaseUI(base.gameObject);
	}

	public Npc getTrigerNpc()
	{
		return m_trigerNpc;
	}

	public override void reset(params object[] p)
	{
		// A first argument that is not an Npc yields null, and the ID must be a boxed ushort: an
		// int 5 is ignored and gives 0.
		m_trigerNpc = (p.Length > 0) ? p[0] as Npc : null;
		m_sessionMissionID = (p.Length > 1 && p[1] is ushort) ? (ushort)p[1] : 0;
		if (m_npcName != null) m_npcName.text = (m_trigerNpc != null) ? m_trigerNpc.m_npcInfo.GetDisplayName() : string.Empty;
		MissionManager missionMng = Singleton<MissionManager>.Instance;
		// If no row exists, the state falls back to Ring.A, the content stays empty and the
		// mission button is hidden.
		MissionConfig mission = Singleton<TableLoader>.Instance.GetRow<MissionConfig>((ushort)m_sessionMissionID);
		Ring state = (mission != null) ? missionMng.GetMissionState(mission.Id) : Ring.A;
		m_missionOperation = (byte)((state == Ring.ready) ? 2 : 0);
		// Accept shows AcceptText and ready shows CompleteText; every other state shows
		// ProgressText.
		if (m_content != null) m_content.text = (mission == null) ? string.Empty : (state == Ring.Accept) ? mission.AcceptText : (state == Ring.ready) ? mission.CompleteText : mission.ProgressText;
		if (m_missionProcessBtnLabel != null) m_missionProcessBtnLabel.text = (state == Ring.ready) ? Global.MISSION_SUBMIT_NAME : Global.MISSION_GET_NAME;
		if (m_missionProcessBtnTrans != null) m_missionProcessBtnTrans.gameObject.SetActive(mission != null && (state == Ring.Accept || state == Ring.ready));

		List<ushort> missions = new List<ushort>();
		List<ConditionFactory> functions = new List<ConditionFactory>();
		// The menu is built only in list mode; with a session mission both lists stay empty and
		// every row is hidden.
		if (m_sessionMissionID == 0 && m_trigerNpc != null)
		{
			MissionTemplate npc = m_trigerNpc.m_npcInfo.Config;
			foreach (ushort id in npc.Missions)
			{
				// Missions this NPC offers that are in the Accept state, followed by any table
				// mission submitted to this NPC that is running or ready.
				if (missionMng.GetMissionState(id) == Ring.Accept) missions.Add(id);
			}
			foreach (MissionConfig config in Singleton<TableLoader>.Instance.GetTable<MissionConfig>().Values)
			{
				Ring configState = missionMng.GetMissionState(config.Id);
				if (config.SubmitNpcId == npc.Id && (configState == Ring.running || configState == Ring.ready)) missions.Add(config.Id);
			}
			functions = npc.Functions;
		}
		int count = missions.Count + functions.Count;
		// New rows are created only for the shortfall, each wired to call onClickFunction on this
		// window.
		for (int i = m_listMenu.Count; i < count; i++)
		{
			NormalMenuItem item = NormalMenuItem.dynamicCreate(string.Empty, (m_back != null) ? m_back.depth + 1 : 1, true, (m_menuRoot != null) ? m_menuRoot : m_cachedTransform, Vector3.zero, new Vector2(240f, 40f), 20f, false, base.gameObject, "onClickFunction", null, string.Empty, string.Empty, string.Empty, string.Empty);
			m_listMenu.Add(item);
		}
		for (int i = 0; i < m_listMenu.Count; i++)
		{
			NormalMenuItem item = m_listMenu[i];
			if (i < count)
			{
				item.gameObject.SetActive(true);
				// Rows are 42 units apart, so row 2 sits at y = -84.
				item.cacheTrans.localPosition = new Vector3(0f, (float)(i * -42), 0f);
				bool isMission = i < missions.Count;
				// Indices past the missions map into functions, e.g. with 2 missions row 3 shows
				// functions[1].
				item.label.text = isMission ? Singleton<TableLoader>.Instance.GetRow<MissionConfig>(missions[i]).Name : functions[i - missions.Count].Target;
				// Mission rows call the method named by Global.pMISSION_GET_FUN with the mission
				// ID; function rows pass their ConditionFactory to onClickFunction.
				item.callBackFun = isMission ? Global.pMISSION_GET_FUN : "onClickFunction";
				item.callBackParam = isMission ? (object)missions[i] : functions[i - missions.Count];
			}
			else
			{
				item.gameObject.SetActive(false);
			}
		}
	}

	void onClickFunction(ConditionFactory function)
	{
		// Hides before running the function, so the function is free to open other windows.
		base.hide(new object[0]);
		if (function != null)
		{
			function.Execute();
		}
	}

	// 任务菜单项：打开该任务的对话
	void onClickMission(ushort missionId)
	{
		// Reopens this same window in mission mode for the clicked mission and the same NPC.
		IBaseUI<UINpcTalk>.simpleShow(m_trigerNpc, missionId, false);
	}

	// 任务按钮：接取或提交
	void onClickMissionProcess()
	{
		// Sends the session mission ID and m_missionOperation under command code 34, then closes
		// the dialog.
		MonoSingleton<NetMng>.Instance.m_tcpSession.Send((CommandCode)34, new object[]{ (ushort)m_sessionMissionID, m_missionOperation });
		base.hide(new object[0]);
	}

	void onClose()
	{
		base.hide(new object[0]);
	}
}
