/*
 * Turns captured audio into network packets through a staged Rx pipeline. Capture, conversion,
 * encoding and formatting each hand off to their own high-priority event loop, and the writer runs
 * on a fourth. Subscribing to the observable from Start drives the whole chain. A timer
 * interleaves empty segments whenever no real packet has gone out for 500 ms. Dispose releases the
 * writer, encoder, capture and converter, then shuts down the loops from the latest Start.
 */
namespace TalriZo.Audio
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Linq;
    using System.Reactive.Concurrency;
    using System.Reactive.Linq;
    using System.Threading;
    using Capture;
    using Converter;
    using Encoder;
    using Network;
    using Network.Payload;
    using Rx;
    using Sessions;
    using Utils;
    using Utils.Arrays;
    using Utils.Rx;

    public class NetworkCapture : IDisposable
    {
        private readonly IAudioCapture _audioCapture;
        private readonly IAudioConverter _converter;
        private readonly ISchedulers _schedulers;
        private readonly IEncoder _encoder;
        private readonly IAudioPacketWriter _packetWriter;
        private readonly PayloadFormatter _payloadFormatter;

        /// <summary>
        /// Holds the event loops from the last Start so that Dispose can shut them down; it stays
        /// empty until Start runs.
        /// </summary>
        private IReadOnlyCollection<EventLoopScheduler> _eventLoops = new EventLoopScheduler[] { };

        public NetworkCapture(
            IAudioPacketWriter packetWriter,
            PayloadFormatter payloadFormatter,
            IEncoder encoder,
            IAudioCapture audioCapture,
            IAudioConverter converter,
            ISchedulers schedulers)
        {
            _packetWriter = packetWriter ?? throw new ArgumentNullException(nameof(packetWriter));
            _payloadFormatter = payloadFormatter ?? throw new ArgumentNullException(nameof(payloadFormatter));
            _encoder = encoder ?? throw new ArgumentNullException(nameof(encoder));
            _audioCapture = audioCapture ?? throw new ArgumentNullException(nameof(audioCapture));
            _converter = converter ?? throw new ArgumentNullException(nameof(converter));
            _schedulers = schedulers ?? throw new ArgumentNullException(nameof(schedulers));
        }

        public IObservable<object> Start(SessionContext context)
        {
            // Each stage observes on its own loop, so a slow stage only lets its own queue grow
            // while the earlier stages keep accepting data.
            var captureThread = _schedulers.EventLoop(EventThreadLoopOptions.Create("converter", ThreadPriority.Highest));
            var converterThread = _schedulers.EventLoop(EventThreadLoopOptions.Create("encoder", ThreadPriority.Highest));
            var encoderThread = _schedulers.EventLoop(EventThreadLoopOptions.Create("formatter", ThreadPriority.Highest));
            var formatterThread = _schedulers.EventLoop(EventThreadLoopOptions.Create("writer", ThreadPriority.Highest));

            // Only schedulers that really are EventLoopScheduler instances are kept, because only
            // those are disposed later.
            _eventLoops = new IScheduler[] { captureThread, converterThread, encoderThread, formatterThread }.OfType<EventLoopScheduler>().ToArray();

            // Measures the time since the last real packet. The pipeline restarts it and the
            // keep-alive timer below reads it.
            var packetWatch = Stopwatch.StartNew();

            var source = _audioCapture
                .Capture()
                .ObserveOn(captureThread)
                .SelectMany(captured => _converter.Convert(captured))
                .ObserveOn(converterThread)
                .SelectMany(converted => _encoder.Encode(converted))
                .ObserveOn(encoderThread)
                .SelectMany(buffered => _payloadFormatter.Format(buffered))
                .Where(formatted => formatted.Count > 0)
                .Do(_ => packetWatch.Restart());

            // To keep the connection alive. If the broadcasting stops, the receiver will also stop:
            var keepAlive = Observable.Interval(TimeSpan.FromMilliseconds(500))
                .Where(t => packetWatch.ElapsedMilliseconds >= 500)
                .Select(_ => ArrayHelpers.EmptySegment);

            // Real packets and keep-alive segments merge into one stream and are written in
            // arrival order on the writer loop. Each 500 ms tick that finds the stopwatch at 500
            // ms or more sends one empty segment, so a silent stream gets about two per second.
            var outputStream = source
                .Merge(keepAlive)
                .ObserveOn(formatterThread)
                .Do(formatted =>
                {
                    _packetWriter.Write(formatted);
                });

            // Elements are discarded, so subscribers see only completion or an error; the cast
            // only matches the declared element type.
            return outputStream
                .IgnoreElements()
                .Select(t => (object)t);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                _packetWriter?.Dispose();
                _encoder?.Dispose();
                _audioCapture?.Dispose();
                _converter.Dispose();

                // The loops are disposed after the components they fed. The list is then reset, so
                // a second Dispose finds no loops to dispose.
                foreach (var eventLoop in _eventLoops)
                {
                    eventLoop.SafeEventLoopDispose();
                }

                _eventLoops = new EventLoopScheduler[] { };
            }
        }

        ~NetworkCapture()
        {
            Dispose(false);
        }
    }
}
