/*
 * Holds item ids in tier-indexed lists and reads them highest tier first, walking indexes 11 down
 * to 3, so Buckets needs non-null lists at least up to index 11; lower indexes are never read.
 */
using System.Collections.Generic;

namespace App.Codecs {
    public class ItemBuckets {
        public List<ushort>[] Buckets;

        public int GetTotalCount() {
            int total = 0;
            for (int tier = 11; tier > 2; --tier)
                total += Buckets[tier].Count;
            return total;
        }

        public Bucket2 GetHighestTier() {
            for (int tier = 11; tier > 2; --tier) {
                if (Buckets[tier].Count > 0)
                    return (Bucket2)tier;
            }

            return Bucket2.A;
        }

        public ushort GetFirstItemId() {
            for (int tier = 11; tier > 2; --tier) {
                if (Buckets[tier].Count > 0)
                    return Buckets[tier][0];
            }

            return 0;
        }

        /// <summary>
        /// Treats the tiers as one flat list, highest tier first: with 2 items at tier 11 and 3 at
        /// tier 10, index 3 yields Buckets[10][1]. Indexes past the end give 0 and Bucket2.A.
        /// </summary>
        public void GetItemAt(int index, out ushort itemId, out Bucket2 tierKind) {
            int passed = 0;
            for (int tier = 11; tier > 2; --tier) {
                int count = Buckets[tier].Count;
                if (index < passed + count) {
                    itemId = Buckets[tier][index - passed];
                    tierKind = (Bucket2)tier;
                    return;
                }

                passed += count;
            }

            itemId = 0;
            tierKind = Bucket2.A;
        }
    }
}
