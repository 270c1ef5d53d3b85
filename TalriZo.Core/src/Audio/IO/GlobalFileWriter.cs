/*
 * Writes WAV files into a folder under the temp path, with one writer per prefix, shared across
 * the process through static state. Start must run first so that the folder path is set. Stop
 * disposes every writer, opens the folder if any writer was created, and clears the writers so the
 * next run starts fresh.
 */
namespace TalriZo.Audio.IO
{
    using System;
    using System.Collections.Concurrent;
    using System.IO;
    using System.Linq;

    using NAudio.Wave;

    using TalriZo.Utils;

    public class GlobalFileWriter
    {
        private static readonly ConcurrentDictionary<string, WavFileWriter> Writers = new ConcurrentDictionary<string, WavFileWriter>();

        private static string _outputFolder;

        public static void WriteFile(WaveFormat format, string prefix, ArraySegment<byte> segment)
        {
            GetWriter(format, prefix).Write(GetFullPath(format, prefix), segment);
        }

        public static void WriteEncodedFile(WaveFormat format, string prefix, ArraySegment<byte> segment)
        {
            GetWriter(format, prefix).WriteEncoded(GetFullPath(format, prefix), segment);
        }

        /// <summary>
        /// Example: prefix "mic" with 48000 Hz, 2 channels, Pcm and 16 bits gives
        /// "mic-48000hz-2ch-Pcm-16bits.wav".
        /// </summary>
        private static string GetFullPath(WaveFormat format, string prefix)
        {
            var fileName = string.Format(
                "{0}-{1}hz-{2}ch-{3}-{4}bits.wav", 
                prefix, 
                format.SampleRate, 
                format.Channels, 
                format.Encoding,
                format.BitsPerSample);
            return Path.Combine(_outputFolder, fileName);
        }

        /// <summary>
        /// Writers are keyed by prefix alone, so the format and path from the first write for a
        /// prefix stay in effect for later writes with that prefix.
        /// </summary>
        private static WavFileWriter GetWriter(WaveFormat format, string prefix)
        {
            return Writers.GetOrAdd(prefix, _ => new WavFileWriter(format));
        }

        public static void Start()
        {
            var folder = GetFolder();
            if (!Directory.Exists(folder))
            {
                Directory.CreateDirectory(folder);
            }
            _outputFolder = folder;
        }

        public static void Stop()
        {
            foreach (var writer in Writers.Select(t => t.Value))
            {
                try
                {
                    writer.Dispose();
                }
                catch (Exception)
                {
                }
            }

            if (!Writers.IsEmpty)
            {
                System.Diagnostics.Process.Start(GetFolder());
            }

            Writers.Clear();
        }

        private static string GetFolder()
        {
            return Path.Combine(Path.GetTempPath(), "audiorelay-output");
        }
    }
}
