/*
 * ItemTemplate.Grade and Star: the tables write them as bytes (TableLoader), the bag reads the grade as a Width (RoleLabels,
 * the auto-sell filter) and hands the star to calculateForgeAddition as a Weight and to the affixes as a byte. One value
 * under those types.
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

		public static implicit operator Weight(ItemGrade grade) { return (Weight)grade.value; }

		public static implicit operator byte(ItemGrade grade) { return grade.value; }
	}
}
