using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Reactive;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using TalriZo.Network.Payload;
using TalriZo.Sessions.Tasks;
using TalriZo.Utils.Rx;

namespace TalriZo.Sessions
{
    /// <summary>
    /// One connected phone. The container creates it with one instance of every session task;
    /// Run starts the tasks and Dispose ends them.
    /// </summary>
    public class Session : IDisposable
    {
        private readonly IReadOnlyCollection<ISessionTask> _tasks;
        private readonly AsyncSubject<Unit> _stopped = new AsyncSubject<Unit>();
        private SessionContext _context;

        public Session(IEnumerable<ISessionTask> tasks, PacketCache packetCache)
        {
            _tasks = tasks?.ToArray() ?? throw new ArgumentNullException(nameof(tasks));
            PacketCache = packetCache ?? throw new ArgumentNullException(nameof(packetCache));
        }

        public DateTime CreationTime { get; } = DateTime.UtcNow;

        public PacketCache PacketCache { get; }

        public SessionValues Values { get; } = new SessionValues();

        public string ClientName => _context?.ClientName;

        public IPAddress ClientAddress => _context?.ClientAddress;

        /// <summary>
        /// Premium is bought on the phone, which reports it in its config.
        /// </summary>
        public bool IsPremium => _context?.ClientNetworkConfig.Config.IsPremium == true;

        /// <summary>
        /// Only a phone that receives messages can be told to disconnect.
        /// </summary>
        public bool CanDisconnect() => _context?.HasMessageStream() == true;

        /// <summary>
        /// Runs every task that can run for this context, each on its own event loop, until the
        /// session is disposed or a task fails; then the phone's connection is closed.
        /// </summary>
        public IObservable<Unit> Run(SessionContext context)
        {
            _context = context ?? throw new ArgumentNullException(nameof(context));

            return _tasks
                .Where(task => task.CanExecute(context))
                .Select(task => Observable.Defer(() =>
                {
                    var loop = new EventLoopScheduler();
                    return task.Execute(context, loop).Finally(loop.SafeEventLoopDispose);
                }))
                .Merge()
                .TakeUntil(_stopped)
                .Finally(context.Dispose);
        }

        public void Dispose()
        {
            _stopped.OnNext(Unit.Default);
            _stopped.OnCompleted();
        }
    }
}
