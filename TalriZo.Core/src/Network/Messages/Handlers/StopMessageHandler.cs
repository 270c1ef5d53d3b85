/*
 * Disposes the session when the message carries a stop field; otherwise returns an empty sequence.
 * Observable.Start begins the disposal at once, even before any subscription.
 */
using System;
using System.Reactive;
using System.Reactive.Linq;

namespace TalriZo.Network.Messages.Handlers
{
    public class StopMessageHandler : MessageHandler
    {
        public override IObservable<Unit> Handle(SessionMessage sessionMessage)
        {
            if (sessionMessage.Message.Stop != null)
            {
                return Observable.Start(() => sessionMessage.Session.Dispose());
            }

            return Observable.Empty<Unit>();
        }
    }
}
