/*
 * Listen accepts TCP connections on the IO scheduler and runs each handshake as its own IO work
 * item. A refused or failed handshake closes the connection, reports the problem through the
 * ExceptionDispatcher and returns null, which the stream filters out, so one bad phone never ends
 * the accept loop. Stop pushes on a subject that ends every running Listen stream, and Finally
 * then stops its TcpListener.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Reactive;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using Google.Protobuf;
using TalriZo.Config;
using TalriZo.Errors;
using TalriZo.Guards;
using TalriZo.Rx;
using TalriZo.Utils;

namespace TalriZo.Network.Listener
{
    /// <summary>
    /// Accepts phones on the main TCP port. A phone first sends its ClientConfig and gets the
    /// ServerConfig back, both length-delimited; a phone that is refused is disconnected and the
    /// reason is shown to the user.
    /// </summary>
    public class ClientListener : IClientListener
    {
        private const int HandshakeTimeoutMs = 10000;

        private readonly IAppConfig _appConfig;
        private readonly ClientBlacklist _blacklist;
        private readonly ExceptionDispatcher _exceptionDispatcher;
        private readonly ISchedulers _schedulers;
        /// <summary>
        /// A Subject does not replay, so Stop only ends Listen streams that are already subscribed;
        /// a Stop sent before subscribing has no effect on them.
        /// </summary>
        private readonly Subject<Unit> _stopRequests = new Subject<Unit>();

        public ClientListener(IAppConfig appConfig, ClientBlacklist blacklist, ExceptionDispatcher exceptionDispatcher, ISchedulers schedulers)
        {
            _appConfig = appConfig ?? throw new ArgumentNullException(nameof(appConfig));
            _blacklist = blacklist ?? throw new ArgumentNullException(nameof(blacklist));
            _exceptionDispatcher = exceptionDispatcher ?? throw new ArgumentNullException(nameof(exceptionDispatcher));
            _schedulers = schedulers ?? throw new ArgumentNullException(nameof(schedulers));
        }

        /// <summary>
        /// The port is taken on subscription, so a port in use fails the stream at once.
        /// </summary>
        public IObservable<ClientListenerResult> Listen(ServerConfig serverConfig)
        {
            if (serverConfig == null) throw new ArgumentNullException(nameof(serverConfig));

            // Each subscription creates and starts its own TcpListener, so subscribing twice at
            // once fails the second one on the taken port.
            return Observable.Defer(() =>
            {
                var listener = new TcpListener(IPAddress.Any, _appConfig.MainPort);
                listener.Start();
                // Observable.Start moves each handshake off the accept loop, so a slow phone does
                // not delay the next accept. Null results, meaning refused or failed phones, are
                // dropped by Where.
                return Observables.Infinite(listener.AcceptTcpClient, _schedulers.Io())
                    .SelectMany(client => Observable.Start(() => Handshake(client, serverConfig), _schedulers.Io()))
                    .Where(result => result != null)
                    .TakeUntil(_stopRequests)
                    .Finally(listener.Stop);
            });
        }

        public void Stop()
        {
            _stopRequests.OnNext(Unit.Default);
        }

        private ClientListenerResult Handshake(TcpClient client, ServerConfig serverConfig)
        {
            // The address is read before the try block so the catch can name the phone in its
            // message.
            var address = ((IPEndPoint)client.Client.RemoteEndPoint).Address;
            try
            {
                if (_blacklist.Contains(address.ToString()))
                {
                    throw new ClientConfigurationException($"The phone at {address} was disconnected earlier and cannot connect again until the app restarts.", null);
                }

                var stream = client.GetStream();
                // The timeout is set before reading, so a phone that connects but never sends its
                // config makes the parse throw after 10 seconds instead of blocking a pool thread
                // forever.
                client.ReceiveTimeout = HandshakeTimeoutMs;
                var clientConfig = ClientConfig.Parser.ParseDelimitedFrom(stream);
                // An outdated phone is refused before the server config is written, so it never
                // receives it.
                if (AppUtils.IsSemVerInferiorTo(clientConfig.AppVersion, ClientVersions.V0_8_0))
                {
                    throw new ClientConfigurationException($"The phone {clientConfig.Name} ({address}) runs version {clientConfig.AppVersion} of the app; version {ClientVersions.V0_8_0} or newer is needed.", null);
                }

                serverConfig.WriteDelimitedTo(stream);
                // Zero means no timeout, so later reads by the session are not cut off at 10
                // seconds.
                client.ReceiveTimeout = 0;
                return new ClientListenerResult(client, clientConfig);
            }
            catch (Exception ex)
            {
                // Any failure closes the connection. An exception that is not already a
                // ClientConfigurationException is wrapped in one that keeps it as the inner
                // exception, and the null return lets the accept loop continue.
                client.Close();
                _exceptionDispatcher.Dispatch(ex as ClientConfigurationException
                    ?? new ClientConfigurationException($"The phone at {address} could not connect: {ex.Message}", ex));
                return null;
            }
        }
    }
}
