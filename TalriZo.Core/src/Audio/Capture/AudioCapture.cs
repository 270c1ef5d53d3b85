/*
 * Wraps an IWaveIn device as an observable of recorded byte segments, and times the gaps between
 * non-empty data callbacks. Capture attaches handlers to the device's data and stop events and
 * then starts recording. Each non-empty buffer is copied into a pooled array and pushed to the
 * observer, and a stopwatch hands the interval since the previous buffer to the shared latency
 * store. A stop that carries an exception becomes OnError; any other stop becomes OnCompleted.
 */
using System;
using System.Diagnostics;
using System.Reactive.Linq;
using TalriZo.Audio.Wasapi;
using TalriZo.Utils;
using TalriZo.Utils.Arrays;
using NAudio.CoreAudioApi;
using NAudio.Wave;

namespace TalriZo.Audio.Capture
{
    public class AudioCapture : IAudioCapture
    {
        private readonly AudioCaptureLatencyStore _latencyStore;
        private readonly IWaveIn _waveIn;
        private readonly Stopwatch _stopwatch = new Stopwatch();
        public AudioCapture(AudioCaptureLatencyStore store, IWaveIn waveIn)
        {
            _latencyStore = store ?? throw new ArgumentNullException(nameof(store));
            _waveIn = waveIn ?? throw new ArgumentNullException(nameof(waveIn));
        }
        
        public WaveFormat WaveFormat => _waveIn.WaveFormat;

        public IObservable<ArraySegment<byte>> Capture()
        {
            return Observable.Create<ArraySegment<byte>>(observer =>
            {
                // Each handler keeps a reference to this observer, so data and stop events go to
                // the subscriber whose subscription started recording.
                _waveIn.DataAvailable += (sender, args) => OnDataAvailable(args, observer);
                _waveIn.RecordingStopped += (sender, args) => OnRecordingStopped(args, observer);
                _waveIn.StartRecording();
                return () => { };
            });
        }

        private static void OnRecordingStopped(StoppedEventArgs args, IObserver<ArraySegment<byte>> observer)
        {
            if (args.Exception != null)
            {
                observer.OnError(args.Exception);
            }
            else
            {
                observer.OnCompleted();
            }
        }

        private void OnDataAvailable(WaveInEventArgs args, IObserver<ArraySegment<byte>> observer)
        {
            // A buffer with data feeds both the observer and the timing. The first such buffer
            // after start, or after an empty buffer, only starts the stopwatch and logs no
            // interval. An empty buffer pauses the stopwatch.
            if (args.BytesRecorded > 0)
            {
                NotifyBytes(args, observer);
                if (_stopwatch.IsRunning)
                {
                    LogCaptureLatency(args);
                }
                else
                {
                    StartLatencyCapture();
                }
            }
            else
            {
                StopLatencyCapture();
            }
        }

        private static void NotifyBytes(WaveInEventArgs args, IObserver<ArraySegment<byte>> observer)
        {
            // The bytes are copied out of args.Buffer so the emitted segment does not share the
            // device's buffer. The segment is bounded to BytesRecorded bytes, whatever length the
            // pooled array has.
            var audioBuffer = ArrayPool.Get(args.BytesRecorded);
            Buffer.BlockCopy(args.Buffer, 0, audioBuffer, 0, args.BytesRecorded);

            observer.OnNext(new ArraySegment<byte>(audioBuffer, 0, args.BytesRecorded));
        }

        private void StartLatencyCapture() => _stopwatch.Start();
        
        private void StopLatencyCapture() => _stopwatch.Stop();

        private void LogCaptureLatency(WaveInEventArgs args)
        {
            // The value is the milliseconds since the previous timed buffer. Restart zeroes the
            // stopwatch and keeps it running for the next callback.
            var elapsedTime = _stopwatch.ElapsedMilliseconds;
            
            _latencyStore.StoreLatency(elapsedTime);
            
            _stopwatch.Restart();
        }

        [Conditional("DEBUG")]
        private static void LogSlowCapture(long elapsedTime, int bytesRecorded)
        {
        }

        public void Dispose()
        {
            // Only the Dispose call is guarded: an exception from it is reported to Analytics and
            // not rethrown.
            _waveIn.StopRecording();
            
            try
            {
                _waveIn?.Dispose();
            }
            catch (Exception ex)
            {
                Analytics.SendException(ex, null, false);
            }
        }
    }
}
