/*
 * Merges the messages received from every session into one stream, each paired with its session.
 * Subject.Synchronize serializes OnNext calls made from several threads, and subscribers see only
 * messages received after they subscribe.
 */
using System;
using System.Reactive.Subjects;
using TalriZo.Sessions;

namespace TalriZo.Network.Messages.Bus
{
    public class MessageReceiverBus : IMessageReceiverBus
    {
        private readonly ISubject<SessionMessage> _messages = Subject.Synchronize(new Subject<SessionMessage>());

        public void NotifyReceived(Session session, Message message)
        {
            _messages.OnNext(new SessionMessage(session, message));
        }

        public IObservable<SessionMessage> GetAllMessagesStream() => _messages;
    }
}
