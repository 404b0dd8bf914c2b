/*
 * Item synthesis recipe row: the material items (id and count) that make the item.
 */
using System.Collections.Generic;
using App.Net;

namespace Game
{
	public class ItemComposition
	{
		public List<ItemGroupData.ItemGroupEntry> Materials = new List<ItemGroupData.ItemGroupEntry>();
	}
}
