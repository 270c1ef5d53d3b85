/*
 * Wraps a wave provider as a forward-only wave stream, so providers can sit in a chain of wave
 * streams.
 */
namespace TalriZo.Audio.Converter
{
    using System;

    using NAudio.Wave;

    public class WaveProviderToWaveStream : WaveStream
    {
        private readonly IWaveProvider _source;
        private long _position;

        public WaveProviderToWaveStream(IWaveProvider source)
        {
            _source = source;
        }
        public override WaveFormat WaveFormat
        {
            get { return _source.WaveFormat; }
        }

        public override long Length
        {
            // A provider has no known end, so a fixed large length is reported.
            get { return int.MaxValue; }
        }

        public override long Position
        {
            get { return _position; }
            // Seeking is not supported; Position only counts the bytes read so far.
            set { throw new NotSupportedException(); }
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            var read = _source.Read(buffer, offset, count);
            _position += read;
            return read;
        }
    }
}
