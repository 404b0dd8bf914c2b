using App.Codecs;

namespace App.PetPlacement {

    public class PriceInfo {

        /// <summary>
        /// 装备物品ID
        /// </summary>
        public PackedDbId Cost;
        /// <summary>
        /// 供求方式
        /// </summary>
        public Mode2 Discount;
    }
}
