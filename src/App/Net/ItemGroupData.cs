/*
 * Item group (drop group) table row: how the group is drawn, how many items it drops and its
 * entries.
 */
using System.Collections.Generic;

namespace App.Net
{
	public class ItemGroupData
	{
		public enum ItemGroupKind : byte
		{
		}

		public class ItemGroupEntry
		{
			public ushort itemID;
			public ushort count;
			public ushort missionID;
			public ushort weight;
		}

		public ItemGroupKind Kind;
		public ushort DropCount;
		public List<ItemGroupEntry> Entries = new List<ItemGroupEntry>();

		// BagManager.GetComposedCount 数一个物品组里各物品在背包中的数量
		public List<ItemGroupEntry> Materials
		{
			get { return Entries; }
		}
	}
}
