using System;
using System.Net;
using System.Reactive.Linq;
using TalriZo.Network.HeartBeat.Client;
using TalriZo.Rx;
using TalriZo.Utils;

namespace TalriZo.Network.HeartBeat
{
    /// <summary>
    /// The one heartbeat receive loop of the app, shared by every session while any listens. A
    /// failure is reported and listening starts again with a new client.
    /// </summary>
    public class HeartbeatGlobalListener
    {
        private static readonly TimeSpan RetryDelay = TimeSpan.FromSeconds(5);

        private readonly IObservable<IPAddress> _heartbeats;

        public HeartbeatGlobalListener(IHeartbeatUdpClientFactory clientFactory, ISchedulers schedulers)
        {
            if (clientFactory == null) throw new ArgumentNullException(nameof(clientFactory));
            if (schedulers == null) throw new ArgumentNullException(nameof(schedulers));

            _heartbeats = Observable.Using(clientFactory.Create, client =>
                {
                    client.Bind();
                    return Observables.Infinite(() => ReceiveSender(client), schedulers.Io());
                })
                .DoOnError(ex => Analytics.SendEvent("heartbeat", "failed_to_listen", ex.Message))
                .DelayedRetry(RetryDelay)
                .Publish()
                .RefCount();
        }

        /// <summary>
        /// The address of the phone behind each heartbeat.
        /// </summary>
        public IObservable<IPAddress> Listen() => _heartbeats;

        private static IPAddress ReceiveSender(IHeartbeatUdpClient client)
        {
            var sender = new IPEndPoint(IPAddress.Any, 0);
            client.Receive(ref sender);
            return sender.Address;
        }
    }
}
