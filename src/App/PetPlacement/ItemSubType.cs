/*
 * ItemTemplate.subType: the bag filter compares it with a sex (UIModuleManager's SubTypeFilter), the stash's tip hands it to
 * GetEquippedDescription as the part (UIStash). Both values under the one name.
 */
using App.Codecs;
using Game;

namespace App.PetPlacement
{
	public struct ItemSubType
	{
		public readonly Pad Sex;
		public readonly Group Part;

		public ItemSubType(Pad sex, Group part)
		{
			Sex = sex;
			Part = part;
		}

		public static implicit operator Group(ItemSubType subType) { return subType.Part; }

		public static bool operator ==(ItemSubType subType, Pad sex) { return subType.Sex == sex; }

		public static bool operator !=(ItemSubType subType, Pad sex) { return subType.Sex != sex; }

		public override bool Equals(object obj) { return obj is ItemSubType && ((ItemSubType)obj).Sex == Sex; }

		public override int GetHashCode() { return (int)Sex; }
	}
}
