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
	}
}
