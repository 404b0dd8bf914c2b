/*
 * Effect-carrying row that adds only a level byte and a grade byte.
 */
using App.PetPlacement;

namespace App.Net
{
	public class GemData : AttributeParser
	{
		public byte Level;
		public byte Grade;
	}
}
