/*
 * ItemTemplate.Category: the card and fashion tables write the item's part (a Group) under this name, the bag and the forge
 * screens read the item's type (a Stage) under it. Assigning stores the part; reading gives the type, compared with a Stage
 * or cast to byte (BagManager.CategoryLabels).
 */
using Game;

namespace App.PetPlacement
{
	public struct ItemCategory
	{
		public readonly Stage Type;
		public readonly Group Part;

		public ItemCategory(Stage type, Group part)
		{
			Type = type;
			Part = part;
		}

		public static implicit operator ItemCategory(Group part) { return new ItemCategory(Stage.None, part); }

		public static explicit operator byte(ItemCategory category) { return (byte)category.Type; }

		public static bool operator ==(ItemCategory category, Stage type) { return category.Type == type; }

		public static bool operator !=(ItemCategory category, Stage type) { return category.Type != type; }

		public override bool Equals(object obj) { return obj is ItemCategory && ((ItemCategory)obj).Type == Type; }

		public override int GetHashCode() { return (int)Type; }
	}
}
