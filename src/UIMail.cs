/*
 * Paged mailbox list whose page size is the number of row transforms. reset redraws the current
 * page from MailManager and enables or disables the page buttons. It reruns when the
 * MailNotReadCountRefresh local event arrives while the window is shown. The page buttons change
 * the page and then redraw.
 */
using System;
using UnityEngine;
using App.Codecs;
using App.Net;
using Game;

[AddComponentMenu("Scripts/GUI/Single/UIMail")]
public class UIMail : IBaseUI<UIMail>
{
	public Transform[]		m_mailItems;	// 一页的邮件行（Sender / Title / Status 标签）
	public UILabel			m_page;
	public UILabel			m_count;
	public UIButtonMessage	m_pageUp;
	public UIButtonMessage	m_pageDown;

	private int				m_curPage;

	private void Start()
	{
		MonoSingleton<UIManager>.Instance.regeditSceneReleaseUI(base.gameObject);
		MonoSingleton<UIManager>.Instance.regeditLocalEvent(this);
	}

	public override void reset(params object[] param)
	{
		MailManager mail = Singleton<MailManager>.Instance;
		int pageSize = m_mailItems.Length;
		int pageCount = mail.GetPageCount(pageSize);
		// Keeps the page in range, e.g. with zero pages it becomes 0.
		m_curPage = Mathf.Clamp(m_curPage, 0, Mathf.Max(0, pageCount - 1));
		for (int i = 0; i < pageSize; ++i)
		{
			// Mail index is page × size + row, e.g. size 5, page 2, row 1 reads mail 11; a null
			// result hides that row.
			MailInfo info = mail.GetMailAt(m_curPage * pageSize + i);
			Transform item = m_mailItems[i];
			item.gameObject.SetActive(info != null);
			if (info != null)
			{
				item.FindChild("Sender").GetComponent<UILabel>().text = info.Sender;
				item.FindChild("Title").GetComponent<UILabel>().text = info.Title;
				item.FindChild("Status").GetComponent<UILabel>().text = mail.GetStatusText(info.Status);
			}
		}
		// Shows at least "1/1" even with no mail.
		m_page.text = (m_curPage + 1) + "/" + Mathf.Max(1, pageCount);
		m_count.text = mail.GetMailCount().ToString();
		m_pageUp.setButtonDisable(m_curPage <= 0);
		m_pageDown.setButtonDisable(m_curPage + 1 >= pageCount);
	}

	public override void onLocalProtocol(ResultCode cmd, object[] arg)
	{
		if (isShow() && cmd == ResultCode.MailNotReadCountRefresh)
			reset();
	}

	private void onClickPageUp()
	{
		// The page may step out of range here; reset clamps it back.
		--m_curPage;
		reset();
	}

	private void onClickPageDown()
	{
		++m_curPage;
		reset();
	}

	private void onClose()
	{
		base.hide(new object[0]);
	}
}
