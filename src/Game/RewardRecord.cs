/*
 * Plain container holding a title string and three numeric fields.
 */
namespace Game
{
	public class RewardRecord
	{
		public string Title;
		public uint Amount;
		public ushort Count;
		public byte Rank;
	}
}
