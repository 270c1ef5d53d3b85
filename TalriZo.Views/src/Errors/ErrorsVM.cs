/*
 * Shows the error store's contents as one dismissible card, kept up to date on the main thread.
 * OnChildInitialize subscribes to the store's stream and returns the subscription for the owning
 * screen to dispose. Each emitted collection replaces the card, or sets it to null when the
 * collection is empty. Items run newest first with separators between them, and the card's dismiss
 * callback clears the store.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using TalriZo.Errors;
using TalriZo.Rx;
using TalriZo.Utils;
using TalriZo.Views.Common;
using TalriZo.Views.Common.Cards;

namespace TalriZo.Views.Errors
{
    /// <summary>
    /// The errors the user must see, newest first, on one card; dismissing the card clears them
    /// all.
    /// </summary>
    public class ErrorsVM : ChildScreenBase
    {
        private readonly ErrorStore _errorStore;
        private readonly ISchedulers _schedulers;

        /// <summary>
        /// Null while there is no error.
        /// </summary>
        public ObservableValue<DismissibleCardVM> Card { get; } = new ObservableValue<DismissibleCardVM>();

        public ErrorsVM(ErrorStore errorStore, ISchedulers schedulers)
        {
            _errorStore = errorStore ?? throw new ArgumentNullException(nameof(errorStore));
            _schedulers = schedulers ?? throw new ArgumentNullException(nameof(schedulers));
        }

        public override IDisposable OnChildInitialize()
        {
            // ObserveOn makes Render run on the main thread, whatever thread the store emits on.
            return _errorStore
                .StreamErrors()
                .ObserveOn(_schedulers.MainThread())
                .Subscribe(Render);
        }

        private void Render(IReadOnlyCollection<Error> errors)
        {
            // A new card is built for every emission rather than updating the previous one.
            Card.Value = errors.Count > 0 ? new DismissibleCardVM("Errors", CreateItems(errors), Dismiss) : null;
        }

        /// <summary>
        /// The store keeps the newest error last.
        /// </summary>
        private static IReadOnlyCollection<object> CreateItems(IEnumerable<Error> errors)
        {
            var items = new List<object>();
            // Reverse puts the newest error first: errors A, B, C give C, separator, B, separator,
            // A.
            foreach (var error in errors.Reverse())
            {
                // A separator goes only between items, never before the first one.
                if (items.Count > 0)
                {
                    items.Add(SeparatorVM.Instance);
                }

                items.Add(new TwoLineCardItemVM(GetTitle(error), GetDetails(error)));
            }

            return items;
        }

        private static string GetTitle(Error error)
        {
            var title = error.Description.Title;
            // The exception's type name is never blank, so every item gets a title.
            return string.IsNullOrWhiteSpace(title) ? error.Exception.GetType().Name : title;
        }

        /// <summary>
        /// The subtitles that have text, then the time, one per line.
        /// </summary>
        private static string GetDetails(Error error)
        {
            var lines = new[]
            {
                error.Description.Subtitle1,
                error.Description.Subtitle2,
                $"Last occurred {error.LastOccurrenceTimeUtc.ToLocalTime():G}"
            };

            // Blank subtitles are dropped so no empty lines appear; the time line always has text,
            // so the details are never empty.
            return string.Join(Environment.NewLine, lines.Where(t => !string.IsNullOrWhiteSpace(t)));
        }

        private void Dismiss()
        {
            Analytics.SendEvent("errors", "dismissed_errors");
            _errorStore.ClearAll();
        }
    }
}
