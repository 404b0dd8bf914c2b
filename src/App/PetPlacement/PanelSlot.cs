namespace App.PetPlacement {

    public class PanelSlot {

        /// <summary>
        /// 物品的 ID
        /// </summary>
        public int Count;

        public UIPanel Panel;
    }
}
