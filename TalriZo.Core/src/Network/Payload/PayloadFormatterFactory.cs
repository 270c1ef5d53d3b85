/*
 * Chooses the payload formatter for a session from the client's config. The base is a
 * SinglePayloadFormatter, or a MultiPayloadFormatter built from the multi-payload feature settings
 * when that feature is on. When stream data is activated, the base is wrapped in a
 * StreamDataPayloadFormatter, so ticking and caching apply to the payloads the base produces.
 */
using System;
using TalriZo.Network.Config;
using TalriZo.Sessions;

namespace TalriZo.Network.Payload
{
    public class PayloadFormatterFactory : IPayloadFormatterFactory
    {
        private readonly PayloadTickTrackerFactory _payloadTickTrackerFactory;

        public PayloadFormatterFactory(PayloadTickTrackerFactory factory)
        {
            _payloadTickTrackerFactory = factory ?? throw new ArgumentNullException(nameof(factory));
        }

        public PayloadFormatter Create(SessionContext context)
        {
            if (context == null)
            {
                throw new ArgumentNullException(nameof(context));
            }

            var formatter = CreateFormatter(context.ClientNetworkConfig.Config);
            return WrapFormatterIfNecessary(context, formatter);
        }

        private PayloadFormatter WrapFormatterIfNecessary(SessionContext context, PayloadFormatter formatter)
        {
            if (!context.ClientNetworkConfig.Config.IsStreamDataActivated())
            {
                return formatter;
            }

            return WrapFormatter(context, formatter);
        }

        private StreamDataPayloadFormatter WrapFormatter(SessionContext context, PayloadFormatter formatter)
        {
            // The tick tracker is shared by client address across sessions, while the packet cache
            // belongs to this session only. Ticks therefore continue from earlier sessions, but
            // only this session's packets can be resent.
            return new StreamDataPayloadFormatter(CreateTickTracker(context.ClientNetworkConfig), formatter, context.Session.PacketCache);
        }

        private PayloadTickTracker CreateTickTracker(ClientNetworkConfig networkConfig)
        {
            return _payloadTickTrackerFactory.Create(networkConfig);
        }

        private static PayloadFormatter CreateFormatter(ClientConfig config)
        {
            if (!config.IsMultiPayloadActivated())
            {
                return new SinglePayloadFormatter();
            }

            // MultiPayloadFormatter throws unless MaxPayloadSize is above 4 and at most 65535.
            var multiPayloadFeatures = config.RequestedFeatures.MultiPayload;
            var maxPayloadSize = multiPayloadFeatures.MaxPayloadSize;
            var maxElapsedTimeBetweenPayloads = multiPayloadFeatures.MaxElapsedTimeBetweenPayloads;
            return new MultiPayloadFormatter(maxPayloadSize, maxElapsedTimeBetweenPayloads);
        }
    }
}
