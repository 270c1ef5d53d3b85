/*
 * Encodes raw audio to Opus by re-buffering incoming chunks into 20 ms frame-sized pieces through
 * an ArrayBuffer and encoding each piece into one output segment. The piece buffers come from a
 * private pool sized to one frame, while the input array goes back to the shared pool.
 */
namespace TalriZo.Audio.Encoder
{
    using System;
    using System.Collections.Generic;
    using TalriZo.Utils.Arrays;

    using FragLabs.Audio.Codecs;

    public class OpusEncoderAdaptor : IEncoder
    {
        private readonly OpusEncoder _opusEncoder;
        private readonly ArrayBuffer _arrayBuffer;
        private readonly IArrayPool _customArrayPool;

        public OpusEncoderAdaptor(OpusEncoder opusEncoder)
        {
            _opusEncoder = opusEncoder ?? throw new ArgumentNullException(nameof(opusEncoder));

            _customArrayPool = new ArrayPoolFactory().Create(new[] { GetInputLength() });
            _arrayBuffer = new ArrayBuffer(GetInputLength(), false, _customArrayPool);
        }

        public IEnumerable<ArraySegment<byte>> Encode(ArraySegment<byte> input)
        {
            // This method is an iterator, so nothing is buffered or encoded until the result is
            // enumerated, and the input array is returned only after enumeration completes.
            var bufferedData = _arrayBuffer.BufferData(input);
            foreach (var segment in bufferedData)
            {
                var outputBuffer = _opusEncoder.Encode(segment.Array, segment.Count, out var length);
                // Each piece's array goes back to the private pool right after encoding, because
                // the encoder returns its own output buffer.
                _customArrayPool.Return(segment.Array);
                yield return new ArraySegment<byte>(outputBuffer, 0, length);
            }

            ArrayPool.Return(input.Array);
        }

        public void Dispose()
        {
            _opusEncoder?.Dispose();
        }

        private int GetInputLength()
        {
            var frameSize = GetFrameSize();
            return _opusEncoder.FrameByteCount(frameSize);
        }

        /// <summary>
        /// Example: at 48000 Hz, 48 samples per ms × 20 ms = 960 samples per frame.
        /// </summary>
        private int GetFrameSize()
        {
            const int frameDurationMs = 20;
            var samplesPerMs = _opusEncoder.InputSamplingRate / 1000;
            return frameDurationMs * samplesPerMs;
        }
    }
}
