/*
 * Recruit window with static cost entries and raw table rows shared by all instances.
 * loadRecruitTable refills the rows; the window itself only registers for scene release and hides
 * on close.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using App.Net;

// 招募界面；招募表的各行留给界面使用
[AddComponentMenu("Scripts/GUI/Single/UIRecruit")]
public class UIRecruit : IBaseUI<UIRecruit>
{
	public class RecruitCost
	{
		public Priority2 costType;
		public uint costValue;
	}

	public static RecruitCost s_recruitOneCost = new RecruitCost();
	public static RecruitCost s_recruitTenCost = new RecruitCost();
	public static RecruitCost s_recruitExchangeCost = new RecruitCost();
	public static List<string[]> s_recruitRows = new List<string[]>();

	public GameObject m_mercenaryMenu2;

	// 招募表：首行为表头，其后每行逗号分隔
	public static void loadRecruitTable(StringReader reader)
	{
		s_recruitRows.Clear();
		if (reader != null)
		{
			reader.ReadLine();
			for (;;)
			{
				string text = reader.ReadLine();
				if (text == null)
				{
					break;
				}
				// Each line is stored as its split fields with no count check; an empty line
				// becomes one empty field.
				s_recruitRows.Add(text.Split(new char[] { ',' }));
			}
			reader.Close();
		}
	}

	private void Start()
	{
		MonoSingleton<UIManager>.Instance.regeditSceneReleaseUI(base.gameObject);
	}

	public override void reset(params object[] param)
	{
	}

	private void onClose()
	{
		base.hide(new object[0]);
	}
}
