/*
 * Outcome of choosing an input device: either the current device list with one selected entry, or
 * an empty list with no selection. The private constructor leaves only the two factories, and
 * CreateHasSelection rejects null arguments. As a result, HasSelection is false only for
 * CreateHasNoDevices.
 */
namespace TalriZo.Devices
{
    using System;
    using System.Collections.Generic;

    public class SourceSelectionResult
    {
        private SourceSelectionResult(IReadOnlyCollection<SourceDevice> allDevices, SourceDevice selectedDevice)
        {
            SelectedDevice = selectedDevice;
            AllDevices = allDevices ?? throw new ArgumentNullException(nameof(allDevices));
        }

        public IReadOnlyCollection<SourceDevice> AllDevices { get; }

        public SourceDevice SelectedDevice { get; }

        public bool HasSelection => SelectedDevice != null;

        /// <summary>
        /// Negation of HasSelection, so it is true only for the empty result.
        /// </summary>
        public bool NoDeviceAvailable => !HasSelection;

        public static SourceSelectionResult CreateHasSelection(IReadOnlyCollection<SourceDevice> devices, SourceDevice selection)
        {
            if (devices == null)
            {
                throw new ArgumentNullException(nameof(devices));
            }

            if (selection == null)
            {
                throw new ArgumentNullException(nameof(selection));
            }

            return new SourceSelectionResult(devices, selection);
        }

        public static SourceSelectionResult CreateHasNoDevices()
        {
            return new SourceSelectionResult(new SourceDevice[0], null);
        }
    }
}
