/*
 * Mission window that keeps the kind and mission ID passed to simpleShow. It leaves the previous
 * value in place when an argument is missing or has another type, and it hides on close.
 */
using System;
using UnityEngine;

// 任务界面：simpleShow(MissionKind 页, 任务ID)
[AddComponentMenu("Scripts/GUI/Single/UIMission")]
public class UIMission : IBaseUI<UIMission>
{
	public enum MissionKind
	{
		Doing
	}

	public MissionKind m_curKind;
	public ushort m_curMissionID;

	private void Start()
	{
		MonoSingleton<UIManager>.Instance.regeditSceneReleaseUI(base.gameObject);
	}

	public override void reset(params object[] param)
	{
		if (param.Length > 0 && param[0] is MissionKind) m_curKind = (MissionKind)param[0];
		if (param.Length > 1 && param[1] is ushort) m_curMissionID = (ushort)param[1];
	}

	private void onClose()
	{
		base.hide(new object[0]);
	}
}
