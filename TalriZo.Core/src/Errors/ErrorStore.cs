/*
 * Keeps a short list of recent errors and publishes a copied snapshot after every change.
 * AddNewError either replaces the error whose exception AreEquivalent pairs with the new one, or
 * appends and trims to five. All changes and publishing happen under one lock on the store.
 * StreamErrors replays the latest snapshot on the Io scheduler and skips snapshots that
 * CollectionComparer finds equal to the previous one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using TalriZo.Rx;
using TalriZo.Utils;

namespace TalriZo.Errors
{
    /// <summary>
    ///     Keeps a certain number of errors and send the changes over an observable.
    /// </summary>
    public class ErrorStore
    {
        /// <summary>
        /// Trimming follows each append, so the list never exceeds five: adding a sixth removes
        /// index 0, the oldest.
        /// </summary>
        private const int MaxErrorCount = 5;
        private readonly ISchedulers _schedulers;
        private readonly IList<Error> _errors = new List<Error>();
        /// <summary>
        /// Starts with an empty array, so a subscriber gets an empty collection before any error is
        /// added.
        /// </summary>
        private readonly SubjectBase<IReadOnlyCollection<Error>> _errorSubject = new BehaviorSubject<IReadOnlyCollection<Error>>(new Error[0]);

        public ErrorStore(ISchedulers schedulers)
        {
            _schedulers = schedulers ?? throw new ArgumentNullException(nameof(schedulers));
        }

        public IObservable<IReadOnlyCollection<Error>> StreamErrors()
        {
            return _errorSubject
                .ObserveOn(_schedulers.Io())
                .DistinctUntilChanged(new CollectionComparer<Error>());
        }

        public void AddNewError(Error error)
        {
            if (error == null) throw new ArgumentNullException(nameof(error));

            // Check, mutation and publish share one lock, so concurrent adds cannot interleave
            // between finding an equivalent error and replacing it.
            lock (this)
            {
                if (HasEquivalentError(error.Exception))
                {
                    ReplaceEquivalentError(error);
                }
                else
                {
                    AddError(error);
                    TrimIfTooManyErrors();
                }

                // ToList hands subscribers a copy, so later changes to _errors do not alter a
                // snapshot already sent.
                SendErrors(_errors.ToList());
            }
        }

        /// <summary>
        ///     Removes all the errors and sends empty error collection.
        /// </summary>
        public void ClearAll()
        {
            lock (this)
            {
                _errors.Clear();
                SendErrors(new Error[0]);
            }
        }

        private void SendErrors(IReadOnlyCollection<Error> errors)
        {
            _errorSubject.OnNext(errors);
        }

        private bool HasEquivalentError(Exception ex)
        {
            return _errors.Any(t => ex.AreEquivalent(t.Exception));
        }

        private void AddError(Error error)
        {
            _errors.Add(error);
        }

        private void ReplaceEquivalentError(Error newError)
        {
            var oldError = _errors.FirstOrDefault(t => newError.Exception.AreEquivalent(t.Exception));
            _errors.Remove(oldError);
            // Re-adding at the end makes a repeated error count as the newest, so it is the last
            // to be trimmed.
            _errors.Add(newError);
        }

        private void TrimIfTooManyErrors()
        {
            if (_errors.Count > MaxErrorCount)
            {
                _errors.RemoveAt(0);
            }
        }
    }
}
