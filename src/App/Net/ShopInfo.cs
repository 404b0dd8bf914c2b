/*
 * Shop row holding a title plus id, entry and value lists, each starting empty.
 */
using System.Collections.Generic;

namespace App.Net
{
	public class ShopInfo
	{
		public string Title;
		public List<ushort> Ids = new List<ushort>();
		public List<Priority2> Entries = new List<Priority2>();
		public List<uint> Values = new List<uint>();

		// 表格读入的名字与界面读取的名字指向同一份数据
		public string Name
		{
			get { return Title; }
			set { Title = value; }
		}

		public List<ushort> ItemIds
		{
			get { return Ids; }
		}

		public List<Priority2> Currencies
		{
			get { return Entries; }
		}

		public List<uint> Prices
		{
			get { return Values; }
		}

		public string A
		{
			get { return Title; }
		}

		public List<ushort> apq
		{
			get { return Ids; }
		}

		public List<Priority2> apr
		{
			get { return Entries; }
		}

		public List<uint> aps
		{
			get { return Values; }
		}
	}
}
