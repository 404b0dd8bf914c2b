/*
 * Skill row that inherits the active and passive effect lists, so CanApply can check its costs and
 * SumBonus can total its bonuses, alongside display, star and job fields.
 */
using App.Codecs;
using App.PetPlacement;
using Game;

namespace App.Net
{
	public class SkillConfig : AttributeParser
	{
		public ushort Id;
		public string Name;
		public string Title;
		public string Subtitle;
		public byte Level;
		public ushort Cost;
		public string Summary;
		public string Detail;
		public byte Rank;
		public string Icon;
		public string Flavor;
		public float Scale;
		public ushort Sort;
		public Hatch Source;
		public byte Tier;
		public Sort Grade;
		public bool IsUnlocked;
		public Band Gender;
		public byte MinStars;
		public byte MaxStars;
		public ushort Group;
		public Endpoint Effect;
		public Flags Job;
		public string Tooltip;
		public string Extra;
	}
}
