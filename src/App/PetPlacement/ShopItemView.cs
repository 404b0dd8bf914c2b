using UnityEngine;

namespace App.PetPlacement {

    public class ShopItemView {

        /// <summary>
        /// 起初的动画物体
        /// </summary>
        public Mover Motion;

        public Transform Anchor;

        public UISprite Icon;
        /// <summary>
        /// 货币的显示数值
        /// </summary>
        public UILabel Title;
        /// <summary>
        /// 采集静态
        /// </summary>
        public float Width;

        /// <summary>
        /// 采集动画
        /// </summary>
        public float Height;
        /// <summary>
        /// 选中缩放
        /// </summary>
        public float Spacing;

        public float Duration;
    }
}
