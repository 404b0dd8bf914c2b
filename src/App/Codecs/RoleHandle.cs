/*
 * Pairs a packed role id with an extra key value, holding no behavior.
 */
namespace App.Codecs
{
	public class RoleHandle
	{
		public PackedDbId RoleId;

		public Key ExtraData;
	}
}
