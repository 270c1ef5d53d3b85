/*
 * Read-only wrapper over a SourceDevice that exposes its properties for display, a selection flag
 * fixed at construction, and formatted rate and channel text.
 */
using TalriZo.Devices;
using NAudio.CoreAudioApi;

namespace TalriZo.Views.Sources
{
    public class SourceVM
    {
        public SourceVM(
            SourceDevice device,
            bool isSelected)
        {
            Device = device;
            IsSelected = isSelected;
        }

        private SourceDevice Device { get; }
        
        public bool IsSelected { get; }

        public string Id => Device.Id;

        public string DisplayName => Device.DisplayName;

        public bool IsSystemDefault => Device.IsSystemDefault;

        public DataFlow DataFlow => Device.DataFlow;

        public int SampleRate => Device.SampleRate;

        public int ChannelCount => Device.Channels;

        public string Info
        {
            get
            {
                // For example, a 44100 Hz two-channel system default device gives "44kHz 2ch -
                // System default".
                string text = SampleRateText + " " + ChannelCountText;
                if (IsSystemDefault)
                {
                    text += " - System default";
                }

                return text;
            }
        }

        /// <summary>
        /// Integer division truncates, so 44100 becomes "44kHz" and any rate below 1000 becomes
        /// "0kHz".
        /// </summary>
        public string SampleRateText => $"{Device.SampleRate / 1000}kHz";
        
        public string ChannelCountText => $"{Device.Channels}ch";
    }
}
