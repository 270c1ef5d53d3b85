/*
 * Answers a client's request to resend one tick of stream data. The session's packet cache is
 * searched for that tick. If the tick is found, a copy marked as a retransmission and stamped with
 * the current time is sent back through the sender bus. Otherwise a not-found response carrying
 * the requested tick is sent. Messages without a request get an empty sequence.
 */
using System;
using System.Reactive;
using System.Reactive.Linq;
using TalriZo.Network.Messages.Bus;
using TalriZo.Network.Stream;
using TalriZo.Utils;

namespace TalriZo.Network.Messages.Handlers
{
    public class RetransmissionMessageHandler : MessageHandler
    {
        private readonly IMessageSenderBus _senderBus;

        public RetransmissionMessageHandler(IMessageSenderBus senderBus)
        {
            _senderBus = senderBus ?? throw new ArgumentNullException(nameof(senderBus));
        }

        public override IObservable<Unit> Handle(SessionMessage sessionMessage)
        {
            if (sessionMessage == null)
            {
                throw new ArgumentNullException(nameof(sessionMessage));
            }

            var retransmissionRequest = sessionMessage.Message.RetransmissionRequest;
            if (retransmissionRequest == null)
            {
                return Observable.Empty<Unit>();
            }

            // Observable.Start schedules the lookup and send at once, not on subscription, and
            // emits one Unit when they finish.
            return Observable.Start(() =>
            {
                var cachedData = sessionMessage.Session.PacketCache.Find(retransmissionRequest.RequestedTick);
                _senderBus.SendMessage(sessionMessage.Session, cachedData == null ? CreateNotFoundResponse(retransmissionRequest.RequestedTick) : CreateResponse(cachedData));
            });
        }

        /// <summary>
        /// The flag and timestamp are set on new StreamData(data), not on the instance held in the
        /// cache.
        /// </summary>
        private static Message CreateResponse(StreamData data)
        {
            return new Message
            {
                RetransmissionResponse = new RetransmissionResponseMessage
                {
                    Data = new StreamData(data)
                    {
                        IsRetransmission = true,
                        RestransmissionTimestampMs = TimeUtils.ElapsedMsSinceEpoch
                    }
                }
            };
        }

        private static Message CreateNotFoundResponse(long tick)
        {
            return new Message
            {
                NotFoundRetransmissionResponse = new NotFoundRetransmissionResponseMessage
                {
                    RequestedTick = tick
                }
            };
        }
    }
}
