/*
 * The session lifecycle hooks create and remove one synchronized subject per session in a
 * concurrent dictionary. The send methods look a session up there, and a message for a session
 * that is not found is silently dropped.
 */
using System;
using System.Collections.Concurrent;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using TalriZo.Sessions;

namespace TalriZo.Network.Messages.Bus
{
    /// <summary>
    /// Keeps one outgoing stream per session, opened before the session starts and completed after
    /// it stops. A message for a session without a stream is dropped.
    /// </summary>
    public class MessageSenderBus : IMessageSenderBus, ISessionLifeCycleAware
    {
        private readonly ConcurrentDictionary<Session, ISubject<SessionMessage>> _streams =
            new ConcurrentDictionary<Session, ISubject<SessionMessage>>();

        public void OnPreSessionStart(Session session)
        {
            // Assigning replaces any stream already stored for the same session without completing
            // the old one.
            _streams[session] = Subject.Synchronize(new Subject<SessionMessage>());
        }

        public void OnPostSessionStop(Session session)
        {
            // Removing the stream first means later sends find nothing, and then OnCompleted ends
            // the session's subscribers.
            if (_streams.TryRemove(session, out var stream))
            {
                stream.OnCompleted();
            }
        }

        public void SendMessageToAll(Message message)
        {
            // Enumerating a ConcurrentDictionary does not throw when sessions start or stop
            // meanwhile, but a session added or removed during the loop may or may not get the
            // message.
            foreach (var stream in _streams)
            {
                stream.Value.OnNext(new SessionMessage(stream.Key, message));
            }
        }

        public void SendMessage(Session session, Message message)
        {
            if (_streams.TryGetValue(session, out var stream))
            {
                stream.OnNext(new SessionMessage(session, message));
            }
        }

        public IObservable<SessionMessage> GetMessageStream(Session session)
        {
            // A session without a stream gets an empty stream that completes at once, so a
            // subscriber made before OnPreSessionStart or after OnPostSessionStop receives nothing
            // and is never attached to a later stream.
            return _streams.TryGetValue(session, out var stream) ? stream : Observable.Empty<SessionMessage>();
        }
    }
}
