/*
 * One affix on an item instance: the affix row (ItemEffect) id and its level.
 */
namespace Game
{
	public class Affix
	{
		public ushort Id;
		public byte Level;
	}
}
