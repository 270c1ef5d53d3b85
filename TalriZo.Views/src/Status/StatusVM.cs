using System;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Windows.Media;
using TalriZo.Guards;
using TalriZo.Rx;
using TalriZo.Sessions;
using TalriZo.Utils;
using TalriZo.Views.Common;

namespace TalriZo.Views.Status
{
    /// <summary>
    /// Whether phones can connect, or why not, and the time left before the phones beyond the
    /// first are disconnected for want of premium.
    /// </summary>
    public class StatusVM : ChildScreenBase
    {
        private static readonly TimeSpan CountdownInterval = TimeSpan.FromSeconds(1);

        private readonly RxBus<AppStatus> _statusBus;
        private readonly MultiSessionGuard _multiSessionGuard;
        private readonly ISchedulers _schedulers;

        /// <summary>
        /// Until the first status arrives the server is still starting.
        /// </summary>
        public ObservableValue<string> StatusText { get; } = new ObservableValue<string>("Starting...");

        /// <summary>
        /// Null, so nothing is drawn, until the first status arrives.
        /// </summary>
        public ObservableValue<SolidColorBrush> Color { get; } = new ObservableValue<SolidColorBrush>();

        public ObservableValue<string> ErrorText { get; } = new ObservableValue<string>();

        public ObservableValue<bool> HasError { get; } = new ObservableValue<bool>();

        public ObservableValue<string> DisconnectCountdownText { get; } = new ObservableValue<string>();

        public ObservableValue<bool> IsDisconnectCountdownVisible { get; } = new ObservableValue<bool>();

        public StatusVM(RxBus<AppStatus> statusBus, MultiSessionGuard multiSessionGuard, ISchedulers schedulers)
        {
            _statusBus = statusBus ?? throw new ArgumentNullException(nameof(statusBus));
            _multiSessionGuard = multiSessionGuard ?? throw new ArgumentNullException(nameof(multiSessionGuard));
            _schedulers = schedulers ?? throw new ArgumentNullException(nameof(schedulers));
        }

        public override IDisposable OnChildInitialize()
        {
            return new CompositeDisposable
            {
                ObserveStatus(),
                ObserveDisconnectCountdown()
            };
        }

        /// <summary>
        /// The bus does not replay, but the server sends its status with every broadcast.
        /// </summary>
        private IDisposable ObserveStatus()
        {
            return _statusBus.Stream()
                .ObserveOn(_schedulers.MainThread())
                .Subscribe(Render);
        }

        private IDisposable ObserveDisconnectCountdown()
        {
            return _multiSessionGuard
                .WillDisconnectCountdownStream(CountdownInterval, _schedulers.Io())
                .ObserveOn(_schedulers.MainThread())
                .Subscribe(RenderCountdown);
        }

        private void Render(AppStatus status)
        {
            if (status.IsServerRunning)
            {
                StatusText.Value = "Running";
                Color.Value = BrandColors.PrimaryGreen;
                HasError.Value = false;
                return;
            }

            StatusText.Value = "Not running";
            Color.Value = BrandColors.PrimaryRed;
            ErrorText.Value = status.Error.FindUpMostMessage() ?? status.Error.GetType().Name;
            HasError.Value = true;
        }

        /// <summary>
        /// The countdown goes below zero while the extra phones are being disconnected; it is
        /// hidden from zero down.
        /// </summary>
        private void RenderCountdown(TimeSpan remaining)
        {
            var isCounting = remaining > TimeSpan.Zero;
            if (isCounting)
            {
                var seconds = (int)Math.Ceiling(remaining.TotalSeconds);
                DisconnectCountdownText.Value =
                    $"The free version streams to one phone at a time. The other phones will be disconnected in {seconds} s.";
            }

            IsDisconnectCountdownVisible.Value = isCounting;
        }
    }
}
