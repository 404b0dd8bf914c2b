/*
 * One affix on an item instance: the affix row (ItemEffect, the affix table's AffixConfig) id and its level.
 */
namespace Game
{
	public class Affix
	{
		public ushort Id;
		public byte Level;
	}
}
