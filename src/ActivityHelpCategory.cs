/*
 * Plain data: a category id and its help entries, each holding contName and content; every string
 * and the list start empty, never null.
 */
using System;
using System.Collections.Generic;

// 帮助分类：id 与其下的帮助条目
public class ActivityHelpCategory
{
	public class ActivityHelpContent
	{
		public string contName = string.Empty;
		public string content = string.Empty;
	}

	public string id = string.Empty;
	public List<ActivityHelpContent> content = new List<ActivityHelpContent>();
}
