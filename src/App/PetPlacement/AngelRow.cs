/*
 * Buff-carrying table row with cost, rank, slot and its own Endpoint.
 */
using App.Net;

namespace App.PetPlacement
{
	public class AngelRow : AttributeParser
	{
		public string Label;
		public ushort Cost;
		public ushort Rank;
		public ushort Slot;
		public string Note;
		public Endpoint Setting = new Endpoint();
	}
}
