/*
 * Item box row with a category, a capacity and a list of entries, each holding an item id, count,
 * mission id and weight.
 */
using System.Collections.Generic;

namespace App.Net
{
	public class ItemBox
	{
		public ItemCategory Category;
		public int Capacity;
		public List<ItemRequirement> Items = new List<ItemRequirement>();

		public class ItemRequirement
		{
			public ushort itemID;
			public ushort count;
			public ushort missionID;
			public ushort weight;
		}

		public enum ItemCategory
		{
			eNormal = 0,
			eWeight = 1,
			eCollect = 9,
		}
	}
}
