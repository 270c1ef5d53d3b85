/*
 * Converts raw audio chunks from one wave format to another by pushing each chunk through a chain
 * of NAudio streams that is built on the first call. The chain starts at an in-memory input stream
 * read as the input format. It then adds a 32-to-16-bit step, a channel-count change and a final
 * format conversion, each only where the format at that point still differs from the target. Each
 * call overwrites the input stream with the new chunk, pulls the converted bytes out in
 * pool-rented arrays and rewinds. Every stream in the chain is kept, so disposing the converter
 * releases all of them.
 */
namespace TalriZo.Audio.Converter
{
    using System;
    using System.Collections.Generic;
    using System.IO;

    using NAudio.Wave;

    using TalriZo.Utils;

    using TalriZo.Utils.Arrays;

    public class AudioConverter : IAudioConverter
    {
        private readonly WaveFormat _inputFormat;
        private readonly WaveFormat _targetFormat;

        private Stream _inputStream;

        /// <summary>
        /// Stays empty until the chain is built, so disposing a converter that never converted
        /// anything does nothing.
        /// </summary>
        private IReadOnlyCollection<Stream> _streams = new WaveStream[0];

        private Stream _convertedStream;
        private bool _isInitialized;

        public AudioConverter(WaveFormat inputFormat, WaveFormat targetFormat)
        {
            _inputFormat = inputFormat ?? throw new ArgumentNullException(nameof(inputFormat));
            _targetFormat = targetFormat ?? throw new ArgumentNullException(nameof(targetFormat));
        }

        public IReadOnlyCollection<ArraySegment<byte>> Convert(ArraySegment<byte> segment)
        {
            EnsureInitialized();
            WriteToInputStream(segment);
            // The input array goes back to the pool as soon as its bytes are in the input stream,
            // so the caller must not touch it after this call.
            ArrayPool.Return(segment.Array);
            if (segment.Count > 0)
            {
                // Output is read in chunks the size of the input; for example, 3840 input bytes
                // going to a smaller format come back as one shorter segment.
                var output = Read(segment.Count);
                // Rewinding makes the next WriteToInputStream overwrite from the start instead of
                // appending.
                _inputStream.Seek(0, SeekOrigin.Begin);

                return output;
            }
            else
            {
                // An empty chunk still truncates the input stream to zero, but it produces no
                // output.
                return new List<ArraySegment<byte>>(0);
            }
        }

        public void Dispose()
        {
            foreach (var stream in _streams)
            {
                stream.Dispose();
            }
        }

        private void EnsureInitialized()
        {
            if (_isInitialized)
            {
                return;
            }
            _inputStream = new MemoryStream();
            _convertedStream = CreateStreams(_inputStream);
            _isInitialized = true;
        }

        private Stream CreateStreams(Stream inputStream)
        {
            if (inputStream == null)
            {
                throw new ArgumentNullException(nameof(inputStream));
            }
            // The input stream is listed first so that Dispose releases it along with the wrappers
            // that read from it.
            var streams = new List<Stream> { inputStream };
            _streams = streams;
            WaveStream convertedStream = new RawSourceWaveStream(inputStream, _inputFormat);
            streams.Add(convertedStream);

            // Example: 32-bit stereo 48 kHz input with a 16-bit mono 16 kHz target gives raw, then
            // 32-to-16, then channel change, then format conversion; input that already matches
            // the target keeps only the raw stream.
            if (convertedStream.WaveFormat.BitsPerSample == 32)
            {
                convertedStream = new Wave32To16Stream(convertedStream);
                streams.Add(convertedStream);
            }

            if (convertedStream.WaveFormat.Channels != _targetFormat.Channels)
            {
                convertedStream = CreateChannelsResampler(convertedStream);
                streams.Add(convertedStream);
            }

            // By this point only remaining differences such as sample rate or encoding are left
            // for the final conversion stream.
            if (!convertedStream.WaveFormat.Equals(_targetFormat))
            {
                convertedStream = new WaveFormatConversionStream(_targetFormat, convertedStream);
                streams.Add(convertedStream);
            }
            return convertedStream;
        }

        /// <summary>
        /// Changes only the channel count and keeps the rate and bits. If building the Media
        /// Foundation resampler throws, the failure and the source format are reported and a
        /// multiplexing provider is used instead.
        /// </summary>
        private WaveStream CreateChannelsResampler(WaveStream convertedStream)
        {
            try
            {
                convertedStream = CreateMediaFoundationResampler(convertedStream);
            }
            catch (Exception exception)
            {
                Analytics.SendException(exception, $"original_format: {convertedStream.WaveFormat}");
                convertedStream = CreateMultiplexingWaveProvider(convertedStream);
            }
            return convertedStream;
        }

        private WaveStream CreateMultiplexingWaveProvider(WaveStream sourceStream)
        {
            return new WaveProviderToWaveStream(
                new MultiplexingWaveProvider(
                    new[] { sourceStream },
                    _targetFormat.Channels));
        }

        private WaveStream CreateMediaFoundationResampler(WaveStream sourceStream)
        {
            return new WaveProviderToWaveStream(
                new MediaFoundationResampler(
                    sourceStream,
                    new WaveFormat(sourceStream.WaveFormat.SampleRate, sourceStream.WaveFormat.BitsPerSample, _targetFormat.Channels)));
        }

        private void WriteToInputStream(ArraySegment<byte> segment)
        {
            _inputStream.Write(segment.Array, 0, segment.Count);
            _inputStream.Seek(0, SeekOrigin.Begin);
            // Truncating drops bytes left over from a longer previous chunk; for example, after
            // 4096 bytes and then 1024, the length becomes 1024, so only the new data is read.
            _inputStream.SetLength(segment.Count);
        }

        /// <summary>
        /// Keeps reading until the chain returns 0 or a short read, and treats a short read as the
        /// end of the available output. Each full read means more may remain, so upsampling can
        /// yield several full segments.
        /// </summary>
        private IReadOnlyCollection<ArraySegment<byte>> Read(int inputLength)
        {
            var output = new List<ArraySegment<byte>>();
            int bytesRead;
            do
            {
                var buffer = ArrayPool.Get(inputLength);
                bytesRead = _convertedStream.Read(buffer, 0, inputLength);
                if (bytesRead == 0)
                {
                    return output;
                }
                output.Add(new ArraySegment<byte>(buffer, 0, bytesRead));

            } while (bytesRead >= inputLength);
            return output;
        }
    }
}
