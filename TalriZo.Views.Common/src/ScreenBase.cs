/*
 * Extends the Caliburn.Micro Screen lifecycle to child screens. On initialization and activation
 * it asks each child returned by GetChildren for a disposable and stores it. On deactivation it
 * disposes those tied to activation, and also those tied to initialization when the screen closes.
 */
namespace TalriZo.Views.Common
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reactive.Disposables;
    using System.Threading;
    using System.Threading.Tasks;

    using TalriZo.Rx;

    using Caliburn.Micro;

    public class ScreenBase : Screen
    {
        /// <summary>
        /// Called again in each hook, so an override that builds new children on each call hands
        /// different objects to initialization and activation.
        /// </summary>
        protected virtual IEnumerable<IChildScreen> GetChildren()
        {
            return Enumerable.Empty<IChildScreen>();
        }

        protected virtual void OnInitialize()
        {
            // Initialization disposables live until close, so they outlast repeated activate and
            // deactivate cycles.
            foreach (var child in GetChildren()) child.OnChildInitialize().AddTo(this.CloseDisposables);
        }

        protected virtual void OnActivate()
        {
            foreach (var child in GetChildren()) child.OnChildActivation().AddTo(this.ActivationDisposables);
        }

        protected virtual void OnDeactivate(bool close)
        {
            // Clear on a CompositeDisposable disposes each item and empties it, so the next
            // activation starts with an empty set.
            this.ActivationDisposables.Clear();

            if (close)
            {
                this.CloseDisposables.Clear();
            }
        }

        // Core 5's Screen has only async hooks; these drive the synchronous ones above, after the
        // base Screen's own work.
        protected override async Task OnInitializedAsync(CancellationToken cancellationToken)
        {
            await base.OnInitializedAsync(cancellationToken);
            OnInitialize();
        }

        protected override async Task OnActivatedAsync(CancellationToken cancellationToken)
        {
            await base.OnActivatedAsync(cancellationToken);
            OnActivate();
        }

        protected override async Task OnDeactivateAsync(bool close, CancellationToken cancellationToken)
        {
            await base.OnDeactivateAsync(close, cancellationToken);
            OnDeactivate(close);
        }

        /// <summary>
        /// Typed as ICollection so subclasses can add their own subscriptions; both are
        /// CompositeDisposable, whose Clear disposes every item.
        /// </summary>
        protected ICollection<IDisposable> ActivationDisposables { get; } = new CompositeDisposable();

        protected ICollection<IDisposable> CloseDisposables { get; } = new CompositeDisposable();
    }
}
