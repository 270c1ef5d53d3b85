/*
 * Builds a converter whose target format comes from the client config's sample rate, bit depth and
 * channel count; a null config throws before any converter is made.
 */
using System;
using NAudio.Wave;

using TalriZo.Network;

namespace TalriZo.Audio.Converter
{
    public class AudioConverterFactory
    {
        public IAudioConverter Create(WaveFormat inputFormat, ClientConfig config)
        {
            return new AudioConverter(inputFormat, CreateTargetFormat(config));
        }

        private WaveFormat CreateTargetFormat(ClientConfig config)
        {
            if (config == null)
            {
                throw new ArgumentNullException(nameof(config));
            }
            return new WaveFormat(config.SampleRate, config.Bits, config.Channels);
        }
    }
}
