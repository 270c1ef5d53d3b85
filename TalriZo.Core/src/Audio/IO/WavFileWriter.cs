/*
 * Writes PCM audio to one WAV file, creating the file on the first write and fixing its path at
 * that point. Encoded input is first decoded by an Opus decoder created on first use at the output
 * format's rate and channel count; decoded data that comes back empty is skipped.
 */
using System.IO;

using NAudio.Wave;

using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

using TalriZo.Utils;

namespace TalriZo.Audio.IO
{
    using FragLabs.Audio.Codecs;

    public class WavFileWriter : IDisposable
    {
        private Stream _writer;
        private OpusDecoder _decoder;
        private readonly WaveFormat _outputFormat;

        private readonly Random _random = new Random();

        public WavFileWriter(WaveFormat outputFormat)
        {
            _outputFormat = outputFormat;
        }

        public void Write(string fullPath, ArraySegment<byte> segment)
        {
            WriteToFile(fullPath, segment);
        }

        public void WriteEncoded(string fullPath, ArraySegment<byte> encodedSegment)
        {
            if (_decoder == null)
            {
                _decoder = OpusDecoder.Create(_outputFormat.SampleRate, _outputFormat.Channels);
            }
            var decodedSegment = Decode(encodedSegment);
            if (decodedSegment.Count == 0)
            {
                return;
            }
            WriteToFile(fullPath, decodedSegment);
        }

        private ArraySegment<byte> Decode(ArraySegment<byte>? encodedSegment)
        {
            int numBytes;
            var outputBuffer = encodedSegment.HasValue
                ? _decoder.Decode(encodedSegment.Value.Array, encodedSegment.Value.Count, out numBytes)
                : _decoder.Decode(null, 0, out numBytes);
            // A zero or negative count yields an empty segment, which WriteEncoded skips.
            if (numBytes <= 0)
            {
                return new ArraySegment<byte>();
            }
            // The decoder's reported count is doubled to get the byte length; for example, 960
            // gives 1920 bytes.
            return new ArraySegment<byte>(outputBuffer, 0, numBytes * 2);
        }

        private void WriteToFile(string fullPath, ArraySegment<byte> segment)
        {
            // Later calls ignore fullPath, because the file stays open until Dispose.
            if (_writer == null)
            {
                _writer = new WaveFileWriter(fullPath, _outputFormat);
            }
            _writer.Write(segment.Array, segment.Offset, segment.Count);
        }

        [SuppressMessage("ReSharper", "ConditionIsAlwaysTrueOrFalse")]
        public void Dispose()
        {
            // Disposing the WAV writer finalizes the file, so its header sizes get written.
            _writer?.Dispose();
            _decoder?.Dispose();
        }
    }
}
