/*
 * Pairs an NPC's spawn data with its optional live Npc component and the last time it was in
 * sight.
 */
using UnityEngine;
using App.PetPlacement;

namespace App.Codecs
{
	public class NpcEntry
	{
		public void SetState(Tap A)
		{
			// An unchanged state skips the refresh.
			if (this.SpawnData.State != A)
			{
				this.SpawnData.State = A;
				if (this.NpcComponent != null)
				{
					this.NpcComponent.refreshNpcInfo();
				}
			}
		}

		public NpcInfo SpawnData;

		public Npc NpcComponent;

		public uint LastActiveTime;
	}
}
