/*
 * Volume comes in from the session's own SessionValues stream and goes out as a
 * ChangeAndroidVolume message on the sender bus, so reading and changing the volume take separate
 * paths.
 */
using System;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using TalriZo.Network;
using TalriZo.Network.Messages.Bus;
using TalriZo.Sessions;

namespace TalriZo.Remote.Audio
{
    /// <summary>
    /// Shows and changes the media volume of a session's phone.
    /// </summary>
    public class AndroidVolumeController
    {
        private readonly IMessageSenderBus _senderBus;

        public AndroidVolumeController(IMessageSenderBus senderBus)
        {
            _senderBus = senderBus ?? throw new ArgumentNullException(nameof(senderBus));
        }

        public IObservable<AndroidVolume> VolumeStream(Session session, IScheduler scheduler)
        {
            if (session == null) throw new ArgumentNullException(nameof(session));

            // ObserveOn delivers the phone's volume reports on the scheduler the caller passes in.
            return session.Values.VolumeStream().ObserveOn(scheduler);
        }

        public void Change(Session session, int value)
        {
            if (session == null) throw new ArgumentNullException(nameof(session));

            // The value is sent as given, with no check against the phone's Min and Max, and the
            // sender bus drops it when the session has no stream, meaning before the session
            // starts or after it stops.
            _senderBus.SendMessage(session, new Message
            {
                ChangeAndroidVolume = new ChangeAndroidVolumeMessage { Value = value }
            });
        }
    }
}
