/*
 * Receives Windows audio endpoint notifications through NAudio's IMMNotificationClient and
 * forwards the affected device id to a single stream, whatever the kind of change. Subscribers
 * learn only that something about that device changed.
 */
namespace TalriZo.Devices
{
    using System;
    using System.Reactive.Subjects;
    using NAudio.CoreAudioApi;
    using NAudio.CoreAudioApi.Interfaces;

    public class SourceChangeListener : IMMNotificationClient
    {
        private readonly Subject<string> _deviceChangedSubject = new Subject<string>();

        public IObservable<string> ChangedDeviceStream()
        {
            return _deviceChangedSubject;
        }

        public void OnDeviceStateChanged(string deviceId, DeviceState newState)
        {
            _deviceChangedSubject.OnNext(deviceId);
        }

        public void OnDeviceAdded(string deviceId)
        {
            _deviceChangedSubject.OnNext(deviceId);
        }

        public void OnDeviceRemoved(string deviceId)
        {
            _deviceChangedSubject.OnNext(deviceId);
        }

        public void OnDefaultDeviceChanged(DataFlow flow, Role role, string defaultDeviceId)
        {
            // The new default id is sent; flow and role are dropped, so default changes for
            // different roles look the same.
            _deviceChangedSubject.OnNext(defaultDeviceId);
        }

        public void OnPropertyValueChanged(string deviceId, PropertyKey key)
        {
            _deviceChangedSubject.OnNext(deviceId);
        }
    }
}
