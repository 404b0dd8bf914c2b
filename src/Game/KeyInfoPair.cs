/*
 * Pairs a packed database id with a slot record in two public fields.
 */
namespace Game
{
	public class KeyInfoPair
	{
		public global::App.Codecs.PackedDbId DbId;

		public Slot Info;
	}
}
