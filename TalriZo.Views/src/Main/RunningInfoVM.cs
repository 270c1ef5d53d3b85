/*
 * Turns a device's heartbeat state into bindable status text and a colour. Each of the three
 * settable properties stores through the overridden Set, which also announces both computed
 * properties whenever a value changes.
 */
using Caliburn.Micro;
using System.Windows.Media;
using TalriZo.Views.Common;
using System.Runtime.CompilerServices;

namespace TalriZo.Views.Main
{
    public class RunningInfoVM : PropertyChangedBase
    {
        private int _secondsSinceLastPulse;
        private bool _hasHighLatency;
        private bool _heartbeatAvailable;

        public bool HasHighLatency
        {
            get { return _hasHighLatency; }
            set
            {
                Set(ref _hasHighLatency, value);
            }
        }

        public int SecondsSinceLastPulse
        {
            get { return _secondsSinceLastPulse; }
            set
            {
                Set(ref _secondsSinceLastPulse, value);
            }
        }
        public bool HeartbeatAvailable { get { return _heartbeatAvailable; }
            set
            {
                Set(ref _heartbeatAvailable, value);
            }
        }

        /// <summary>
        /// Any positive count means pulses are missing, so 5 gives "UNREACHABLE (5)", while zero
        /// counts as reachable.
        /// </summary>
        private bool HasNoPulse => SecondsSinceLastPulse > 0;

        public string DeviceStatus => GetDeviceStatus();

        /// <summary>
        /// Colour follows the status order: gray without heartbeat data, green only when the status
        /// would be OK, otherwise warning.
        /// </summary>
        public SolidColorBrush Color
        {
            get
            {
                if (!_heartbeatAvailable) return BrandColors.PrimaryGray;
                if (!HasHighLatency && !HasNoPulse) return BrandColors.PrimaryGreen;
                return BrandColors.Warning;
            }
        }

        public string GetDeviceStatus()
        {
            // Checks run in priority order, so missing heartbeat data hides the other flags and a
            // missed pulse outranks high latency.
            if (!HeartbeatAvailable)
                return "STATUS UNAVAILABLE";
            else if (HasNoPulse)
                return $"UNREACHABLE ({SecondsSinceLastPulse})";
            else if (HasHighLatency)
                return "HIGH LATENCY";
            else
                return "OK";
        }

        /// <summary>
        /// Setting an unchanged value raises no notifications at all.
        /// </summary>
        public override bool Set <T>(ref T oldValue, T newValue, [CallerMemberName] string propertyName = null)
        {
            bool changed = base.Set(ref oldValue, newValue, propertyName);
            if (changed)
            {
                NotifyOfPropertyChange(nameof(DeviceStatus));
                NotifyOfPropertyChange(nameof(Color));
            }

            return changed;
        }
    }
}
