/*
 * Turns exceptions into Error records and adds them to the ErrorStore, using a description from a
 * remotely fetched matcher collection when one matches. Dispatch starts the work on the IO
 * scheduler and returns at once. Failures along the way are absorbed, so they never reach the
 * caller.
 */
using System;
using System.Reactive;
using System.Reactive.Linq;
using TalriZo.Common;
using TalriZo.Rx;

namespace TalriZo.Errors
{
    public class ExceptionDispatcher
    {
        private readonly ErrorStore _store;
        private readonly IRemoteConfig<ErrorDescriptionMatcherCollection> _remoteConfig;
        private readonly ISchedulers _schedulers;

        public ExceptionDispatcher(ErrorStore store, IRemoteConfig<ErrorDescriptionMatcherCollection> remoteConfig,
            ISchedulers schedulers)
        {
            _store = store ?? throw new ArgumentNullException(nameof(store));
            _remoteConfig = remoteConfig ?? throw new ArgumentNullException(nameof(remoteConfig));
            _schedulers = schedulers ?? throw new ArgumentNullException(nameof(schedulers));
        }

        public void Dispatch(Exception exception)
        {
            if (exception == null) throw new ArgumentNullException(nameof(exception));

            // Matching is done against the current remote configuration, and the time stamp is
            // taken when the configuration arrives rather than when Dispatch is called.
            _remoteConfig.Get()
                .Select(matchers => CreateError(matchers, new TimedException(exception, DateTime.UtcNow)))
                // Without a configuration the error is stored as it was raised.
                .Catch<Error, Exception>(_ => Observable.Return(Error.FromRawException(exception, DateTime.UtcNow)))
                .Do(_store.AddNewError)
                .SubscribeOn(_schedulers.Io())
                .Catch<Error, Exception>(_ => Observable.Empty<Error>())
                .Subscribe();
        }

        private static Error CreateError(ErrorDescriptionMatcherCollection matchers, TimedException timedException)
        {
            var description = matchers.FindDescription(timedException.Exception);
            // A null description means no matcher recognised the exception, so the exception is
            // kept in raw form.
            if (description != null)
            {
                return new Error(description, timedException.Exception, timedException.OccurrenceTimeUtc);
            }

            return Error.FromRawException(timedException.Exception, timedException.OccurrenceTimeUtc);
        }
    }
}
