/*
 * Plain data holder that pairs a ushort index with a UISprite icon.
 */
using UnityEngine;

namespace Game
{
    public class SpriteHolder
    {
        public ushort Index;
        public UISprite Icon;
    }
}
