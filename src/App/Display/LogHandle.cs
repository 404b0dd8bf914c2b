/*
 * Holds only an owner's PackedDbId, with no behaviour of its own.
 */
using App.Codecs;

namespace App.Display
{
    public class LogHandle
    {
        public PackedDbId Owner;
    }
}
