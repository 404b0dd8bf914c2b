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
    }

    public class PlacementGroup
    {
        public ushort GroupId;
        public List<PetPlacement2> Placements = new List<PetPlacement2>();
    }
}
