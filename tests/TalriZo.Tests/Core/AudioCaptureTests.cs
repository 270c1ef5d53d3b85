/*
 * Drives AudioCapture and AudioCaptureLatencyStore together. A fake IWaveIn raises its events by
 * hand, a TestServer supplies sessions, and a TestScheduler opens and closes the store's windows.
 * The first test expects NoSessions before any phone connects, then latency figures for a window
 * with audio once a TestPhone joins, then NoAudio for a silent window. The second expects a stop
 * without an error to complete the capture stream, and a stop with an error to fail it with that
 * same exception.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Concurrency;
using System.Threading;
using Microsoft.Reactive.Testing;
using NAudio.Wave;
using TalriZo.Audio.Capture;
using TalriZo.Rx;
using TalriZo.Tests.Support;
using TalriZo.Utils.Rx;
using Xunit;

namespace TalriZo.Tests.Core
{
    public sealed class AudioCaptureTests
    {
        /// <summary>
        /// StartRecording and StopRecording do nothing here; blocks and stops arrive only when the
        /// test calls Record and Stop, on the test's own thread.
        /// </summary>
        private sealed class RecordedWaveIn : IWaveIn
        {
            public WaveFormat WaveFormat { get; set; } = new WaveFormat(48000, 16, 2);
            public event EventHandler<WaveInEventArgs> DataAvailable;
            public event EventHandler<StoppedEventArgs> RecordingStopped;
            public void StartRecording() { }
            public void StopRecording() { }
            public void Dispose() { }
            public void Record(byte[] buffer, int count) => DataAvailable?.Invoke(this, new WaveInEventArgs(buffer, count));
            public void Stop(Exception error) => RecordingStopped?.Invoke(this, new StoppedEventArgs(error));
        }

        /// <summary>The store's two-second windows run on a virtual clock.</summary>
        private sealed class VirtualIo : ISchedulers
        {
            public readonly TestScheduler Clock = new TestScheduler();
            public IScheduler Io() => Clock;
            /// <summary>
            /// Only Io is supplied, so the test fails with NotSupportedException if the store asks
            /// for either of the other schedulers.
            /// </summary>
            public IScheduler EventLoop(EventThreadLoopOptions options = null) => throw new NotSupportedException();
            public IScheduler MainThread() => throw new NotSupportedException();
        }

        [Fact]
        public void ReportsNoSessionsThenLatencyOfTheWindowThenNoAudio()
        {
            using (var server = new TestServer().Start())
            {
                var io = new VirtualIo();
                var store = new AudioCaptureLatencyStore(server.Sessions, io);
                var published = new BlockingCollection<AudioCaptureLatency>();
                AudioCaptureLatency Next()
                {
                    // Waits up to five seconds of real time, since publication is not tied to the
                    // virtual clock's thread.
                    Assert.True(published.TryTake(out var latency, TimeSpan.FromSeconds(5)));
                    return latency;
                }

                using (store.StreamLatency().Subscribe(published.Add))
                using (store.Start())
                {
                    // One virtual tick lets the store run its first check; no phone is connected
                    // yet.
                    io.Clock.AdvanceBy(1);
                    Assert.Same(AudioCaptureLatency.NoSessions, Next());

                    var waveIn = new RecordedWaveIn();
                    var captured = new List<byte[]>();
                    // Copies only the first Count bytes of each segment, so each captured entry
                    // keeps its block's own length.
                    new AudioCapture(store, waveIn).Capture().Subscribe(s => captured.Add(s.Take(s.Count).ToArray()));
                    var device = new byte[] { 1, 2, 3, 4, 5, 6, 7, 8 };

                    using (new TestPhone(server, TestPhone.Config("phone")))
                    {
                        server.WaitForSessions(1);
                        // The session must exist before the clock moves, or the window would
                        // report no sessions again.
                        io.Clock.AdvanceBy(1);

                        // Gaps of 20, 60, 20 ms; then a 300 ms pause that zero bytes mark, not
                        // counted; then 10 ms.
                        foreach (var gap in new[] { 20, 60, 20 })
                        {
                            waveIn.Record(device, 4);
                            Thread.Sleep(gap);
                        }
                        waveIn.Record(device, 4);
                        waveIn.Record(device, 0);
                        Thread.Sleep(300);
                        waveIn.Record(device, 4);
                        Thread.Sleep(10);
                        // The counted gaps are 20, 60, 20 and 10 ms; Thread.Sleep can only
                        // overrun, which is why the upper bounds below are loose.
                        waveIn.Record(device, 6);

                        io.Clock.AdvanceBy(TimeSpan.FromSeconds(2).Ticks);
                        var window = Next();
                        Assert.True(window.HasAudio());
                        // Sorted gaps 10, 20, 20, 60 give a max of 60, a median of 20 and a mean
                        // of 110 / 4 = 27.5, which sets the lower bounds.
                        Assert.InRange(window.Max, 60, 250);
                        Assert.InRange(window.Median, 20, 55);
                        Assert.InRange(window.Mean, 27, 100);

                        io.Clock.AdvanceBy(TimeSpan.FromSeconds(2).Ticks);
                        Assert.Same(AudioCaptureLatency.NoAudio, Next());
                    }

                    // There were seven Record calls but only six blocks reached the subscriber, so
                    // the zero-byte block is not emitted.
                    Assert.Equal(6, captured.Count);
                    // The last block recorded 6 bytes of device.
                    Assert.Equal(device.Take(6), captured.Last());
                }
            }
        }

        [Fact]
        public void EndsTheCaptureWhenRecordingStopsAndFailsWithItsError()
        {
            // The server is not started; only its sessions and schedulers are used.
            using (var server = new TestServer())
            {
                var store = new AudioCaptureLatencyStore(server.Sessions, server.Schedulers);
                var stopped = new RecordedWaveIn();
                var completed = false;
                new AudioCapture(store, stopped).Capture().Subscribe(_ => { }, () => completed = true);
                stopped.Stop(null);
                Assert.True(completed);

                var failed = new RecordedWaveIn();
                Exception error = null;
                new AudioCapture(store, failed).Capture().Subscribe(_ => { }, e => error = e);
                var deviceLost = new InvalidOperationException("device lost");
                failed.Stop(deviceLost);
                Assert.Same(deviceLost, error);
            }
        }
    }
}
