/*
 * Fans each message from the receiver bus out to every handler and exposes the combined work as
 * one shared observable. The constructor builds the pipeline once and HandleMessages hands it out.
 * Publish and RefCount subscribe to the bus when the first subscriber arrives and dispose that
 * subscription after the last one leaves. Each message is logged and passed to all handlers, and a
 * handler error resubscribes the chain through Retry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using TalriZo.Network.Messages.Bus;
using TalriZo.Rx;
using TalriZo.Utils;
using TalriZo.Utils.Rx;

namespace TalriZo.Network.Messages.Handlers
{
    /// <summary>
    /// Routes every received message to all handlers. Every caller shares one pipeline.
    /// </summary>
    public class GlobalMessageHandler
    {
        private readonly IMessageReceiverBus _receiverBus;
        private readonly IReadOnlyCollection<MessageHandler> _handlers;
        private readonly IObservable<Unit> _sharedObservable;

        public GlobalMessageHandler(IMessageReceiverBus receiverBus, IReadOnlyCollection<MessageHandler> handlers)
        {
            _receiverBus = receiverBus ?? throw new ArgumentNullException(nameof(receiverBus));
            _handlers = handlers ?? throw new ArgumentNullException(nameof(handlers));
            _sharedObservable = CreateSharedObservable();
        }

        /// <summary>
        /// Every call returns the same instance, so all subscribers share one bus subscription
        /// instead of each starting its own.
        /// </summary>
        public IObservable<Unit> HandleMessages()
        {
            return _sharedObservable;
        }

        private IObservable<Unit> CreateSharedObservable()
        {
            // Each activation gets its own loop thread, disposed in Finally. Messages are observed
            // one at a time in arrival order.
            return Observable.Defer(() =>
                             {
                                 var eventLoopScheduler = new EventLoopScheduler();
                                 // Retry sits inside Defer and before Finally, so a handler error
                                 // resubscribes to the bus on the same loop thread. The scheduler
                                 // is disposed only when the whole activation ends. Retry has no
                                 // limit, so a handler that always fails is resubscribed each
                                 // time.
                                 return _receiverBus.GetAllMessagesStream()
                                                    .ObserveOn(eventLoopScheduler)
                                                    .Do(LogMessage)
                                                    .SelectMany(Handle)
                                                    .Retry()
                                                    .Select(t => Unit.Default)
                                                    .Finally(eventLoopScheduler.SafeEventLoopDispose);
                             })
                             .Publish()
                             .RefCount();
        }

        private static void LogMessage(SessionMessage message)
        {
            Logger.Info($"Received the message {message.Message}");
        }

        private IObservable<Unit> Handle(SessionMessage message)
        {
            // All handlers get the message. A failure is sent to analytics before it reaches
            // Retry.
            return Observable.Merge(_handlers.Select(handler => handler.Handle(message)
                                                                        .DoOnError(OnMessageHandlerError)));
        }

        private static void OnMessageHandlerError(Exception ex)
        {
            Analytics.SendEvent("errors", "message_handler_failed", ex.Message);
        }
    }
}
