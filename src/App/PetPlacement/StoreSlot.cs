/*
 * Holds one store slot's item ID, a PackedDbId value and a Spread value; Desire reads and writes
 * that Spread value, while age can only read it.
 */
using App.Codecs;

namespace App.PetPlacement {

    public class StoreSlot {
        /// <summary>
        ///  物品ID
        /// </summary>
        public ushort ItemId;
        /// <summary>
        /// 品质
        /// </summary>
        public PackedDbId Currency;
        /// <summary>
        /// 物品信息 
        /// </summary>
        public Spread Info;

        public Spread Desire {
            get { return Info; }
            set { Info = value; }
        }

        public Spread age {
            get { return Info; }
        }
    }
}
