/*
 * Execute watches the source selection and builds a NetworkCapture for each selected device that
 * differs from the previous one. CreateNetworkCapture wires that capture together: a capture in
 * the phone's requested format, a converter from the capture's actual format, an encoder, a
 * payload formatter and a UDP writer to the phone. Each capture's lifetime is tied to its inner
 * subscription through Observable.Using. Whatever a capture emits is reduced to Unit, so the
 * task's output only signals activity, completion or failure.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Reactive;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using NAudio.Wave;
using TalriZo.Audio;
using TalriZo.Audio.Capture;
using TalriZo.Audio.Converter;
using TalriZo.Audio.Encoder;
using TalriZo.Config;
using TalriZo.Devices;
using TalriZo.Exceptions;
using TalriZo.Network.Payload;
using TalriZo.Rx;
using TalriZo.Sessions;
using TalriZo.Sessions.Tasks;

namespace TalriZo.Network.AudioStreamer
{
    /// <summary>
    /// Session task: captures the selected source in the format the phone asked for, converts,
    /// encodes and formats it, and sends it to the phone by UDP on the main port. Another source
    /// or format restarts the capture; having no source at all fails the session.
    /// </summary>
    public class AudioStreamer : ISessionTask
    {
        private readonly SourceSelectionStore _sources;
        private readonly AudioCaptureFactory _captureFactory;
        private readonly AudioConverterFactory _converterFactory;
        private readonly EncoderFactory _encoderFactory;
        private readonly IPayloadFormatterFactory _formatterFactory;
        private readonly IAppConfig _appConfig;
        private readonly ISchedulers _schedulers;

        public AudioStreamer(
            SourceSelectionStore sources,
            AudioCaptureFactory captureFactory,
            AudioConverterFactory converterFactory,
            EncoderFactory encoderFactory,
            IPayloadFormatterFactory formatterFactory,
            IAppConfig appConfig,
            ISchedulers schedulers)
        {
            // Every dependency is required, and any null one throws ArgumentNullException here.
            _sources = sources ?? throw new ArgumentNullException(nameof(sources));
            _captureFactory = captureFactory ?? throw new ArgumentNullException(nameof(captureFactory));
            _converterFactory = converterFactory ?? throw new ArgumentNullException(nameof(converterFactory));
            _encoderFactory = encoderFactory ?? throw new ArgumentNullException(nameof(encoderFactory));
            _formatterFactory = formatterFactory ?? throw new ArgumentNullException(nameof(formatterFactory));
            _appConfig = appConfig ?? throw new ArgumentNullException(nameof(appConfig));
            _schedulers = schedulers ?? throw new ArgumentNullException(nameof(schedulers));
        }

        /// <summary>
        /// Streaming runs for every session, whatever features the phone requested.
        /// </summary>
        public bool CanExecute(SessionContext context) => true;

        public IObservable<Unit> Execute(SessionContext context, EventLoopScheduler loopScheduler)
        {
            if (context == null) throw new ArgumentNullException(nameof(context));

            // An empty selection throws NoSourceAvailableException inside Select, which ends the
            // whole task with an error. DistinctUntilChanged compares id, sample rate and channel
            // count, so selecting the same device again keeps the running capture, while a change
            // in any of the three moves SwitchMap to a fresh NetworkCapture.
            return _sources.SelectionStream()
                .Select(selection => selection.HasSelection ? selection.SelectedDevice : throw new NoSourceAvailableException())
                .DistinctUntilChanged(device => (device.Id, device.SampleRate, device.Channels))
                .SwitchMap(device => Observable.Using(() => CreateNetworkCapture(device, context), capture => capture.Start(context)))
                .Select(_ => Unit.Default);
        }

        private NetworkCapture CreateNetworkCapture(SourceDevice device, SessionContext context)
        {
            // The capture format comes from the phone's config, not from the device; for example,
            // a config of 48000 Hz, 16 bits and 2 channels asks for WaveFormat(48000, 16, 2).
            var config = context.ClientNetworkConfig.Config;
            var capture = _captureFactory.Create(device.RealDevice, new WaveFormat(config.SampleRate, config.Bits, config.Channels));
            // A new UdpClient is made for each capture, and it sends to the phone's address on
            // MainPort, the same port number that the TCP listener and the heartbeat receiver use.
            var writer = new UdpAudioPacketWriter(new UdpClient(), new IPEndPoint(context.ClientAddress, _appConfig.MainPort));

            // The capture has to exist first, because the converter goes from capture.WaveFormat,
            // the format the capture reports, to the phone's config.
            return new NetworkCapture(
                writer,
                _formatterFactory.Create(context),
                _encoderFactory.Create(config),
                capture,
                _converterFactory.Create(capture.WaveFormat, config),
                _schedulers);
        }
    }
}
