/*
 * An item's score for its wearer, as BagManager compares a worn item with a new one: the item's
 * own CalcTotalScore for the wearer's creature (the role's partner). An empty slot (no item) scores 0.
 */
namespace Game
{
	public static class ItemScore
	{
		public static uint CalcFightForce(this ItemInstance item, EquipmentSet wearer)
		{
			return (item != null) ? item.CalcTotalScore(wearer.Wearer) : 0u;
		}
	}
}
