/*
 * Keeps a volume slider and a remote session's volume in step in both directions. Volume updates
 * from the controller stream arrive on the main thread and are copied into Minimum, Maximum and
 * Value. Slider value changes reported by the view are sent back through Change. Drag state, the
 * time of the last user change and a system-change flag keep the two directions from feeding each
 * other, and Dispose ends the stream subscription.
 */
using System;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using TalriZo.Rx;
using TalriZo.Remote.Audio;
using TalriZo.Sessions;
using TalriZo.Views.Common;
using System.Reactive.Concurrency;

namespace TalriZo.Views.Main {
    public class SessionControllerVM : IDisposable {
        private readonly Session _session;
        private readonly AndroidVolumeController _androidVolumeController;
        private readonly ISchedulers _schedulers;
        private readonly IDisposable _disposable;

        public ObservableValue<int> Minimum { get; } = new ObservableValue<int>();

        public ObservableValue<int> Maximum { get; } = new ObservableValue<int>();

        public ObservableValue<int> Value { get; } = new ObservableValue<int>();

        public ObservableValue<bool> HasValue { get; } = new ObservableValue<bool>();

        public SessionControllerVM(Session session, AndroidVolumeController androidVolumeController, ISchedulers schedulers) {
            _session = session ?? throw new ArgumentNullException(nameof(session));
            _androidVolumeController = androidVolumeController ?? throw new ArgumentNullException(nameof(androidVolumeController));
            _schedulers = schedulers ?? throw new ArgumentNullException(nameof(schedulers));
            _disposable = new CompositeDisposable(ObserveAndroidVolume());
        }

        /// <summary>
        /// Starts at MinValue so the elapsed time is huge and the first incoming volume is never
        /// held back.
        /// </summary>
        private DateTimeOffset _lastUserChange = DateTimeOffset.MinValue;

        public TimeSpan ElapsedTimeSinceLastUserChange => DateTimeOffset.UtcNow.Subtract(_lastUserChange);

        private IDisposable ObserveAndroidVolume() {
            return _androidVolumeController.VolumeStream(_session, _schedulers.Io()).ObserveOn(_schedulers.MainThread()).Subscribe(Render);
        }

        private void Render(AndroidVolume volume) {
            // Incoming values are dropped while the thumb is being dragged and for one second
            // after a user change, so a stale remote value cannot pull the slider back.
            if (_isDragging) return;
            if (ElapsedTimeSinceLastUserChange.TotalSeconds < 1) return;

            // While this flag is set, OnValueChanged ignores any value change that the assignments
            // below trigger through the view, instead of sending it back.
            _isSystemChange = true;
            Minimum.Value = volume.Min;
            Maximum.Value = volume.Max;
            Value.Value = volume.Value;
            HasValue.Value = true;
            _isSystemChange = false;
        }

        private bool _isSystemChange;
        private bool _isDragging;

        internal void OnDragCompleted() {
            _isDragging = false;
        }

        internal void OnDragStarted() {
            _isDragging = true;
        }

        internal void OnValueChanged() {
            if (_isSystemChange) return;

            OnUserChange();
        }

        private void OnUserChange() {
            _lastUserChange = DateTimeOffset.UtcNow;
            SendNewVolume();
        }

        private void SendNewVolume() {
            _androidVolumeController.Change(_session, Value.Value);
        }

        public void Dispose() {
            _disposable.Dispose();
        }
    }
}
