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

		public byte MinLevel
		{
			get { return Level; }
			set { Level = value; }
		}

		public byte MaxLevel
		{
			get { return Grade; }
			set { Grade = value; }
		}

		public byte level
		{
			get { return Level; }
		}

		public byte m_gemType
		{
			get { return Grade; }
		}
	}
}
