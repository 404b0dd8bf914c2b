/*
 * Pairs an array of ushort codes with a Unity tint color.
 */
using UnityEngine;
using App.Net;

namespace App.Codecs {
    public class ColoredText {
        public ushort[] Codes;
        public Color Tint;
    }
}
