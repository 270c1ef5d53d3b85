/*
 * Stores an Android volume reading (value, min, max) in the session's values. A message without
 * one gets an empty sequence.
 */
using System;
using System.Reactive;
using System.Reactive.Linq;
using TalriZo.Remote.Audio;
using TalriZo.Sessions;

namespace TalriZo.Network.Messages.Handlers
{
    public class AndroidVolumeMessageHandler : MessageHandler
    {
        public override IObservable<Unit> Handle(SessionMessage sessionMessage)
        {
            var androidVolume = sessionMessage.Message.AndroidVolume;
            if (androidVolume == null)
            {
                return Observable.Empty<Unit>();
            }

            // Defer postpones the copy and the SetVolume call until subscription. An unsubscribed
            // result changes nothing, and each subscription stores the volume again.
            return Observable.Defer(() =>
            {
                var volume = new AndroidVolume
                {
                    Value = androidVolume.Value,
                    Min = androidVolume.Min,
                    Max = androidVolume.Max
                };
                sessionMessage.Session.Values.SetVolume(volume);
                return Observable.Empty<Unit>();
            });
        }
    }
}
