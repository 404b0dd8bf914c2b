/*
 * ItemTemplate.Grade: the item table writes the quality as a byte (TableLoader.loadItemTable), the bag reads it as a Width
 * (BagManager: RoleLabels, the auto-sell filter, calculateForgeAddition). One value under the two types.
 */
using Game;

namespace App.PetPlacement
{
	public struct ItemGrade
	{
		byte value;

		public static implicit operator ItemGrade(byte value) { return new ItemGrade { value = value }; }

		public static implicit operator ItemGrade(Width value) { return new ItemGrade { value = (byte)value }; }

		public static implicit operator Width(ItemGrade grade) { return (Width)grade.value; }

		public static explicit operator byte(ItemGrade grade) { return grade.value; }
	}
}
