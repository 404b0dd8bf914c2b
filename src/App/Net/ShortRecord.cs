/*
 * Holds five ushort fields; its mutable static DefaultLimit, 10, starts PacketDispatcher's
 * decoding.
 */
using UnityEngine;

namespace App.Net
{
    public struct ShortRecord
    {
        public static ushort DefaultLimit = 10;

        public ushort First;
        public ushort Second;
        public ushort Third;
        public ushort Fourth;
        public ushort Fifth;
    }
}
