/*
 * StartBroadcast serializes the config once and then sends the same bytes on a timer through a
 * broadcast-enabled UdpClient. The client lives only as long as the subscription, so disposing the
 * subscription ends broadcasting and frees the socket.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Reactive;
using System.Reactive.Linq;
using Google.Protobuf;
using TalriZo.Config;
using TalriZo.Rx;

namespace TalriZo.Network
{
    /// <summary>
    /// Sends the server config as one UDP datagram to the broadcast port every second, so phones on
    /// the network can list this PC.
    /// </summary>
    public class ServerBroadcaster : IServerBroadcaster
    {
        private static readonly TimeSpan Interval = TimeSpan.FromSeconds(1);

        private readonly IAppConfig _appConfig;
        private readonly ISchedulers _schedulers;

        public ServerBroadcaster(IAppConfig appConfig, ISchedulers schedulers)
        {
            _appConfig = appConfig ?? throw new ArgumentNullException(nameof(appConfig));
            _schedulers = schedulers ?? throw new ArgumentNullException(nameof(schedulers));
        }

        public IObservable<Unit> StartBroadcast(ServerConfig config)
        {
            if (config == null) throw new ArgumentNullException(nameof(config));

            // The config is serialized once per call, so changes made later to the ServerConfig
            // object are not broadcast; a new StartBroadcast call is needed to send new values.
            var datagram = config.ToByteArray();
            var destination = new IPEndPoint(_appConfig.BroadcastAddress, _appConfig.BroadcastPort);

            // Observable.Using creates one UdpClient per subscription and disposes it when the
            // subscription ends. The timer's zero due time sends the first datagram at once, and a
            // Send that throws inside Select ends the stream with an error.
            return Observable.Using(
                () => new UdpClient { EnableBroadcast = true },
                client => Observable.Timer(TimeSpan.Zero, Interval, _schedulers.Io())
                    .Select(_ =>
                    {
                        client.Send(datagram, datagram.Length, destination);
                        return Unit.Default;
                    }));
        }
    }
}
