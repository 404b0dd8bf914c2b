/*
 * One arena battle record: who attacked whom, whether this role attacked and won, the defender's
 * level and when it happened.
 */
using App.Codecs;

namespace App.PetPlacement
{
	public class PowerRecord
	{
		public PackedDbId attackedRoleIdx;
		public string attackedName;
		public byte isAttacker;
		public PackedDbId attackRoleIdx;
		public string attackName;
		public byte isWin;
		public byte attackedLevel;
		public uint timeBetween;
	}
}
