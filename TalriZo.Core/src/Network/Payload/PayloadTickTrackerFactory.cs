/*
 * Gives out one PayloadTickTracker per client address string, creating it on the first request.
 * GetOrAdd makes concurrent callers receive the same stored instance, which lives as long as the
 * factory.
 */
using System;
using System.Collections.Concurrent;
using TalriZo.Network.Config;

namespace TalriZo.Network.Payload
{
    public class PayloadTickTrackerFactory
    {
        private readonly ConcurrentDictionary<string, PayloadTickTracker> _cache = new ConcurrentDictionary<string, PayloadTickTracker>();

        public PayloadTickTracker Create(ClientNetworkConfig config)
        {
            if (config == null)
            {
                throw new ArgumentNullException(nameof(config));
            }

            var key = config.ClientAddress.ToString();
            return _cache.GetOrAdd(key, s => new PayloadTickTracker());
        }
    }
}
