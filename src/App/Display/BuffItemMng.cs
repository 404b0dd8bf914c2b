/*
 * Shows timed status effects as icon-and-label pairs under anchor transforms. BuffListMng keeps
 * one BuffDisplay per anchor and creates it on the first addBuff for that anchor. Its Update ticks
 * every display each frame and drops displays that became empty or lost their anchor. Each
 * BuffDisplay holds its entries, builds the NGUI sprite and label for an entry lazily in
 * refreshGUI, and destroys them when the entry is removed, cleared or runs out. A count of
 * 0xFFFFFFFF marks an entry with no end.
 */
using UnityEngine;

using System;
using System.Collections.Generic;

using StringResources;
using App.Levels;
using Game;
using App.PetPlacement;
using App.Codecs;
using App.Net;

namespace App.Display
{
	public class BuffDisplay
	{
		public Transform Anchor;
		/// <summary>
		/// When true the icons run leftward, so each later entry sits 40 units further into
		/// negative x.
		/// </summary>
		public bool Mirrored;

		// 这个BuffItem状态List
		private List<TimedEntry> m_listBuff = new List<TimedEntry>();
		
		public BuffDisplay(Transform parent, bool vFromRightToLeft)
		{
			Anchor = parent;
			Mirrored = vFromRightToLeft;
		}

		// 没有buff或挂点已销毁时返回true
		public bool IsEmpty()
		{
			// The check through Equals also catches an anchor whose Unity object was destroyed, so
			// BuffListMng.Update drops displays whose owner is gone.
			return (m_listBuff.Count == 0 || Anchor == null || Anchor.Equals(null));
		}

		// 添加一个buff, count=0xFFFFFFFF代表永久
		public void AddOrRefresh(ushort id, uint count = 0xFFFFFFFF)
		{
			// Entries are unique per id: a repeated id only moves the existing entry's end through
			// SetEnd, so its widgets are reused.
			TimedEntry found = null;
			foreach (TimedEntry entry in m_listBuff)
			{
				if (entry.Id == id)
				{
					found = entry;
					break;
				}
			}

			if (found == null)
			{
				found = new TimedEntry(id, count);
				m_listBuff.Add(found);
			}
			else
			{
				found.SetEnd(count);
			}

			refreshGUI();
		}

		// 移除一个buff
		public void Remove(ushort id)
		{
			foreach (TimedEntry entry in m_listBuff)
			{
				if (entry.Id == id)
				{
					if (entry.Sprite != null)
					{
						UnityEngine.Object.Destroy(entry.Sprite.gameObject);
					}

					if (entry.Label != null)
					{
						UnityEngine.Object.Destroy(entry.Label.gameObject);
					}

					// Removing inside the foreach works only because the loop breaks right after.
					m_listBuff.Remove(entry);
					refreshGUI();
					break;
				}
			}
		}

		// 清空所有buff
		public void ClearAll()
		{
			foreach (TimedEntry entry in m_listBuff)
			{
				if (entry.Sprite != null)
				{
					UnityEngine.Object.Destroy(entry.Sprite.gameObject);
				}

				if (entry.Label != null)
				{
					UnityEngine.Object.Destroy(entry.Label.gameObject);
				}
			}
			// Unlike Tick, clearing fires no due event and leaves the display in BuffListMng's
			// list; the next Update removes it once it reports empty.
			m_listBuff.Clear();
		}

		// 更新每个buff的剩余时间
		public void Tick()
		{
			for (int i = 0, len = m_listBuff.Count; i < len; i++)
			{
				TimedEntry entry = m_listBuff[i];
				uint remaining = entry.GetRemaining();
				if (remaining == 0)
				{
					// 移除buff
					if (entry.Sprite != null)
					{
						UnityEngine.Object.Destroy(entry.Sprite.gameObject);
					}

					if (entry.Label != null)
					{
						UnityEngine.Object.Destroy(entry.Label.gameObject);
					}

					// Stepping len and i back keeps the loop on the element that slid into slot i;
					// removing index 1 of 3 revisits index 1, which now holds the old third entry.
					m_listBuff.RemoveAt(i);
					len--;
					i--;

					// do the buff due event
					processBuffDueEvent(entry);
				}
			}

			// Redrawing after removals closes the gaps, because positions come from list order.
			refreshGUI();
		}

