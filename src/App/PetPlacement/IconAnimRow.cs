/*
 * Plain table row pairing a name with an alias, with no behavior.
 */
namespace App.PetPlacement
{
	public class IconAnimRow
	{
		public string Name;
		public string Alias;

		public string AtlasName
		{
			get { return Name; }
			set { Name = value; }
		}

		public string SpriteName
		{
			get { return Alias; }
			set { Alias = value; }
		}

		public string a
		{
			get { return Alias; }
		}

		public string text
		{
			get { return Alias; }
		}
	}
}
