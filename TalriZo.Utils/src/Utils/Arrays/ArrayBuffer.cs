using System;
using System.Collections.Generic;

namespace TalriZo.Utils.Arrays {
    /// <summary>
    /// Re-chunks incoming data into segments of byteCount bytes, each copied to the start of an
    /// array from the pool. With allowPartialChunks, every input is cut into chunks of at most
    /// byteCount and nothing is held back; without it, only full chunks come out and the rest waits
    /// for the next input.
    /// </summary>
    public class ArrayBuffer {
        private readonly int _byteCount;
        private readonly bool _allowPartialChunks;
        private readonly IArrayPool _pool;
        private byte[] _pending;
        private int _pendingCount;

        public ArrayBuffer(int byteCount, bool allowPartialChunks) : this(byteCount, allowPartialChunks, ArrayPool.Shared) {
        }

        public ArrayBuffer(int byteCount, bool allowPartialChunks, IArrayPool pool) {
            if (byteCount <= 0) throw new ArgumentOutOfRangeException(nameof(byteCount), byteCount, null);

            _byteCount = byteCount;
            _allowPartialChunks = allowPartialChunks;
            _pool = pool ?? throw new ArgumentNullException(nameof(pool));
        }

        public IEnumerable<ArraySegment<byte>> BufferData(ArraySegment<byte> input) {
            var offset = input.Offset;
            var end = input.Offset + input.Count;
            while (offset < end) {
                if (_pending == null) {
                    _pending = _pool.Get(_byteCount);
                    _pendingCount = 0;
                }

                var length = Math.Min(_byteCount - _pendingCount, end - offset);
                Buffer.BlockCopy(input.Array, offset, _pending, _pendingCount, length);
                _pendingCount += length;
                offset += length;

                if (_allowPartialChunks || _pendingCount == _byteCount) {
                    // The array now belongs to the consumer.
                    var chunk = new ArraySegment<byte>(_pending, 0, _pendingCount);
                    _pending = null;
                    yield return chunk;
                }
            }
        }
    }
}
