/*
 * Groups the parts of one pop-up menu button (root, anchor, background, label and click message)
 * so it can be reused.
 */
using UnityEngine;

namespace App.Display
{
    public class MenuEntry
    {
        public GameObject Root;
        public Transform Anchor;
        public UISlicedSprite Background;
        public UILabel Label;
        public UIButtonMessage ButtonMessage;
        // 引导箭头指向的图：菜单项的底图
        public UISprite iconSprite { get { return Background; } }
    }
}
