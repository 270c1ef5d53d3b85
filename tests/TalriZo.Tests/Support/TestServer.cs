/*
 * Builds the server the way the program wires it, on loopback with free ports. It exposes the
 * buses, blacklist, error store and session management so tests can drive and inspect them. Each
 * session gets three tasks: heartbeat listening, message sending and message receiving. Start
 * subscribes the session manager, the message handlers and the global heartbeat listener, and
 * keeps all three subscriptions in one CompositeDisposable that Dispose releases.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Windows.Threading;
using TalriZo.Common;
using TalriZo.Config;
using TalriZo.Errors;
using TalriZo.Guards;
using TalriZo.Network;
using TalriZo.Network.HeartBeat;
using TalriZo.Network.HeartBeat.Client;
using TalriZo.Network.Listener;
using TalriZo.Network.Messages.Bus;
using TalriZo.Network.Messages.Handlers;
using TalriZo.Network.Messages.Receiver;
using TalriZo.Network.Messages.Sender;
using TalriZo.Network.Payload;
using TalriZo.Rx;
using TalriZo.Sessions;
using TalriZo.Sessions.Tasks;
using TalriZo.Tests.Utils;
using TalriZo.Utils;

namespace TalriZo.Tests.Support
{
    /// <summary>
    /// The server joined as the program joins it, on free loopback ports, with the session tasks
    /// that run without a Windows audio device.
    /// </summary>
    public sealed class TestServer : IDisposable
    {
        /// <summary>
        /// The schedulers use the dispatcher of the thread that constructs the server.
        /// </summary>
        public readonly ISchedulers Schedulers = new DefaultSchedulers(Dispatcher.CurrentDispatcher);
        public readonly ClientBlacklist Blacklist = new ClientBlacklist();
        public readonly MessageSenderBus SenderBus = new MessageSenderBus();
        public readonly RxBus<SessionHeartbeat> Heartbeats = new RxBus<SessionHeartbeat>();
        public readonly RxBus<AppStatus> Status = new RxBus<AppStatus>();
        public readonly IAppConfig Config;
        public readonly ErrorStore Errors;
        public readonly SessionManagement Sessions;
        private readonly MessageReceiverBus _receiverBus = new MessageReceiverBus();
        private readonly HeartbeatGlobalListener _heartbeatListener;
        private IDisposable _running;

        public TestServer()
        {
            TestLogger.EnsureInitialized();
            Config = new AppConfig(FreePort(), FreePort(), IPAddress.Loopback);
            Errors = new ErrorStore(Schedulers);
            // Error descriptions are matched against an empty collection served by
            // FixedRemoteConfig, so nothing is downloaded.
            var dispatcher = new ExceptionDispatcher(Errors, new FixedRemoteConfig<ErrorDescriptionMatcherCollection>(new ErrorDescriptionMatcherCollection()), Schedulers);
            // One listener is shared by every session; each session's HeartbeatSessionListener
            // uses it and publishes into Heartbeats.
            _heartbeatListener = new HeartbeatGlobalListener(new HeartbeatUdpClientFactory(Config), Schedulers);
            // The factory lambda runs once per session, so each session gets its own task
            // instances and PacketCache. SenderBus is both a session task and a life-cycle
            // listener.
            Sessions = new SessionManagement(
                new ClientListener(Config, Blacklist, dispatcher, Schedulers),
                new ServerBroadcaster(Config, Schedulers),
                new SessionFactory(() => new Session(
                    new ISessionTask[]
                    {
                        new HeartbeatSessionListener(_heartbeatListener, Heartbeats),
                        new MessageSender(SenderBus),
                        new MessageReceiver(_receiverBus, Schedulers)
                    },
                    new PacketCache())),
                new SessionLifeCycleAwareCollection(new ISessionLifeCycleAware[] { SenderBus }),
                dispatcher,
                Status,
                Config);
        }

        /// <summary>
        /// Starts the server, the heartbeat listener and the message handlers that run without
        /// Windows devices, as the program does.
        /// </summary>
        public TestServer Start()
        {
            // These three handlers are the ones that need no Windows device. They consume what
            // MessageReceiver puts on the receiver bus.
            var handlers = new GlobalMessageHandler(_receiverBus, new MessageHandler[]
            {
                new RetransmissionMessageHandler(SenderBus),
                new AndroidVolumeMessageHandler(),
                new StopMessageHandler()
            });
            _running = new CompositeDisposable(
                Sessions.Start().Subscribe(),
                handlers.HandleMessages().Subscribe(),
                _heartbeatListener.Listen().Subscribe());
            return this;
        }

        /// <summary>
        /// Blocks until the session list has exactly count entries. The Rx Timeout raises a
        /// TimeoutException after ten seconds.
        /// </summary>
        public Session[] WaitForSessions(int count) =>
            Sessions.SessionsStream(Schedulers.Io())
                .FirstAsync(sessions => sessions.Count == count)
                .Timeout(TimeSpan.FromSeconds(10))
                .Wait()
                .ToArray();

        /// <summary>
        /// Waits until the error list is non-empty and returns its last entry, or throws a
        /// TimeoutException after ten seconds.
        /// </summary>
        public Error WaitForError() =>
            Errors.StreamErrors()
                .FirstAsync(errors => errors.Count > 0)
                .Timeout(TimeSpan.FromSeconds(10))
                .Wait()
                .Last();

        public void Dispose()
        {
            // The null check covers a server that was never started.
            _running?.Dispose();
        }

        /// <summary>
        /// A port free for both TCP and UDP, as the main port must be.
        /// </summary>
        private static int FreePort()
        {
            while (true)
            {
                // The OS picks a free TCP port, and the listener holds it while the same number is
                // tried for UDP, so the TCP side stays free during the check.
                var listener = new TcpListener(IPAddress.Any, 0);
                listener.Start();
                var port = ((IPEndPoint)listener.LocalEndpoint).Port;
                try
                {
                    // The UDP socket is disposed before the port is returned. On a SocketException
                    // the loop tries another port, and finally stops the TCP listener in both
                    // cases.
                    using (new UdpClient(new IPEndPoint(IPAddress.Any, port)))
                    {
                        return port;
                    }
                }
                catch (SocketException)
                {
                    // Taken for UDP; try another.
                }
                finally
                {
                    listener.Stop();
                }
            }
        }
    }

    /// <summary>
    /// An IRemoteConfig that emits the given value on every Get, with no download or cache behind
    /// it.
    /// </summary>
    public class FixedRemoteConfig<T> : IRemoteConfig<T>
    {
        private readonly T _value;

        public FixedRemoteConfig(T value)
        {
            _value = value;
        }

        public IObservable<T> Get() => Observable.Return(_value);
    }
}
