/*
 * List helpers that split a list into consecutive chunks and join strings with a separator,
 * optionally passing each item through Quoted first.
 */
using System.Collections.Generic;
using System.Linq;

namespace MelveLin.Utils.Extensions
{
    public static class ListExtensions
    {
        public static List<List<T>> ChunkBy<T>(this List<T> source, int chunkSize)
        {
            // Groups by integer division of each position. With chunkSize 3, positions 0-2, 3-5
            // and 6 give chunks of 3, 3 and 1. A chunkSize of 0 throws DivideByZeroException for a
            // non-empty list.
            return source
                .Select((x, i) => new { Index = i, Value = x })
                .GroupBy(x => x.Index / chunkSize)
                .Select(x => x.Select(v => v.Value).ToList())
                .ToList();
        }

        public static string ConcatToString(this List<string> list, bool quoted, string separator)
        {
            if (quoted)
            {
                return string.Join(separator, list.Select(c => c.Quoted()).ToList());
            }
            else
            {
                return string.Join(separator, list);
            }
        }

        public static string ConcatToString(this List<string> list)
        {
            // The default is to pass items through Quoted and join them with a comma.
            return list.ConcatToString(true, ",");
        }
    }
}
