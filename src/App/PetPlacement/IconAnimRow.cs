/*
 * Plain table row pairing a name with an alias, with no behavior.
 */
namespace App.PetPlacement
{
	public class IconAnimRow
	{
		public string Name;
		public string Alias;
	}
}
