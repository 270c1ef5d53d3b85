/*
 * Extension methods for changing collections in bulk (add, remove, replace), testing whether a
 * collection is empty, pairing elements with their positions or appending one element, and taking
 * the median of integer collections. Set clears the collection and then reuses AddRange,
 * IsNotEmpty reuses IsEmpty, and both Median overloads use IsEmpty to reject empty input. Every
 * method checks its main argument for null, but ConcatOne only does so once enumeration starts.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace TalriZo.Common
{
    public static class CollectionExtensions
    {
        /// <summary>
        /// Adds the items one at a time, in enumeration order, through the collection's own Add, so
        /// a set keeps only one of any duplicates. If enumeration throws partway, the items already
        /// added stay.
        /// </summary>
        public static void AddRange<T>(this ICollection<T> self, IEnumerable<T> items)
        {
            if (self == null)
            {
                throw new ArgumentNullException(nameof(self));
            }

            if (items == null)
            {
                throw new ArgumentNullException(nameof(items));
            }

            foreach (var item in items)
            {
                self.Add(item);
            }
        }

        // Alternative to original AddRange which takes enumerable
        public static void AddRange<T>(this ICollection<T> self, params T[] items)
        {
            if (self == null)
            {
                throw new ArgumentNullException(nameof(self));
            }

            foreach (var item in items)
            {
                self.Add(item);
            }
        }

        /// <summary>
        /// Calls Remove once per item, so each entry removes at most one matching element and
        /// absent entries are ignored. For example, removing {2} from the list {2, 2} leaves {2}.
        /// </summary>
        public static void RemoveRange<T>(this ICollection<T> self, IEnumerable<T> items)
        {
            if (self == null)
            {
                throw new ArgumentNullException(nameof(self));
            }

            if (items == null)
            {
                throw new ArgumentNullException(nameof(items));
            }

            foreach (var item in items)
            {
                self.Remove(item);
            }
        }

        public static void RemoveRange<T>(this ICollection<T> self, params T[] items)
        {
            if (self == null)
            {
                throw new ArgumentNullException(nameof(self));
            }

            foreach (var item in items)
            {
                self.Remove(item);
            }
        }

        /// <summary>
        /// Clear runs before newItems is enumerated, so newItems must not be a lazy query over
        /// self, or it would read the emptied collection. If enumeration throws, self is left
        /// partly filled.
        /// </summary>
        public static void Set<T>(this ICollection<T> self, IEnumerable<T> newItems)
        {
            if (self == null)
            {
                throw new ArgumentNullException(nameof(self));
            }

            if (newItems == null)
            {
                throw new ArgumentNullException(nameof(newItems));
            }

            self.Clear();
            self.AddRange(newItems);
        }

        public static void Set<T>(this ICollection<T> self, params T[] newItems)
        {
            if (self == null)
            {
                throw new ArgumentNullException(nameof(self));
            }

            self.Clear();
            self.AddRange(newItems);
        }

        public static bool IsNotEmpty<T>(this IReadOnlyCollection<T> self)
        {
            if (self == null)
            {
                throw new ArgumentNullException(nameof(self));
            }

            return !self.IsEmpty();
        }

        /// <summary>
        /// Relies only on Count, so nothing is enumerated.
        /// </summary>
        public static bool IsEmpty<T>(this IReadOnlyCollection<T> self)
        {
            if (self == null)
            {
                throw new ArgumentNullException(nameof(self));
            }

            return self.Count == 0;
        }

        /// <summary>
        /// Pairs each value with its zero-based position, with the value as Key and the position as
        /// Value: "a", "b" gives (a, 0), (b, 1). The null check runs at the call, while the pairing
        /// runs lazily.
        /// </summary>
        public static IEnumerable<KeyValuePair<T, int>> SelectIndex<T>(this IEnumerable<T> source)
        {
            if (source == null)
            {
                throw new ArgumentNullException(nameof(source));
            }

            return source.Select((value, index) => new KeyValuePair<T, int>(value, index));
        }

        /// <summary>
        /// Because this is an iterator, the null check runs on the first MoveNext and not when the
        /// method is called.
        /// </summary>
        public static IEnumerable<T> ConcatOne<T>(this IEnumerable<T> self, T one)
        {
            if (self == null)
            {
                throw new ArgumentNullException(nameof(self));
            }

            foreach (var t in self)
            {
                yield return t;
            }

            yield return one;
        }

        public static double Median(this IReadOnlyCollection<long> self)
        {
            if (self == null)
            {
                throw new ArgumentNullException(nameof(self));
            }

            if (self.IsEmpty())
            {
                throw new InvalidOperationException("Need values to calculate the median.");
            }

            // Sorts a copy, so the caller's collection is left unchanged.
            var sortedValues = self.OrderBy(t => t).ToArray();
            // Even count: the two middle values are averaged. For {1, 3, 5, 7}, index is 1, giving
            // (3 + 5) / 2 = 4. Dividing by 2d keeps halves, so {1, 2} gives 1.5.
            if (sortedValues.Length % 2 == 0)
            {
                var index = sortedValues.Length / 2 - 1;
                var x = sortedValues[index];
                var y = sortedValues[index + 1];
                return (x + y) / 2d;
            }

            // Odd count: for {4, 1, 9}, the sorted array is {1, 4, 9}, floor(3 / 2) = 1, and the
            // result is 4.
            var middleIndex = (int)Math.Floor(sortedValues.Length / 2d);
            return sortedValues[middleIndex];
        }

        /// <summary>
        /// Same steps as the long overload, applied to int values.
        /// </summary>
        public static double Median(this IReadOnlyCollection<int> self)
        {
            if (self == null)
            {
                throw new ArgumentNullException(nameof(self));
            }

            if (self.IsEmpty())
            {
                throw new InvalidOperationException("Need values to calculate the median.");
            }

            var sortedValues = self.OrderBy(t => t).ToArray();
            if (sortedValues.Length % 2 == 0)
            {
                var index = sortedValues.Length / 2 - 1;
                var x = sortedValues[index];
                var y = sortedValues[index + 1];
                return (x + y) / 2d;
            }

            var middleIndex = (int)Math.Floor(sortedValues.Length / 2d);
            return sortedValues[middleIndex];
        }
    }
}
