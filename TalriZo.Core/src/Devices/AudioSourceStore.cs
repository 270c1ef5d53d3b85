/*
 * Lists the machine's active audio endpoints as SourceDevice objects and publishes a new list
 * whenever the endpoint notification listener reports a change. FindAllStream turns each settled
 * change into a query. FindAll pairs the default render endpoint id from Default with the endpoint
 * list from Devices. CreateSourceDevices then wraps each endpoint through the factory and flags
 * the one whose id matches the default.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using TalriZo.Rx;
using TalriZo.Utils;
using NAudio.CoreAudioApi;
using NAudio.CoreAudioApi.Interfaces;

namespace TalriZo.Devices
{
    public class AudioSourceStore
    {
        private readonly SourceDeviceFactory _factory;
        private readonly MMDeviceEnumerator _enumerator = new MMDeviceEnumerator();
        private readonly SourceChangeListener _changesListener = new SourceChangeListener();

        public AudioSourceStore(SourceDeviceFactory factory)
        {
            _factory = factory ?? throw new ArgumentNullException(nameof(factory));
            // Device add, remove and change events drive the list refresh.
            _enumerator.RegisterEndpointNotificationCallback(_changesListener);
        }

        public IObservable<IReadOnlyCollection<SourceDevice>> FindAllStream()
        {
            // The seed value makes the first list appear without waiting for a device event.
            // Throttle holds each value until 300 ms pass with no newer one, so a burst of events
            // yields a single query. ToArray fixes each result, so the lazy device sequence and
            // its factory calls run once per emission.
            return _changesListener.ChangedDeviceStream()
                .StartWith("EMPTY")
                .Throttle(TimeSpan.FromMilliseconds(300))
                .SwitchMap(_ => FindAll())
                .Select(t=>t.ToArray());
        }

        private IObservable<IEnumerable<SourceDevice>> FindAll()
        {
            // Both inputs emit a single value, so CombineLatest produces one list after both
            // queries have finished.
            return Default()
                .CombineLatest(Devices(),
                    (defaultDeviceId, devices) => CreateSourceDevices(devices, defaultDeviceId));
        }

        private IEnumerable<SourceDevice> CreateSourceDevices(IEnumerable<MMDevice> devices, string defaultDeviceId)
        {
            // Because this method is an iterator, this check runs only when the sequence is first
            // enumerated, not when the method is called.
            if (devices == null) throw new ArgumentNullException(nameof(devices));

            foreach (var device in devices)
            {
                // A null default id, meaning there is no default device, marks no device as
                // default.
                var isDefaultDevice = device.ID.Equals(defaultDeviceId);
                SourceDevice sourceDevice = null;

                try
                {
                    // A device whose creation fails is reported and left out, so one bad device
                    // never empties the whole list.
                    sourceDevice = _factory.Create(device, isDefaultDevice);
                }
                catch (Exception ex)
                {
                    Analytics.SendEvent("source", "source_device_creation_failed", ex.Message);
                    Analytics.SendException(ex, "source_store");
                }

                if (sourceDevice != null)
                {
                    yield return sourceDevice;
                }
            }
        }

        private IObservable<string> Default()
        {
            return Observable.Start(() =>
            {
                try
                {
                    // Any failure yields a null id instead of an error, so the device list is
                    // still produced.
                    return _enumerator.GetDefaultAudioEndpoint(DataFlow.Render, Role.Multimedia).ID;
                }
                catch (Exception ex)
                {
                    Analytics.SendEvent("devices", "no_default_device", ex.Message);
                    return null;
                }
            });
        }

        private IObservable<IEnumerable<MMDevice>> Devices()
        {
            return Observable.Start(() =>
                {
                    // The list holds render endpoints followed by capture endpoints, active ones
                    // only.
                    var renderDevices = _enumerator.EnumerateAudioEndPoints(DataFlow.Render, DeviceState.Active);
                    var captureDevices = _enumerator.EnumerateAudioEndPoints(DataFlow.Capture, DeviceState.Active);
                    // Concat is deferred, so the endpoint collections are walked only when ToArray
                    // in FindAllStream materializes the list.
                    return Enumerable.Concat(renderDevices, captureDevices);
                }
            );
        }
    }
}
