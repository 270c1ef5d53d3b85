/*
 * Card that shows audio capture latency. On initialize it subscribes to the latency store's stream
 * and moves each value to the main thread. There it copies whether audio and sessions are present
 * into flags, and while audio is present it also formats the mean and max latency and decides
 * whether the max is far enough above the mean to show.
 */
using System;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using TalriZo.Audio.Capture;
using TalriZo.Rx;
using TalriZo.Views.Common;
using Caliburn.Micro;

namespace TalriZo.Views.Stats
{
    public class StatsCardVM : ChildScreenBase
    {
        private readonly AudioCaptureLatencyStore _latencyStore;
        private readonly ISchedulers _schedulers;

        /// <summary>
        /// Minimum gap, in ms, between the max and the rounded mean before the max is shown.
        /// </summary>
        private const int DiffInMsBeforeShowingMax = 5;

        public ObservableValue<string> MeanCaptureLatency { get; } = new ObservableValue<string>();

        public ObservableValue<string> MaxCaptureLatency { get; } = new ObservableValue<string>();

        public ObservableValue<bool> CanShowMax { get; } = new ObservableValue<bool>();

        public ObservableValue<bool> HasAudio { get; } = new ObservableValue<bool>();

        public ObservableValue<bool> HasSessions { get; } = new ObservableValue<bool>();

        public StatsCardVM(
            AudioCaptureLatencyStore latencyStore,
            ISchedulers schedulers)
        {
            _latencyStore = latencyStore ?? throw new ArgumentNullException(nameof(latencyStore));
            _schedulers = schedulers ?? throw new ArgumentNullException(nameof(schedulers));
        }

        public override IDisposable OnChildInitialize()
        {
            return _latencyStore
                .StreamLatency()
                .ObserveOn(_schedulers.MainThread())
                .Subscribe(UpdateCaptureLatency);
        }

        private void UpdateCaptureLatency(AudioCaptureLatency latency)
        {
            HasAudio.Value = latency.HasAudio();
            HasSessions.Value = latency.HasSessions();
            // Without audio, the latency texts and CanShowMax keep their last values.
            if (HasAudio.Value)
            {
                MeanCaptureLatency.Value = $"{latency.MeanRounded} ms";
                MaxCaptureLatency.Value = $"(Max. {latency.Max} ms)";
                // For example, a rounded mean of 10 with a max of 15 shows the max, and a max of
                // 14 does not.
                CanShowMax.Value = latency.Max >= latency.MeanRounded + DiffInMsBeforeShowingMax;
            }
        }
    }
}
