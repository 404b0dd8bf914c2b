/*
 * setActivity ties one row to an ActivityConfig entry. It stores the id and hides the row when the
 * table has no such entry. Otherwise it fills the labels and gives the join button the id,
 * disabled while IsOpenNow is false. Label or button references left unset are skipped.
 */
using System;
using UnityEngine;
using App.Net;

// 日常/周常活动列表的一行：名称与说明，现在开放才可参加；id 无对应活动时隐藏
[AddComponentMenu("Scripts/GUI/Widget/ActivityItem")]
public class ActivityItem : MonoBehaviour
{
	public UILabel m_name;
	public UILabel m_desc;
	public UIButtonMessage m_btnJoin;

	public ushort m_activityID;

	public void setActivity(ushort id)
	{
		m_activityID = id;
		ActivityConfig activity = Game.Singleton<TableLoader>.Instance.HasRow<ActivityConfig>(id) ? Game.Singleton<TableLoader>.Instance.GetRow<ActivityConfig>(id) : null;
		gameObject.SetActive(activity != null);
		if (activity == null) return;
		if (m_name != null) m_name.text = activity.Name;
		if (m_desc != null) m_desc.text = activity.Description;
		if (m_btnJoin != null)
		{
			m_btnJoin.functionParam = id;
			m_btnJoin.setButtonDisable(!activity.IsOpenNow);
		}
	}
}
