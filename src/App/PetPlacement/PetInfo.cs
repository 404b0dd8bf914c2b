/*
 * Stores pet placement records as plain public fields: each holds model, item and level IDs plus a
 * Unity position, with read-only properties exposing three of them.
 */
using System.Collections.Generic;
using UnityEngine;

namespace App.PetPlacement
{
    public class PetPlacement2
    {
        public ushort ModelId;
        public ushort ItemId;
        public ushort Level;
        public Vector3 Position;

        // 场景ID、NPC ID 与目标位置
        public ushort a
        {
            get { return ItemId; }
        }

        public ushort B
        {
            get { return Level; }
        }

        public Vector3 ali
        {
            get { return Position; }
        }
    }

    public class PlacementGroup
    {
        public ushort GroupId;
        /// <summary>
        /// Created empty, so placements can be added without a null check.
        /// </summary>
        public List<PetPlacement2> Placements = new List<PetPlacement2>();
    }
}
