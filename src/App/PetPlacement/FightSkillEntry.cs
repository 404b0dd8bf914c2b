/*
 * One skill slot of a skill list: the skill's id and whether it is learned. The network decoder
 * fills it as titleIdx/isOpen, the fight and guide code read the id under several names.
 */
namespace App.PetPlacement
{
	public class FightSkillEntry
	{
		public ushort id;
		public bool bLearned;

		public ushort titleIdx
		{
			get { return id; }
			set { id = value; }
		}

		public bool isOpen
		{
			get { return bLearned; }
			set { bLearned = value; }
		}

		public ushort SkillId
		{
			get { return id; }
		}

		public ushort skillID
		{
			get { return id; }
		}

		public ushort type
		{
			get { return id; }
		}

		public ushort A
		{
			get { return id; }
		}
	}
}
