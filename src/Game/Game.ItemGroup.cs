/*
 * Pairs a name with a list of item instances; Items starts null.
 */
using System.Collections.Generic;

namespace Game
{
	public class ItemGroup
	{
		public List<ItemInstance> Items;
		public string Name = string.Empty;
	}
}
