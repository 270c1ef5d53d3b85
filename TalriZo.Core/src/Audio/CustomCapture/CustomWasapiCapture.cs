/*
 * Captures audio from a WASAPI device, in loopback by default, on dedicated threads and raises
 * DataAvailable with each batch of recorded bytes. StartRecording releases the previous run,
 * settles on a format once, initializes a fresh audio client for polling or event-driven waits,
 * and starts a thread that loops a waiter and a recording worker. Before Windows 10, event-driven
 * loopback uses a second non-loopback client whose event drives a signal-only thread, which wakes
 * the recording thread through a separate handle. The shared state moves from Stopped through
 * Starting, Capturing and Stopping back to Stopped, and only the first thread to finish raises
 * RecordingStopped.
 */
namespace TalriZo.Audio.CustomCapture
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Threading;

    using NAudio.CoreAudioApi;
    using NAudio.Wave;
    using NAudio.Wave.SampleProviders;

    using TalriZo.Audio.CustomCapture.Internals;
    using TalriZo.Audio.CustomCapture.Internals.Waiter;
    using TalriZo.Audio.CustomCapture.Internals.Worker;
    using TalriZo.Audio.Wasapi;
    using TalriZo.Threads;
    using TalriZo.Utils;

    [SuppressMessage("ReSharper", "PossibleNullReferenceException")]
    [SuppressMessage("ReSharper", "InconsistentlySynchronizedField")]
    [SuppressMessage("ReSharper", "ConditionIsAlwaysTrueOrFalse")]
    public class CustomWasapiCapture : IWaveIn, IDisposable
    {
        /// <summary>
        /// Starts as Stopped so the first StartRecording passes its check; the worker threads read
        /// this object to know when to leave their loops.
        /// </summary>
        private readonly CaptureContext _context = new CaptureContext { State = CaptureState.Stopped };

        private Thread _captureThread;
        private Thread _signalOnlyThread;
        private readonly MMDevice _device;
        private AudioClient _recordingAudioClient;
        private AudioClient _signalOnlyAudioClient;
        private readonly WaveFormat _suggestedFormat;
        private WaveFormat _realWaveFormat;
        private readonly SynchronizationContext _syncContext;
        private readonly bool _isUsingEventSync;
        private EventWaitHandle _frameEventWaitHandle;
        private EventWaitHandle _signalHandle;
        private readonly int _audioBufferMillisecondsLength;

        public CustomWasapiCapture(
            MMDevice captureDevice,
            bool useEventSync,
            int audioBufferMillisecondsLength,
            WaveFormat suggestedFormat)
        {
            // Captured here so that RecordingStopped is later posted back to the creating thread's
            // context, if it had one.
            _syncContext = SynchronizationContext.Current;
            // Used for format queries until the first start, which disposes it and takes a new
            // client.
            _recordingAudioClient = captureDevice.AudioClient;
            ShareMode = AudioClientShareMode.Shared;

            _isUsingEventSync = useEventSync;
            _audioBufferMillisecondsLength = audioBufferMillisecondsLength;
            _suggestedFormat = suggestedFormat;
            _device = captureDevice;
        }

        public AudioClientShareMode ShareMode { get; set; }

        public WaveFormat WaveFormat
        {
            get
            {
                if (_realWaveFormat == null)
                {
                    InitializeFormat();
                }

                // The chosen format is cached, so later reads skip negotiation, and it is returned
                // in standard form through AsStandardWaveFormat.
                return _realWaveFormat.AsStandardWaveFormat();
            }

            set
            {
                throw new NotSupportedException();
            }
        }

        public event EventHandler<WaveInEventArgs> DataAvailable;

        public event EventHandler<StoppedEventArgs> RecordingStopped;

        public void StartRecording()
        {
            // Only a fully stopped capture may start; StopRecording alone leaves the state at
            // Stopping until the thread exits.
            if (_context.State != CaptureState.Stopped)
            {
                throw new InvalidOperationException("Previous recording still in progress");
            }

            // An audio client is initialized only once, so each start releases the last run and
            // records on a fresh client.
            Dispose();
            _recordingAudioClient = _device.AudioClient;

            _context.State = CaptureState.Starting;

            try
            {
                InitializeFormat();

                var options = CreateOptions();
                CheckFormatSupported(_recordingAudioClient, options);

                // Decided before initialization because it changes which clients are set up and
                // how many threads run.
                bool useSignalOnlyThread = ShouldUseSignalOnlyThread(options);

                if (options.UseEventSync)
                {
                    InitializeEventSync(options, useSignalOnlyThread);
                }
                else
                {
                    InitializeNormalClient(_recordingAudioClient, options);
                }

                // Example: a 480-frame buffer of 16-bit stereo is 480 × 4 = 1920 bytes, and its
                // length in reference-time units is RefTimesPerSec × 480 / 48000, one hundredth of
                // a second at 48 kHz.
                int bufferFrameCount = _recordingAudioClient.BufferSize;
                int bytesPerFrame = (options.WaveFormat.Channels * options.WaveFormat.BitsPerSample) / 8;
                var recordBuffer = new byte[bufferFrameCount * bytesPerFrame];
                long actualDuration = WasapiCaptureConstants.RefTimesPerSec * bufferFrameCount / _realWaveFormat.SampleRate;

                if (useSignalOnlyThread)
                {
                    // The recording thread waits on this auto-reset handle, which the signal-only
                    // thread sets each time the non-loopback client's event fires.
                    var signalHandle = _signalHandle = new EventWaitHandle(false, EventResetMode.AutoReset);
                    var signalOnly = new CaptureWorkerStrategy
                    {
                        Waiter = new SignalWaiter(
                            _frameEventWaitHandle,
                            actualDuration),
                        Worker = new DispatchSignalWorker(signalHandle)
                    };
                
                    var capture = new CaptureWorkerStrategy
                    {
                        Waiter = new SignalWaiter(
                            signalHandle,
                            actualDuration),
                        Worker = new RecordingWorker
                        {
                            DataAvailable = DataAvailable,
                            BytesPerFrame = bytesPerFrame,
                            RecordBuffer = recordBuffer
                        }
                    };
                    _signalOnlyThread = StartThread(_signalOnlyAudioClient, signalOnly);
                    _captureThread = StartThread(_recordingAudioClient, capture);
                }
                else
                {
                    var capture = new CaptureWorkerStrategy
                    {
                        Waiter = _isUsingEventSync
                            ? new SignalWaiter(_frameEventWaitHandle, actualDuration)
                            : new SleepWaiter(actualDuration),
                        Worker = new RecordingWorker
                        {
                            DataAvailable = DataAvailable,
                            BytesPerFrame = bytesPerFrame,
                            RecordBuffer = recordBuffer
                        }
                    };
                    _captureThread = StartThread(_recordingAudioClient, capture);
                }
            }
            catch
            {
                // A start that throws leaves the capture stopped, so it can be started again.
                _context.State = CaptureState.Stopped;
                throw;
            }
        }

        /// <summary>
        /// Tries, in order, the suggested format (confirmed by a trial initialization when loopback
        /// is used), the device's closest match and finally the mix format. The result is kept for
        /// the object's lifetime, so later starts reuse it.
        /// </summary>
        private void InitializeFormat()
        {
            if (_realWaveFormat != null)
            {
                return;
            }
            bool suggestedSupported = _recordingAudioClient.IsFormatSupported(
                ShareMode,
                _suggestedFormat,
                out var closestMatchFormat);
            if (suggestedSupported)
            {
                if (ConfirmSuggestedFormatIsSupported())
                {
                    _realWaveFormat = _suggestedFormat;
                    Logger.Info($"Capture using the suggested format {_realWaveFormat}");
                    return;
                }
                Logger.Error($"Suggested format didn't pass confirmation {_suggestedFormat}");
            }
            if (closestMatchFormat != null)
            {
                _realWaveFormat = closestMatchFormat;
                Logger.Info($"Capture using the closest match format {_realWaveFormat}");
                return;
            }

            _realWaveFormat = _recordingAudioClient.MixFormat;
            Logger.Info($"Capture using the mixing format {_realWaveFormat}");
        }

        /// <summary>
        /// Only loopback capture needs this check. It initializes a throwaway client with the
        /// suggested format and treats a COM failure as unsupported, reporting it without a stack
        /// trace; other exceptions propagate.
        /// </summary>
        private bool ConfirmSuggestedFormatIsSupported()
        {
            bool confirmationRequired = GetAudioClientStreamFlags().HasFlag(
                AudioClientStreamFlags.Loopback);
            if (!confirmationRequired)
            {
                return true;
            }

            using (var client = _device.AudioClient)
            {
                try
                {
                    client.Initialize(ShareMode, AudioClientStreamFlags.Loopback, 100000, 0, _suggestedFormat, Guid.Empty);
                    return true;
                }
                catch (System.Runtime.InteropServices.COMException e)
                {
                    Analytics.SendException(e, attachStackTrace: false);
                    return false;
                }
            }
        }

        /// <summary>
        /// Throws before any client is initialized, so a rejected format ends the start in its
        /// catch block and leaves the state Stopped.
        /// </summary>
        private static void CheckFormatSupported(AudioClient client, InitializationOptions options)
        {
            if (!client.IsFormatSupported(options.ShareMode, options.WaveFormat))
            {
                throw new ArgumentException("Unsupported Wave Format");
            }
        }

        /// <summary>
        /// Polling-style initialization: the buffer duration is the milliseconds scaled by
        /// RefTimesPerMs, and the periodicity is 0.
        /// </summary>
        private static void InitializeNormalClient(AudioClient client, InitializationOptions options)
        {
            var bufferDuration = WasapiCaptureConstants.RefTimesPerMs * options.AudioBufferMillisecondsLength;
            client.Initialize(
                options.ShareMode,
                options.Flags,
                bufferDuration,
                0,
                options.WaveFormat,
                Guid.Empty);
        }

        private static EventWaitHandle InitializeEventSyncClient(
            AudioClient client,
            InitializationOptions options,
            AudioClientStreamFlags flags)
        {
            var bufferDuration = WasapiCaptureConstants.RefTimesPerMs * options.AudioBufferMillisecondsLength;
            // Shared mode passes 0 as the periodicity; exclusive mode passes the buffer duration
            // as both the duration and the periodicity.
            if (options.ShareMode == AudioClientShareMode.Shared)
            {
                client.Initialize(options.ShareMode, flags, bufferDuration, 0, options.WaveFormat, Guid.Empty);
            }
            else
            {
                client.Initialize(options.ShareMode, flags, bufferDuration, bufferDuration, options.WaveFormat, Guid.Empty);
            }
            // The client sets this auto-reset handle whenever a buffer is ready; the caller stores
            // it, and Dispose releases it after the clients.
            var handle = new EventWaitHandle(false, EventResetMode.AutoReset);
            client.SetEventHandle(handle.SafeWaitHandle.DangerousGetHandle());
            return handle;
        }

        /// <summary>
        /// Loopback by default. A subclass can override this to capture with other flags, which
        /// also skips format confirmation when Loopback is absent.
        /// </summary>
        protected virtual AudioClientStreamFlags GetAudioClientStreamFlags()
        {
            return AudioClientStreamFlags.Loopback;
        }

        private void InitializeEventSync(InitializationOptions options, bool useSignalOnlyThread)
        {
            if (useSignalOnlyThread)
            {
                // In signal-only mode the recording client gets no event callback; its loop is
                // woken by the second client's event instead.
                InitializeNormalClient(_recordingAudioClient, options);
                _signalOnlyAudioClient = _device.AudioClient;

                // Because & binds tighter than |, this is EventCallback plus the options' flags
                // with Loopback removed; with Flags = Loopback it is just EventCallback.
                var signalClientFlags = AudioClientStreamFlags.EventCallback | options.Flags & ~AudioClientStreamFlags.Loopback;
                _frameEventWaitHandle = InitializeEventSyncClient(_signalOnlyAudioClient, options, signalClientFlags);
            }
            else
            {
                _frameEventWaitHandle = InitializeEventSyncClient(
                    _recordingAudioClient,
                    options,
                    AudioClientStreamFlags.EventCallback | options.Flags);
            }
        }

        /// <summary>
        /// True only before Windows 10, with event sync and flags that are exactly Loopback or
        /// None; for example, Loopback | EventCallback gives false, because OR-ing in Loopback
        /// doesn't reduce it to Loopback alone.
        /// </summary>
        private static bool ShouldUseSignalOnlyThread(InitializationOptions options)
        {
            if (IsWindows10OrMore())
            {
                return false;
            }

            bool hasOnlyLoopbackFlag = (options.Flags | AudioClientStreamFlags.Loopback) ==
                                       AudioClientStreamFlags.Loopback;
            return options.UseEventSync && hasOnlyLoopbackFlag;
        }

        private static bool IsWindows10OrMore()
        {
            return Environment.OSVersion.Version.Major >= 10;
        }

        private InitializationOptions CreateOptions()
        {
            return new InitializationOptions
            {
                Flags = GetAudioClientStreamFlags(),
                ShareMode = ShareMode,
                WaveFormat = _realWaveFormat,
                UseEventSync = _isUsingEventSync,
                AudioBufferMillisecondsLength = _audioBufferMillisecondsLength
            };
        }

        /// <summary>
        /// Only requests a stop: the capture threads see Stopping after their current wait and
        /// exit, and the state returns to Stopped when they finish.
        /// </summary>
        public void StopRecording()
        {
            if (_context.State != CaptureState.Stopped)
            {
                _context.State = CaptureState.Stopping;
            }
        }

        private Thread StartThread(AudioClient client, CaptureWorkerStrategy strategy)
        {
            // Runs the strategy at raised priority, stops the client whatever happened, and passes
            // any exception on to RecordingStopped.
            void DoRecording()
            {
                Exception exception = null;
                var prioritizer = new ThreadPrioritizer();
                try
                {
                    prioritizer.StartPrioritization();
                    strategy.Start(_context, client);
                }
                catch (Exception e)
                {
                    exception = e;
                }
                finally
                {
                    prioritizer.StopPrioritization();
                    client.Stop();
                }
                OnThreadStop(exception);
            }

            var toStart = new Thread(DoRecording)
            {
                Priority = ThreadPriority.AboveNormal
            };
            toStart.Start();
            return toStart;
        }

        /// <summary>
        /// The lock makes the check and the update one step, so when two threads end, only the
        /// first raises RecordingStopped.
        /// </summary>
        private void OnThreadStop(Exception exception)
        {
            lock (this)
            {
                if (_context.State != CaptureState.Stopped)
                {
                    _context.State = CaptureState.Stopped;
                    RaiseRecordingStopped(exception);
                }
            }
        }

        /// <summary>
        /// The handler is copied first so that a concurrent unsubscribe can't null it between the
        /// check and the call. It is posted through the sync context captured at construction,
        /// otherwise called on the capture thread.
        /// </summary>
        private void RaiseRecordingStopped(Exception e)
        {
            var handler = RecordingStopped;
            if (handler == null)
            {
                return;
            }
            if (_syncContext == null)
            {
                handler(this, new StoppedEventArgs(e));
            }
            else
            {
                _syncContext.Post(state => handler(this, new StoppedEventArgs(e)), null);
            }
        }

        /// <summary>
        /// Joins the threads before disposing the clients, so no capture loop uses a released
        /// client, and disposes the event handles last because the clients were set to signal them.
        /// StartRecording also calls this to clear the previous run.
        /// </summary>
        public void Dispose()
        {
            StopRecording();
            if (_captureThread != null)
            {
                _captureThread.Join();
                _captureThread = null;
            }
            if (_signalOnlyThread != null)
            {
                _signalOnlyThread.Join();
                _signalOnlyThread = null;
            }
            if (_recordingAudioClient != null)
            {
                _recordingAudioClient.Dispose();
                _recordingAudioClient = null;
            }
            if (_signalOnlyAudioClient != null)
            {
                _signalOnlyAudioClient.Dispose();
                _signalOnlyAudioClient = null;
            }
            if (_frameEventWaitHandle != null)
            {
                _frameEventWaitHandle.Dispose();
                _frameEventWaitHandle = null;
            }
            if (_signalHandle != null)
            {
                _signalHandle.Dispose();
                _signalHandle = null;
            }
        }
    }
}
