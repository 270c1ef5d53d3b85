using System;
using System.Reactive.Subjects;
using TalriZo.Common;
using TalriZo.Sessions;

namespace TalriZo.Network.Messages.Bus
{
    /// <summary>
    /// Outgoing side of the bus; per-session streams carry only the messages addressed to that
    /// session or sent to all.
    /// </summary>
    public interface IMessageSenderBus
    {
        /// <summary>
        /// Sends a message to all sessions (clients)
        /// </summary>
        /// <param name="message">The message to send</param>
        void SendMessageToAll(Message message);
        
        /// <summary>
        /// Sends a message to the specified session (client)
        /// </summary>
        /// <param name="session">The session to send the message to</param>
        /// <param name="message">The message to send</param>
        void SendMessage(Session session, Message message);

        /// <summary>
        /// Gets a stream of messages that are being sent out to the specified session
        /// </summary>
        /// <param name="session">The session to get a message stream for</param>
        /// <returns>An observable used to subscribe to a stream of messages</returns>
        IObservable<SessionMessage> GetMessageStream(Session session);
    }

    /// <summary>
    /// Incoming side of the bus; every received message is published on one stream, tagged with its
    /// sending session.
    /// </summary>
    public interface IMessageReceiverBus
    {
        /// <summary>
        /// Notifies the bus that a message has been received from a specific session
        /// </summary>
        /// <param name="session">The session that sent the notify message</param>
        /// <param name="message">The message that was notified</param>
        void NotifyReceived(Session session, Message message);

        /// <summary>
        /// Gets the stream of messages that are coming in to the bus, from any session
        /// </summary>
        /// <returns>An observable used to subscribe to a stream of all incoming messages</returns>
        IObservable<SessionMessage> GetAllMessagesStream();
    }
}
