/*
 * Default IChildScreen whose initialization and activation hooks do nothing and return
 * Disposable.Empty, so subclasses override only the hooks they need.
 */
namespace TalriZo.Views.Common
{
    using System;
    using System.Reactive.Disposables;

    using Caliburn.Micro;

    public class ChildScreenBase : PropertyChangedBase, IChildScreen
    {
        public virtual IDisposable OnChildInitialize() => Disposable.Empty;

        public virtual IDisposable OnChildActivation() => Disposable.Empty;
    }
}
