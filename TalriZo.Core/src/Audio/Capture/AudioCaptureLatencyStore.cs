/*
 * Collects the capture intervals that AudioCapture reports and publishes statistics about them.
 * Start ties publishing to whether any sessions are active. While they are, the collected values
 * are drained and summarised every two seconds; when none are, NoSessions is published.
 * Subscribers of StreamLatency receive values only while the subscription returned by Start is
 * alive.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using TalriZo.Audio;
using TalriZo.Common;
using TalriZo.Rx;
using TalriZo.Sessions;
using TalriZo.Threads;

namespace TalriZo.Audio.Capture
{
    public class AudioCaptureLatencyStore
    {
        private readonly SessionManagement _sessions;
        private readonly ISchedulers _schedulers;
        private readonly Subject<AudioCaptureLatency> _latencySubject = new Subject<AudioCaptureLatency>();
        private readonly List<long> _latencies = new List<long>();
       
        public AudioCaptureLatencyStore(SessionManagement sessions, ISchedulers schedulers)
        {
            _sessions = sessions ?? throw new ArgumentNullException(nameof(sessions));
            _schedulers = schedulers ?? throw new ArgumentNullException(nameof(schedulers));
        }

        /// <summary>
        /// Errors are sent to Analytics, and DelayedRetry then resubscribes after ten seconds.
        /// </summary>
        public IDisposable Start() =>
            _sessions.HasActiveSessionsStream(_schedulers.Io())
                .SwitchMap(hasSession => hasSession ? InternalStreamLatency() : Observable.Return(AudioCaptureLatency.NoSessions))
                .DoOnError(ex =>
                {
                    TalriZo.Utils.Analytics.SendException(ex, null, false);
                })
                .DelayedRetry(TimeSpan.FromSeconds(10))
                .Subscribe(latency => _latencySubject.OnNext(latency));

        public void StoreLatency(long latency)
        {
            // The list is shared with the drain in TakeAllAndResetCollection. Both sides lock it,
            // so no value can be added between the copy and the Clear and then lost.
            lock (_latencies)
            {
                _latencies.Add(latency);
            }
        }

        public IObservable<AudioCaptureLatency> StreamLatency() => _latencySubject;

        private IObservable<AudioCaptureLatency> InternalStreamLatency() =>
            Observable.Interval(TimeSpan.FromSeconds(2), _schedulers.Io())
                .SelectMany(_ => TakeAllAndResetCollection())
                .Select(Calculate);


        private IObservable<IReadOnlyCollection<long>> TakeAllAndResetCollection() => 
            Observable.Start(() =>
            {
                lock (_latencies)
                {
                    var latencies = _latencies.ToArray();
                    _latencies.Clear();

                    return latencies;
                }
            });

        private AudioCaptureLatency Calculate(IReadOnlyCollection<long> latencies)
        {
            // A two-second window with no stored values yields NoAudio. Otherwise, stored values
            // of 10, 20 and 60 give a Max of 60 and a Mean of 30.
            if (latencies.IsEmpty()) return AudioCaptureLatency.NoAudio;
            
            return new AudioCaptureLatency(latencies.Max(), latencies.Average(), latencies.Median());            
        }
    }
    
}
