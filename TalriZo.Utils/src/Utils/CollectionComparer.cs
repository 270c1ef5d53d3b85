/*
 * Equality comparer that treats two collections as equal when they hold equal elements in the same
 * order; null arguments throw instead of being compared.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace TalriZo.Utils
{
    public class CollectionComparer<T> : IEqualityComparer<IReadOnlyCollection<T>>
    {
        public bool Equals(IReadOnlyCollection<T> x, IReadOnlyCollection<T> y)
        {
            if (x == null)
            {
                throw new ArgumentNullException(nameof(x));
            }

            if (y == null)
            {
                throw new ArgumentNullException(nameof(y));
            }

            // Order matters here while the hash ignores it. That is consistent, because equal
            // sequences still produce equal hashes.
            return x.SequenceEqual(y);
        }

        public int GetHashCode(IReadOnlyCollection<T> collection)
        {
            if (collection == null)
            {
                throw new ArgumentNullException(nameof(collection));
            }
            
            var result = 0;

            foreach (var element in collection)
            {
                // XOR ignores order, so reordered collections hash alike; duplicate pairs cancel
                // out, and a null element hashes as 0.
                result = result ^ EqualityComparer<T>.Default.GetHashCode(element);
            }

            return result;
        }
    }
}
