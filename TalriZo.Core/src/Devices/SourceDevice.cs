/*
 * Snapshot of one audio endpoint as built by SourceDeviceFactory. It holds the identity,
 * direction, display name, default flag, and the mix format's sample rate and channel count. It
 * also keeps the live MMDevice for later queries such as volume, and only that device must be
 * non-null.
 */
namespace TalriZo.Devices
{
    using System;
    using NAudio.CoreAudioApi;

    public class SourceDevice
    {
        public SourceDevice(string id, DataFlow dataFlow, string displayName, bool isSystemDefault, int sampleRate, int channels, MMDevice realDevice)
        {
            Id = id;
            DataFlow = dataFlow;
            DisplayName = displayName;
            IsSystemDefault = isSystemDefault;
            SampleRate = sampleRate;
            Channels = channels;
            RealDevice = realDevice ?? throw new ArgumentNullException(nameof(realDevice));
        }

        public string Id { get; }

        public DataFlow DataFlow { get; }

        public string DisplayName { get; }

        public MMDevice RealDevice { get; }

        public bool IsSystemDefault { get; }

        public int SampleRate { get; }

        public int Channels { get; }
    }
}
