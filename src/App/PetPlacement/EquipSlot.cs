/*
 * Plain data for one equipment slot: item ID, slot object and slot index.
 */
using UnityEngine;

namespace App.PetPlacement
{
    public class EquipSlot
    {
        public ushort ItemId;
        public GameObject SlotObject;
        public byte SlotIndex;
    }
}
