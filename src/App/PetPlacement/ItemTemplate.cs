/*
 * Item table row with display, trade, price, level and slot fields, plus the effect lists
 * inherited from AttributeParser; nothing here is computed.
 */
using App.Codecs;
using Game;

namespace App.PetPlacement
{
	public class ItemTemplate : AttributeParser
	{
		public ushort Slot;
		public string Name;
		public ushort Grade;
		public string Icon;
		public Stage Category;
		public Width Material;
		public Depth Faction;
		public bool IsLocked;
		public Sort Rarity;
		public bool IsTradable;
		public ushort Level;
		public Weight Element;
		public Flags Job;
		public Pad Stat;
		/// <summary>
		/// Price and SellPrice are separate fields, and neither is derived from the other.
		/// </summary>
		public uint Price;
		public ushort MaxLevel;
		public Layer Set;
		public ushort Sockets;
		public Group Effect;
		public string Description;
		public uint SellPrice;
		public ushort Durability;
		public byte Tier;
		public byte Weight;
		public byte Slots;
		public byte Flags;
		public ushort Requirement;
		public byte Stack;
		public ushort Sort;
	}
}
