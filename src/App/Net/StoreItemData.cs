/*
 * Flat store item row of id, category, quality, price, stock, limit and display fields, with no
 * logic.
 */
using App.PetPlacement;

namespace App.Net
{
	public class StoreItemData
	{
		public ushort Id;
		public ushort Type;
		public Stride Category;
		public ushort Level;
		public Priority2 Quality;
		public uint Price;
		public uint Stock;
		public uint Limit;
		public string Name;
		public ushort Group;
		public string Icon;
		public bool IsHidden;
		public bool IsStackable;
		public byte Rank;
		public ushort Sort;
		public ushort Weight;
	}
}
