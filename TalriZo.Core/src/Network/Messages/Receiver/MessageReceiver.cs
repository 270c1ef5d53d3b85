/*
 * Session task that reads length-delimited protobuf messages from the session's message stream and
 * passes each one, with its session, to the receiver bus. It runs only when the context has a
 * message stream. Observable.Using opens that stream through GetMessageStream and disposes it when
 * the subscription ends. On error, ThrowWrappedException raises a ReceiverException that names the
 * client.
 */
using System;
using System.Reactive;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using TalriZo.Network.Messages.Bus;
using TalriZo.Rx;
using TalriZo.Sessions;
using TalriZo.Sessions.Tasks;

namespace TalriZo.Network.Messages.Receiver
{
    public class MessageReceiver : ISessionTask
    {
        private readonly IMessageReceiverBus _receiverBus;
        private readonly ISchedulers _schedulers;

        public MessageReceiver(IMessageReceiverBus receiverBus, ISchedulers schedulers)
        {
            _receiverBus = receiverBus ?? throw new ArgumentNullException(nameof(receiverBus));
            _schedulers = schedulers ?? throw new ArgumentNullException(nameof(schedulers));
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

            // Parsing is driven with the I/O scheduler, keeping reads off the session's event
            // loop. Each message is published to the bus before a Unit is emitted.
            return Observable.Using(context.GetMessageStream, stream => Observables.Infinite(() => Message.Parser.ParseDelimitedFrom(stream), _schedulers.Io())
                                                                                   .Do(message => _receiverBus.NotifyReceived(context.Session, message))
                                                                                   .DoOnError(ex => ThrowWrappedException(context, ex))
                                                                                   .Select(_ => Unit.Default));
        }

        /// <summary>
        /// Always throws. The message includes the client's name and address, and the original
        /// exception is kept as the inner exception.
        /// </summary>
        private static void ThrowWrappedException(SessionContext context, Exception exception)
        {
            throw new ReceiverException($"The TCP communication to {context.ClientName} ({context.ClientAddress}) stopped working", exception);
        }
    }
}
