/*
 * Builds SourceDevice snapshots from NAudio endpoints, reading the mix format from a short-lived
 * audio client and caching friendly names by device id.
 */
namespace TalriZo.Devices
{
    using System;
    using System.Collections.Concurrent;
    using NAudio.CoreAudioApi;
    using Utils;

    public class SourceDeviceFactory
    {
        private readonly ConcurrentDictionary<string, string> _idToNameCache = new ConcurrentDictionary<string, string>();

        public SourceDevice Create(MMDevice device, bool isSystemDefault)
        {
            if (device == null)
            {
                throw new ArgumentNullException(nameof(device));
            }

            // The audio client is needed only for the mix format, so it is disposed before the
            // snapshot is returned.
            using (var audioClient = device.AudioClient)
            {
                var format = audioClient.MixFormat;

                return new SourceDevice(
                    device.ID,
                    device.DataFlow,
                    GetFriendlyNameSafe(device),
                    isSystemDefault,
                    format.SampleRate,
                    format.Channels,
                    device);
            }
        }

        private string GetFriendlyNameSafe(MMDevice device)
        {
            if (string.IsNullOrWhiteSpace(device.ID))
            {
                return "Unknown device";
            }

            // The name is fetched once per id. A failed lookup is reported and its fallback is
            // cached too, so that id keeps showing "Unknown device". Blank ids bypass the cache.
            return _idToNameCache.GetOrAdd(device.ID, _ =>
            {
                try
                {
                    return device.FriendlyName;
                }
                catch (Exception exception)
                {
                    Analytics.SendException(exception);
                    return "Unknown device";
                }
            });
        }
    }
}
