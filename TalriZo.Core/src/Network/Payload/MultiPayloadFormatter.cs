/*
 * Packs several small inputs into one payload of at most maxPayloadSize bytes. Each input is
 * written with a 4-byte length prefix into _payloadBuffer, and each call yields an empty segment
 * until a flush. A flush happens when the next framed input would reach the buffer's end, or when
 * the time since the last flush has reached the limit. The flush emits the accumulated bytes and
 * parks the triggering input in _remainingBuffer to open the next payload. The timeout is checked
 * only when an input arrives.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using TalriZo.Utils;
using TalriZo.Utils.Arrays;

namespace TalriZo.Network.Payload
{
    public class MultiPayloadFormatter : PayloadFormatter
    {
        private const int IntegerSize = 4;
        private const int MaxDatagramSize = ushort.MaxValue;

        private readonly Stopwatch _debugWatch = new Stopwatch();

        private readonly int _maxElapsedTimeBetweenPayloads;
        private readonly ArrayBuffer _inputBuffer;
        private readonly byte[] _payloadBuffer;
        /// <summary>
        /// Holds the framed input that triggered the last flush. _remainingBufferSize is its length
        /// including the prefix, and 0 when nothing is parked.
        /// </summary>
        private readonly byte[] _remainingBuffer;

        private readonly Stopwatch _payloadsWatch = new Stopwatch();
        /// <summary>
        /// Next write offset in _payloadBuffer, equal to the framed bytes buffered so far.
        /// </summary>
        private int _currentPayloadBufferPosition;
        private int _debugSentBytes;
        private int _debugSentPayloads;

        private bool _isInitialized;
        private int _remainingBufferSize;

        public MultiPayloadFormatter(int maxPayloadSize, int maxElapsedTimeBetweenPayloads)
        {
            // The size must exceed the 4-byte prefix and be at most MaxDatagramSize (65535).
            if (maxPayloadSize <= IntegerSize || maxPayloadSize > MaxDatagramSize)
            {
                throw new ArgumentOutOfRangeException(nameof(maxPayloadSize), maxPayloadSize, null);
            }

            _payloadBuffer = new byte[maxPayloadSize];
            _remainingBuffer = new byte[maxPayloadSize];
            _maxElapsedTimeBetweenPayloads = maxElapsedTimeBetweenPayloads;

            // byteCount plus IntegerSize equals the buffer length, so a chunk of byteCount bytes
            // with its prefix exactly fills _remainingBuffer.
            var byteCount = _payloadBuffer.Length - IntegerSize;
            _inputBuffer = new ArrayBuffer(byteCount, true);
        }

        public override IEnumerable<ArraySegment<byte>> Format(ArraySegment<byte> input)
        {
            // Format is an iterator, so the stopwatches start on the first enumeration rather than
            // on the first call.
            EnsureInitialize();

            foreach (var segment in _inputBuffer.BufferData(input))
            {
                yield return FormatInternal(segment);
            }
        }

        private void EnsureInitialize()
        {
            if (!_isInitialized)
            {
                _payloadsWatch.Start();
                _debugWatch.Start();
                _isInitialized = true;
            }
        }

        private ArraySegment<byte> FormatInternal(ArraySegment<byte> input)
        {
            MoveRemainingToBuffer();

            var segmentSize = 0;
            var data = input.Array;

            // Example with maxPayloadSize 100 and 30-byte inputs. The first two are buffered at
            // positions 0 and 34, leaving the position at 68. The third gives 68 + 30 + 4 = 102 >=
            // 100, so 68 bytes are emitted. The third input then starts the next payload, which
            // the following call resumes at position 34.
            if (ShouldFlushBuffer(input.Count))
            {
                WriteToRemaining(data, input.Count);
                segmentSize = _currentPayloadBufferPosition;
                _currentPayloadBufferPosition = 0;
                _payloadsWatch.Restart();
            }
            else
            {
                WriteToBuffer(data, input.Count);
            }

            // Calls that do not flush reach here with segmentSize 0 and yield an empty segment.
            var packet = ArrayPool.Get(segmentSize);
            Buffer.BlockCopy(_payloadBuffer, 0, packet, 0, segmentSize);
            return new ArraySegment<byte>(packet, 0, segmentSize);
        }

        private void MoveRemainingToBuffer()
        {
            if (_remainingBufferSize > 0)
            {
                Buffer.BlockCopy(_remainingBuffer, 0, _payloadBuffer, 0, _remainingBufferSize);
                _currentPayloadBufferPosition = _remainingBufferSize;
                _remainingBufferSize = 0;
            }
        }

        private void WriteToRemaining(byte[] data, int size)
        {
            _remainingBuffer.WriteIntAt(0, size);
            Buffer.BlockCopy(data, 0, _remainingBuffer, IntegerSize, size);
            _remainingBufferSize = size + IntegerSize;
        }

        private void WriteToBuffer(byte[] data, int inputLength)
        {
            _payloadBuffer.WriteIntAt(_currentPayloadBufferPosition, inputLength);
            Buffer.BlockCopy(data, 0, _payloadBuffer, _currentPayloadBufferPosition + IntegerSize, inputLength);
            _currentPayloadBufferPosition += inputLength + IntegerSize;
        }

        private bool ShouldFlushBuffer(int inputLength)
        {
            var hasTimedOut = _payloadsWatch.IsRunning && _payloadsWatch.ElapsedMilliseconds >= _maxElapsedTimeBetweenPayloads;
            var isBufferFull = _currentPayloadBufferPosition + inputLength + IntegerSize >= _payloadBuffer.Length;
            return isBufferFull || hasTimedOut;
        }

        [Conditional("DEBUG")]
        private void LogDebugInfo()
        {
            _debugSentPayloads++;
            _debugSentBytes += _currentPayloadBufferPosition;

            if (_debugWatch.ElapsedMilliseconds >= 1000)
            {
                _debugSentBytes = 0;
                _debugSentPayloads = 0;
                _debugWatch.Restart();
            }
        }
    }
}