		private void refreshGUI()
		{
			if (IsEmpty() == true)
			{
				return;
			}

			for (int i = 0, len = m_listBuff.Count; i < len; i++)
			{
				TimedEntry entry = m_listBuff[i];
				BuffData data = Singleton<TableLoader>.Instance.GetRow<BuffData>(entry.Id);
				// Widgets are built once per entry; later passes only move them and update their
				// text.
				if (entry.Sprite == null)
				{
					entry.Sprite = new GameObject(data.Name + StringTable.GetString144()).AddComponent<UISprite>();
					entry.Sprite.gameObject.layer = Anchor.gameObject.layer;
					entry.Sprite.cachedTransform.parent = Anchor;
					entry.Sprite.atlas = MonoSingleton<UIManager>.Instance.m_uiAtlas;
					entry.Sprite.spriteName = data.Title;
					entry.Sprite.cachedTransform.localScale = new Vector3(32, 32, 1);
					ColorUtil.a(entry.Sprite.gameObject);

					// A click sends a message to the BuffListMng object, with the entry itself as
					// the parameter.
					UIButtonMessage message = entry.Sprite.gameObject.AddComponent<UIButtonMessage>();
					message.target = MonoSingleton<BuffListMng>.Instance.gameObject;
					message.functionName = StringTable.GetString145();
					message.functionParam = entry;

					entry.Label = new GameObject(data.Name + StringTable.GetString146()).AddComponent<UILabel>();
					entry.Label.gameObject.layer = Anchor.gameObject.layer;
					entry.Label.cachedTransform.parent = Anchor;
					entry.Label.font = MonoSingleton<UIManager>.Instance.m_uiFont;
					entry.Label.pivot = UIWidget.WidgetPivot.Top;
					entry.Label.cachedTransform.localScale = new Vector3(16, 16, 1);
				}

				// For example, the third entry (i = 2) lands at x = 80, or -80 when mirrored, and
				// its label sits 16 units below the icon.
				float x = i * (Mirrored ? -40 : 40);
				float y = 0;
				entry.Sprite.cachedTransform.localPosition = new Vector3(x, y, 0);
				y -= 16;
				entry.Label.cachedTransform.localPosition = new Vector3(x, y, 0);

				uint remaining = entry.GetRemaining();
				if (remaining == 0xFFFFFFFF)
				{
					entry.Label.text = StringTable.GetString147();
					entry.Sprite.alpha = 1;
				}
				else
				{
					if (data.IsEnabled == true)
					{
						entry.Label.text = Singleton<LinkTextFormatter>.Instance.FormatDuration(remaining, true, true);
						// At 10 remaining and below, the icon's alpha follows GameTime.aws instead
						// of staying at 1.
						entry.Sprite.alpha = remaining > 10 ? 1 : GameTime.aws;
					}
					else
					{
						// Buffs whose data is not enabled show the raw remaining number instead of
						// a formatted duration.
						entry.Label.text = remaining.ToString() + StringTable.GetString148();
					}
				}
			}
		}

		// 处理buff到期事件
		private void processBuffDueEvent(TimedEntry entry)
		{
			// Due events are handled only while a local player exists.
			if (MonoSingleton<SceneMng>.Instance.m_localPlayer == null)
			{
				return;
			}

			Frame frame = (Frame)entry.Id;
			switch (frame)
			{
			case Frame.X:
				break;
			}
		}
	}
}

public class BuffListMng : MonoSingleton<BuffListMng>
{
	// 这个List存储BuffDisplay
	private List<App.Display.BuffDisplay> m_listBuffList = new List<App.Display.BuffDisplay>();

	/// <summary>
	/// Only the first display on this anchor is cleared, and it stays listed until Update finds it
	/// empty.
	/// </summary>
	public void clear(Transform parent)
	{
		foreach (App.Display.BuffDisplay display in m_listBuffList)
		{
			if (display.Anchor == parent)
			{
				display.ClearAll();
				break;
			}
		}
	}
	
	// 添加一个buff, count=0xFFFFFFFF代表永久
	public void addBuff(Transform parent, bool vFromRightToLeft, ushort vBuffID, uint count = 0xFFFFFFFF)
	{
		// vFromRightToLeft matters only when the display for this anchor is first created; later
		// calls keep the first direction.
		App.Display.BuffDisplay found = null;
		foreach (App.Display.BuffDisplay bl in m_listBuffList)
		{
			if (bl.Anchor == parent)
			{
				found = bl;
				break;
			}
		}

		if (found == null)
		{
			found = new App.Display.BuffDisplay(parent, vFromRightToLeft);
			m_listBuffList.Add(found);
		}
		found.AddOrRefresh(vBuffID, count);
	}

	// 移除一个buff
	public void removeBuff(Transform parent, ushort buffId)
	{
		foreach (App.Display.BuffDisplay display in m_listBuffList)
		{
			if (display.Anchor == parent)
			{
				display.Remove(buffId);
				break;
			}
		}
	}

	private void Update()
	{
		// Uses the same index rewind as BuffDisplay.Tick, so removing a display does not skip the
		// next one.
		for (int i = 0, len = m_listBuffList.Count; i < len; i++)
		{
			App.Display.BuffDisplay display = m_listBuffList[i];
			display.Tick();
			if (display.IsEmpty() == true)
			{
				// ClearAll here destroys any widgets still listed when the display counts as empty
				// only because its anchor is gone.
				display.ClearAll();
				m_listBuffList.RemoveAt(i);
				len--;
				i--;
			}
		}
	}

	private void onClickBuff(App.Display.TimedEntry entry)
	{
		BuffData data = Singleton<TableLoader>.Instance.GetRow<BuffData>(entry.Id);
		UIShow.Options.reset();
		UIShow.Options.strContent = data.StatusText;
		// Remaining time is appended only for enabled buffs: permanent ones get a fixed string,
		// and others get a formatted duration placed into a format string.
		if (data.IsEnabled == true)
		{
			uint remaining = entry.GetRemaining();
			if (remaining == 0xFFFFFFFF)
			{
				UIShow.Options.strContent += StringTable.GetString149();
			}
			else
			{
				UIShow.Options.strContent += string.Format(StringTable.GetString150(), Singleton<LinkTextFormatter>.Instance.FormatDuration(remaining, false, true));
			}
		}

		UIShow.Options.attachTarget = entry.Sprite;
		UIShow.Options.contentWidth = 250;
		UIShow.simpleShow();
	}
}
