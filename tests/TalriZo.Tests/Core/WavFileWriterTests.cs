/*
 * Tests WavFileWriter on its own, in a temporary folder made for each test instance. Each test
 * writes either plain PCM segments or Opus packets. It then reads the file back with NAudio's
 * WaveFileReader and checks the header format and the data bytes. xUnit builds a new instance for
 * each test, and Dispose deletes that folder and everything in it.
 */
using System;
using System.IO;
using System.Linq;
using FragLabs.Audio.Codecs;
using FragLabs.Audio.Codecs.Opus;
using NAudio.Wave;
using TalriZo.Audio.IO;
using Xunit;

namespace TalriZo.Tests.Core
{
    /// <summary>
    /// WavFileWriter directly: GlobalFileWriter.Stop opens the output folder with Process.Start,
    /// which throws off Windows.
    /// </summary>
    public sealed class WavFileWriterTests : IDisposable
    {
        /// <summary>
        /// The "N" format gives a GUID of hex digits only, so each instance gets a new folder name
        /// with no separators.
        /// </summary>
        private readonly string _folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"))).FullName;

        public void Dispose() => Directory.Delete(_folder, true);

        /// <summary>
        /// Checks the header format first, then reads the whole data chunk. A short Read fails the
        /// test instead of handing back truncated data.
        /// </summary>
        private static byte[] Read(string path, WaveFormat expectedFormat)
        {
            using (var reader = new WaveFileReader(path))
            {
                Assert.Equal(expectedFormat, reader.WaveFormat);
                var data = new byte[reader.Length];
                Assert.Equal(data.Length, reader.Read(data, 0, data.Length));
                return data;
            }
        }

        [Fact]
        public void WritesPcmSegmentsToTheFileOfTheFirstWrite()
        {
            var format = new WaveFormat(44100, 16, 1);
            var pcm = Enumerable.Range(0, 1000).Select(i => (byte)i).ToArray();
            var path = Path.Combine(_folder, "plain.wav");
            // The file is read only after this using block has disposed the writer.
            using (var writer = new WavFileWriter(format))
            {
                writer.Write(path, new ArraySegment<byte>(pcm, 0, 600));
                // Bytes 600 to 999 are written with a different path. The test expects them to be
                // appended to plain.wav, and expects ignored.wav never to be created.
                writer.Write(Path.Combine(_folder, "ignored.wav"), new ArraySegment<byte>(pcm, 600, 400));
            }

            // All 1000 bytes, 600 plus 400, must come back in their original order.
            Assert.Equal(pcm, Read(path, format));
            Assert.False(File.Exists(Path.Combine(_folder, "ignored.wav")));
        }

        [Fact]
        public void WritesOpusPacketsDecodedTo16BitPcm()
        {
            // This must match what the decoded output holds: 48 kHz, 16-bit stereo, the same rate
            // and channel count given to the encoder.
            var format = new WaveFormat(48000, 16, 2);
            var path = Path.Combine(_folder, "opus.wav");
            using (var encoder = OpusEncoder.Create(48000, 2, Application.Audio))
            using (var writer = new WavFileWriter(format))
            {
                for (var frame = 0; frame < 3; frame++)
                {
                    // Sample indices start at frame*960, so the 440 Hz sine carries on across
                    // frames. Each short is written twice, left then right, which gives 960*2*2 =
                    // 3840 bytes per frame.
                    var pcm = Enumerable.Range(frame * 960, 960)
                        .Select(i => (short)(10000 * Math.Sin(2 * Math.PI * 440 * i / 48000)))
                        .SelectMany(s => BitConverter.GetBytes(s).Concat(BitConverter.GetBytes(s))).ToArray();
                    // Encode returns a buffer and the packet length, so only the first length
                    // bytes are passed on.
                    var packet = encoder.Encode(pcm, pcm.Length, out var length);
                    writer.WriteEncoded(path, new ArraySegment<byte>(packet, 0, length));
                }
            }

            var decoded = Read(path, format);
            // Opus is lossy, so only the size is checked: 3 frames * 960 samples * 2 channels * 2
            // bytes = 11520 bytes.
            Assert.Equal(3 * 960 * 2 * 2, decoded.Length);
        }
    }
}
