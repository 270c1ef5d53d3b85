/*
 * Pools byte arrays in fixed-size buckets, each a concurrent stack keyed by its size. Get takes
 * from the smallest bucket that fits, and Return files a buffer under the largest bucket it can
 * fill. Bucket sizes are kept in both sort orders to drive those two searches. Requests larger
 * than every bucket size get plain new arrays.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

namespace TalriZo.Utils.Arrays {
    public class ArrayPoolImpl : IArrayPool {
        /// <summary>
        /// Return stops pushing once a bucket already holds more than this many arrays, so a bucket
        /// holds at most one more than this.
        /// </summary>
        private const int MaxStackLength = 20;

        private readonly Dictionary<int, Bucket> _buckets = new Dictionary<int, Bucket>();
        private readonly int[] _orderedBucketSizes;
        private readonly int[] _reverseOrderedBucketSizes;

        public ArrayPoolImpl(IEnumerable<int> bucketSizes) {
            foreach (var bucketSize in bucketSizes) {
                _buckets[bucketSize] = new Bucket(bucketSize);
            }
            _orderedBucketSizes = _buckets.Select(t => t.Key).OrderBy(t => t).ToArray();
            _reverseOrderedBucketSizes = _orderedBucketSizes.Reverse().ToArray();
        }

        public byte[] Get(int minSize) {
            var bucket = FindBucket(minSize);
            if (bucket == null) {
                return new byte[minSize];
            }
            // A popped array has the bucket's size, so it can be longer than minSize; with sizes
            // {1024, 4096}, Get(2000) may return 4096 bytes.
            var result = bucket.Pop();
            if (result != null) {
                return result;
            }
            for (var i = 0; i < 5; i++) { // Pre-warm the pool by creating more buffers than needed
                bucket.Push(new byte[bucket.BucketSize]);
            }
            
            // On a miss the caller gets an exact-size array, while the bucket now holds five
            // bucket-sized arrays for later calls.
            return new byte[minSize];
        }

        public void Return(byte[] buffer) {
            // Buffers shorter than the smallest bucket are dropped, since any bucket would later
            // hand them out as too short.
            if (buffer.Length < _orderedBucketSizes[0]) {
                return;
            }
            // Filing under the largest size not above the length keeps every array at least as
            // long as its bucket; a 3000-byte buffer goes to the 1024 bucket.
            var bucket = FindRecipient(buffer.Length);
            if (bucket == null || bucket.ArrayCount > MaxStackLength) {
                return;
            }
            bucket.Push(buffer);
        }

        public byte[] Replace(byte[] old, int newSize) {
            Return(old);
            return Get(newSize);
        }

        private Bucket FindBucket(int minSize) {
            foreach (var bucketSize in _orderedBucketSizes) {
                if (bucketSize >= minSize) {
                    return _buckets[bucketSize];
                }
            }
            return null;
        }

        private Bucket FindRecipient(int arrayLength) {
            foreach (var bucketSize in _reverseOrderedBucketSizes) {
                if (arrayLength >= bucketSize) {
                    return _buckets[bucketSize];
                }
            }
            return null;
        }

        private class Bucket {
            public int BucketSize { get; }
            public int ArrayCount => _stack.Count;

            private readonly ConcurrentStack<byte[]> _stack = new ConcurrentStack<byte[]>();

            public Bucket(int bucketSize) {
                BucketSize = bucketSize;
            }

            public void Push(byte[] array) {
                // Pushing the same array twice would let two callers pop it; Contains scans the
                // whole stack.
                if (_stack.Contains(array)) {
                    return;
                }
                _stack.Push(array);
            }

            public byte[] Pop() {
                byte[] result;
                _stack.TryPop(out result);
                return result;
            }
        }
    }
}
