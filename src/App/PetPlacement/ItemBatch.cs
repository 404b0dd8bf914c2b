namespace App.PetPlacement {

    using System.Collections.Generic;
    using App.Codecs;

    /// <summary>
    /// 收购 信息（战利品收购返回的信息）
    /// </summary>
    public class ItemBatch {
        /// <summary>
        /// 物品品质
        /// </summary>
        public PackedDbId Selected;
        /// <summary>
        /// 物品只存ID
        /// 因为城市不变客户端保存贸易城市中的数据即可
        /// </summary>
        public List<PackedDbId> Items = new List<PackedDbId>();

        public void Reset() {
            Selected = 0;
            Items.Clear();
        }
    }
}
