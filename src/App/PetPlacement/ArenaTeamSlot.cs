/*
 * One slot of the arena team (EquipRecord.TeamSlots); no member is read yet.
 */
namespace App.PetPlacement
{
	public class ArenaTeamSlot
	{
	}
}
