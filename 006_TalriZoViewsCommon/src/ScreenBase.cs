namespace TalriZo.Views.Common
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reactive.Disposables;

    using TalriZo.Rx;

    using Caliburn.Micro;

    public class ScreenBase : Screen
    {
        protected virtual IEnumerable<IChildScreen> GetChildren()
        {
            return Enumerable.Empty<IChildScreen>();
        }

        /// <summary>
        /// Initialization results live until the screen closes. GetChildren is called anew here and
        /// in OnActivate.
        /// </summary>
        protected override void OnInitialize()
        {
            base.OnInitialize();
            foreach (var child in GetChildren()) child.OnChildInitialize().AddTo(this.CloseDisposables);
        }

        protected override void OnActivate()
        {
            base.OnActivate();
            // Activation results are recreated on every activation and disposed on every
            // deactivation.
            foreach (var child in GetChildren()) child.OnChildActivation().AddTo(this.ActivationDisposables);
        }

        protected override void OnDeactivate(bool close)
        {
            base.OnDeactivate(close);
            // CompositeDisposable.Clear disposes the removed items. Activation resources end on
            // every deactivation, and close resources end only when close is true.
            this.ActivationDisposables.Clear();

            if (close)
            {
                this.CloseDisposables.Clear();
            }
        }

        protected ICollection<IDisposable> ActivationDisposables { get; } = new CompositeDisposable();

        protected ICollection<IDisposable> CloseDisposables { get; } = new CompositeDisposable();
    }
}
