/*
 * Splits lists into chunks and averages long values.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ZalvoNia.Extensions
{
    public static class IEnumerableExtensions
    {
        public static IEnumerable<List<T>> SplitList<T>(this List<T> items, int noOfChunks)
        {
            // Chunk size is rounded up, so fewer chunks than requested can come back: 10 items
            // into 3 gives 4, 4, 2, and 5 items into 4 gives 2, 2, 1. An empty list yields
            // nothing.
            int chunkSize = (int)Math.Ceiling((double)items.Count / noOfChunks);
            for (int i = 0; i < items.Count; i += chunkSize)
            {
                yield return items.GetRange(i, Math.Min(chunkSize, items.Count - i));
            }
        }

        public static long AverageSafe(this IEnumerable<long> longs)
        {
            // Each item is divided by the count before summing, using integer arithmetic, and the
            // remainders are summed and divided at the end, so [1, 1, 1] gives 1 and [1, 2] gives
            // 1. An empty sequence returns 0 without dividing, and the sequence is enumerated
            // twice.
            long count = longs.Count();
            long average = 0;
            long remainder = 0;

            foreach (long item in longs) {
                average += item / count;
                remainder += item % count;
            }

            return count == 0 ? 0 : average + remainder / count;
        }
    }
}
