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
    }
}
