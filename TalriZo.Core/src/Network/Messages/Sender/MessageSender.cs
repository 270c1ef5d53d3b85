/*
 * Session task that writes this session's outgoing messages to its message stream. It subscribes
 * to the sender bus's messages for the session and writes each one length-delimited.
 * Observable.Using opens the stream via GetMessageStream and disposes it when the subscription
 * ends. It runs only when the context has a message stream.
 */
using System;
using System.Reactive;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using TalriZo.Network.Messages.Bus;
using TalriZo.Sessions;
using TalriZo.Sessions.Tasks;
using Google.Protobuf;

namespace TalriZo.Network.Messages.Sender
{
    public class MessageSender : ISessionTask
    {
        private readonly IMessageSenderBus _senderBus;

        public MessageSender(IMessageSenderBus senderBus)
        {
            _senderBus = senderBus ?? throw new ArgumentNullException(nameof(senderBus));
        }

        public bool CanExecute(SessionContext context)
        {
            if (context == null)
            {
                throw new ArgumentNullException(nameof(context));
            }

            return context.HasMessageStream();
        }

        public IObservable<Unit> Execute(SessionContext context, EventLoopScheduler loopScheduler)
        {
            if (context == null)
            {
                throw new ArgumentNullException(nameof(context));
            }

            // ObserveOn the event-loop scheduler puts every write on that loop's single thread.
            // Messages published from several threads therefore never interleave on the stream.
            return Observable.Using(context.GetMessageStream, stream => _senderBus.GetMessageStream(context.Session)
                                                                                  .ObserveOn(loopScheduler)
                                                                                  .Do(sessionMessage => Write(stream, sessionMessage.Message))
                                                                                  .Select(_ => Unit.Default));
        }

        private static void Write(System.IO.Stream stream, IMessage message)
        {
            if (stream == null)
            {
                throw new ArgumentNullException(nameof(stream));
            }

            if (message == null)
            {
                throw new ArgumentNullException(nameof(message));
            }

            // WriteDelimitedTo prefixes the message with its length as a varint, which is the
            // framing MessageReceiver's ParseDelimitedFrom reads.
            message.WriteDelimitedTo(stream);
        }
    }
}
