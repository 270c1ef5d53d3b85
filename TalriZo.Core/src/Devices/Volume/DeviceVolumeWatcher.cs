// ReSharper disable PossibleNullReferenceException
namespace TalriZo.Devices.Volume
{
    using System;
    using System.Linq;
    using System.Collections.Generic;
    using System.Reactive;
    using System.Reactive.Linq;
    using NAudio.CoreAudioApi;
    using NAudio.Utils;
    using Network;
    using Network.Messages.Bus;
    using Rx;
    using Utils;

    /// <summary>
    /// Publishes the volume and mute state of every known device to all receivers on the sender
    /// bus, rebuilding the per-device watchers after each selection change.
    /// </summary>
    public class DeviceVolumeWatcher
    {
        private readonly SourceSelectionStore _store;
        private readonly IMessageSenderBus _senderBus;

        public DeviceVolumeWatcher(SourceSelectionStore store, IMessageSenderBus senderBus)
        {
            _store = store ?? throw new ArgumentNullException(nameof(store));
            _senderBus = senderBus ?? throw new ArgumentNullException(nameof(senderBus));
        }

        public IObservable<Unit> Watch()
        {
            // Throttle passes a selection only after 200 ms without a newer one.
            return _store.SelectionStream()
                .Throttle(TimeSpan.FromMilliseconds(200))
                .SwitchMap(Watch)
                .Do(SendMessage)
                .Select(t => Unit.Default);
        }

        private static IObservable<IEnumerable<DesktopDeviceVolume>> Watch(SourceSelectionResult result)
        {
            // The selected flag is fixed when each watcher is built, so a new selection needs new
            // watchers.
            var observables = result.AllDevices.Select(device => WatchDevice(device, device == result.SelectedDevice));

            // CombineLatest emits the full list only after every device has reported once, then
            // again on any device's change.
            return Observable.CombineLatest(observables);
        }

        private static IObservable<DesktopDeviceVolume> WatchDevice(SourceDevice device, bool isSelectedDevice)
        {
            // Defer makes each subscription, including any after an error, read a fresh
            // AudioEndpointVolume instead of reusing a disposed one.
            return Observable.Defer(() => Observable.Create<Volumes>(observer =>
                        {
                            var endpoint = device.RealDevice.AudioEndpointVolume;

                            void Handler(AudioVolumeNotificationData data)
                            {
                                // The lock keeps notification callbacks and the teardown below
                                // from running at the same time.
                                lock (endpoint)
                                {
                                    observer.OnNext(CreateVolume(endpoint));
                                }
                            }

                            endpoint.OnVolumeNotification += Handler;

                            // The current state goes out at once, so the device is listed without
                            // waiting for a change.
                            observer.OnNext(CreateVolume(endpoint));
                            
                            return () =>
                            {
                                lock (endpoint)
                                {
                                    endpoint.OnVolumeNotification -= Handler;
                                    endpoint.Dispose();
                                }
                            };
                        })
                        .Sample(TimeSpan.FromMilliseconds(200))
                        .Select(volumes => Create(device, isSelectedDevice, volumes))
                        .DoOnError(OnWatchError)
                        .DelayedRetry(TimeSpan.FromSeconds(1)));
        }

        private static Volumes CreateVolume(AudioEndpointVolume endpoint)
        {
            return new Volumes(GetMasterVolume(endpoint), endpoint.Mute);
        }

        private static DesktopVolumeMessage CreateMessage(IEnumerable<DesktopDeviceVolume> volumes)
        {
            // The collection initializer calls Add with the whole sequence on the message's
            // existing DeviceVolumes collection; the property itself is not assigned.
            return new DesktopVolumeMessage
            {
                DeviceVolumes = {volumes}
            };
        }

        private static DesktopDeviceVolume Create(SourceDevice device, bool isSelectedDevice, Volumes volumes)
        {
            return new DesktopDeviceVolume
            {
                DeviceId = device.Id,
                DisplayName = device.DisplayName,
                IsDefault = device.IsSystemDefault,
                IsSelected = isSelectedDevice,
                IsMuted = volumes.IsMuted,
                Volume = volumes.MainVolume
            };
        }

        /// <summary>
        /// MasterVolumeLevel is in decibels, and the conversion 10^(dB/20) maps 0 dB to 1.0 and −6
        /// dB to about 0.5.
        /// </summary>
        private static double GetMasterVolume(AudioEndpointVolume endpoint)
        {
            if (endpoint == null)
            {
                throw new ArgumentNullException(nameof(endpoint));
            }

            return Decibels.DecibelsToLinear(endpoint.MasterVolumeLevel);
        }

        private void SendMessage(IEnumerable<DesktopDeviceVolume> volumes)
        {
            _senderBus.SendMessageToAll(new Message
            {
                DesktopVolume = CreateMessage(volumes)
            });
        }

        private static void OnWatchError(Exception exception)
        {
            if (exception == null)
            {
                throw new ArgumentNullException(nameof(exception));
            }

            Analytics.SendException(exception);
            Analytics.SendEvent("device", "failed_to_watch_device_volume", exception.Message);
        }
    }
}
