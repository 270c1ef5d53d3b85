/*
 * Mutes or unmutes playback devices for a mute-desktop request. Handle takes one device list from
 * the audio source store, keeps only render endpoints and narrows them to the requested target. It
 * then sets each device's endpoint mute flag. A failure on one device is reported to analytics,
 * and the loop goes on to the next. Messages without the request get an empty sequence.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using TalriZo.Devices;
using TalriZo.Utils;
using NAudio.CoreAudioApi;

namespace TalriZo.Network.Messages.Handlers
{
    public class MuteMessageHandler : MessageHandler
    {
        private readonly AudioSourceStore _audioSources;

        public MuteMessageHandler(AudioSourceStore audioSources)
        {
            _audioSources = audioSources ?? throw new ArgumentNullException(nameof(audioSources));
        }

        public override IObservable<Unit> Handle(SessionMessage sessionMessage)
        {
            var muteDesktop = sessionMessage.Message.MuteDesktop;

            if (muteDesktop == null)
            {
                return Observable.Empty<Unit>();
            }

            // Take(1) applies the request to the first list the store emits and then completes
            // with a single Unit. Later device changes are not acted on.
            return _audioSources.FindAllStream()
                                .Select(IgnoreMicrophones)
                                .Take(1)
                                .Do(devices => MuteOrUnMute(devices, muteDesktop))
                                .Select(_ => Unit.Default);
        }

        /// <summary>
        /// ToList fixes the filtered list once, so later enumeration does not run the filter again.
        /// </summary>
        private IReadOnlyCollection<SourceDevice> IgnoreMicrophones(IEnumerable<SourceDevice> devices)
        {
            return devices.Where(t => t.DataFlow == DataFlow.Render)
                          .ToList();
        }

        private void MuteOrUnMute(IReadOnlyCollection<SourceDevice> devices, MuteDesktopMessage muteDesktop)
        {
            foreach (var sourceDevice in GetDevices(devices, muteDesktop))
            {
                try
                {
                    if (muteDesktop.ShouldMute)
                    {
                        Mute(sourceDevice);
                    }
                    else
                    {
                        UnMute(sourceDevice);
                    }
                }
                catch (Exception e)
                {
                    Analytics.SendEvent("errors", "failed_to_mute_unmute", e.Message);
                    Analytics.SendException(e);
                }
            }
        }

        /// <summary>
        /// Returns a lazy filter. Default keeps devices flagged as system default, and Specified
        /// keeps those whose Id equals SpecifiedDeviceId, so an unknown id mutes nothing. The
        /// default branch throws before the per-device try, so an unknown target reaches Handle's
        /// subscriber as an error.
        /// </summary>
        private static IEnumerable<SourceDevice> GetDevices(IEnumerable<SourceDevice> devices,
                                                            MuteDesktopMessage muteDesktop)
        {
            switch (muteDesktop.DeviceTarget)
            {
                case MuteDesktopMessage.Types.MuteDeviceTarget.All:
                    return devices;
                case MuteDesktopMessage.Types.MuteDeviceTarget.Default:
                    return devices.Where(t => t.IsSystemDefault);
                case MuteDesktopMessage.Types.MuteDeviceTarget.Specified:
                    return devices.Where(t => muteDesktop.SpecifiedDeviceId.Equals(t.Id));
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        private void UnMute(SourceDevice sourceDevice)
        {
            sourceDevice.RealDevice.AudioEndpointVolume.Mute = false;
        }

        private void Mute(SourceDevice sourceDevice)
        {
            sourceDevice.RealDevice.AudioEndpointVolume.Mute = true;
        }
    }
}
