/*
 * Resolves which device is selected by combining the persisted user choice with the current device
 * list, and saves new choices through the persistence layer.
 */
namespace TalriZo.Devices
{
    using System;
    using System.Linq;
    using System.Reactive.Linq;

    public class SourceSelectionStore
    {
        private readonly AudioSourceStore _audioSourceStore;
        private readonly ISourceSelectionPersistence _persistence;

        public SourceSelectionStore(AudioSourceStore audioSourceStore, ISourceSelectionPersistence persistence)
        {
            _audioSourceStore = audioSourceStore;
            _persistence = persistence;
        }

        public IObservable<SourceSelectionResult> SelectionStream()
        {
            // Each emitted list is materialized once and then searched up to three times.
            var devices = _audioSourceStore.FindAllStream().Select(t => t.ToArray());

            // CombineLatest waits for a value from both streams, then resolves again on every
            // change of either. The order is: saved id, then system default, then first device.
            // For example, a saved id B with devices A (default) and C gives A. If B reappears,
            // the result switches back to B, because the saved id is not overwritten here.
            return _persistence.UserSelectionStream()
                .CombineLatest(devices, (userSelection, allDevices) =>
                {
                    if (!allDevices.Any())
                    {
                        return SourceSelectionResult.CreateHasNoDevices();
                    }

                    var persistedDevice = allDevices.FirstOrDefault(t => t.Id == userSelection);
                    if (persistedDevice != null)
                    {
                        return SourceSelectionResult.CreateHasSelection(allDevices, persistedDevice);
                    }

                    var systemDefault = allDevices.FirstOrDefault(t => t.IsSystemDefault);
                    if (systemDefault != null)
                    {
                        return SourceSelectionResult.CreateHasSelection(allDevices, systemDefault);
                    }

                    return SourceSelectionResult.CreateHasSelection(allDevices, allDevices.First());
                });
        }

        public void ChangeSelection(string id)
        {
            if (string.IsNullOrWhiteSpace(id))
            {
                throw new ArgumentException("Value cannot be null or whitespace.", nameof(id));
            }

            _persistence.Save(id);
        }
    }
}
