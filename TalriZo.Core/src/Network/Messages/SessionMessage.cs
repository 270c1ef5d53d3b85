/*
 * Pairs a protobuf Message with its session. The one-argument constructor leaves Session null,
 * which is what IsGlobal reports. The two-argument constructor rejects a null session, so such
 * messages are never global.
 */
using System;
using TalriZo.Sessions;

namespace TalriZo.Network.Messages
{
    public class SessionMessage
    {
        public SessionMessage(Message message)
        {
            Message = message ?? throw new ArgumentNullException(nameof(message));
        }

        public SessionMessage(Session session, Message message)
        {
            Session = session ?? throw new ArgumentNullException(nameof(session));
            Message = message ?? throw new ArgumentNullException(nameof(message));
        }

        public Session Session { get; }

        public Message Message { get; }

        public bool IsGlobal => Session == null;
    }
}
