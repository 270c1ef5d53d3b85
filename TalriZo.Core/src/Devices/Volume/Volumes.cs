/*
 * Immutable pair of a device's linear master volume and mute flag, as sampled by
 * DeviceVolumeWatcher.
 */
namespace TalriZo.Devices.Volume
{
    public class Volumes
    {
        public Volumes(double mainVolume, bool isMuted)
        {
            MainVolume = mainVolume;
            IsMuted = isMuted;
        }

        public bool IsMuted { get; }

        public double MainVolume { get; }
    }
}
