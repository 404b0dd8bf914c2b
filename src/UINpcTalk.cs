using System;
using System.Collections.Generic;
using UnityEngine;
using App.Display;

//--------------------------------------
// NPC 对话：simpleShow(npc, 会话任务ID, bool)；任务ID 为 0 时列出该 NPC 的功能菜单
//--------------------------------------
[AddComponentMenu("Scripts/GUI/Single/UINpcTalk")]
public class UINpcTalk : IBaseUI<UINpcTalk>
{
	public UILabel m_npcName;
	public Transform m_menuRoot;
	public Transform m_missionProcessBtnTrans;
	public UILabel m_missionProcessBtnLabel;

	public List<NormalMenuItem> m_listMenu = new List<NormalMenuItem>();
	public int m_sessionMissionID;

	Npc m_trigerNpc;

	private void Start()
	{
		MonoSingleton<UIManager>.A.regeditSceneReleaseUI(base.gameObject);
	}

	public Npc getTrigerNpc()
	{
		return m_trigerNpc;
	}

	public override void reset(params object[] p)
	{
		m_trigerNpc = (p.Length > 0) ? p[0] as Npc : null;
		m_sessionMissionID = (p.Length > 1 && p[1] is ushort) ? (ushort)p[1] : 0;
		if (m_npcName != null) m_npcName.text = (m_trigerNpc != null) ? m_trigerNpc.m_npcInfo.GetDisplayName() : string.Empty;
		if (m_missionProcessBtnTrans != null) m_missionProcessBtnTrans.gameObject.SetActive(m_sessionMissionID != 0);

		List<ConditionFactory> functions = (m_sessionMissionID == 0 && m_trigerNpc != null) ? m_trigerNpc.m_npcInfo.Config.Functions : new List<ConditionFactory>();
		int count = functions.Count;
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
				item.cacheTrans.localPosition = new Vector3(0f, (float)(i * -42), 0f);
				item.label.text = functions[i].Target;
				item.callBackParam = functions[i];
			}
			else
			{
				item.gameObject.SetActive(false);
			}
		}
	}

	void onClickFunction(ConditionFactory function)
	{
		base.hide(new object[0]);
		if (function != null)
		{
			function.Execute();
		}
	}

	void onClose()
	{
		base.hide(new object[0]);
	}
}
