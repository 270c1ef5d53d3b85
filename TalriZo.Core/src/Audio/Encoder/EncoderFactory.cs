/*
 * Chooses an Opus encoder at the config's sample rate, channel count and compression bitrate when
 * compression is activated, and otherwise a passthrough that returns input unchanged; a null
 * config throws.
 */
using System;

using FragLabs.Audio.Codecs;
using FragLabs.Audio.Codecs.Opus;

namespace TalriZo.Audio.Encoder
{
    using Network;
    using Network.Config;

    public class EncoderFactory
    {
        public IEncoder Create(ClientConfig config)
        {
            if (config == null)
            {
                throw new ArgumentNullException(nameof(config));
            }

            if (config.IsCompressionActivated())
            {
                return CreateOpusEncoder(config);
            }
            return new PassthroughEncoder();
        }

        private static IEncoder CreateOpusEncoder(ClientConfig config)
        {
            var opusEncoder = OpusEncoder.Create(config.SampleRate, config.Channels, Application.Audio);
            opusEncoder.Bitrate = config.GetCompressionBitrate();
            return new OpusEncoderAdaptor(opusEncoder);
        }
    }
}
