/*
 * Exercises the network half of streaming end to end. Pooled PCM blocks pushed by Source pass
 * through conversion, optional Opus encoding and payload formatting. They are sent to a loopback
 * UdpClient that plays the phone, and each test reads what arrives there. The tests cover plain
 * blocks, Opus frames, StreamData wrapping with ticks and the packet cache, multi-payload
 * batching, and empty keep-alive datagrams.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reactive.Subjects;
using System.Windows.Threading;
using FragLabs.Audio.Codecs;
using NAudio.Wave;
using TalriZo.Audio;
using TalriZo.Audio.Capture;
using TalriZo.Audio.Converter;
using TalriZo.Audio.Encoder;
using TalriZo.Network;
using TalriZo.Network.Config;
using TalriZo.Network.Payload;
using TalriZo.Network.Stream;
using TalriZo.Rx;
using TalriZo.Sessions;
using TalriZo.Sessions.Tasks;
using TalriZo.Tests.Utils;
using TalriZo.Utils.Arrays;
using Xunit;

namespace TalriZo.Tests.Core
{
    /// <summary>
    /// NetworkCapture joined as AudioStreamer joins it, from a capture that hands out pooled PCM
    /// blocks to a UDP socket on loopback that plays the phone.
    /// </summary>
    public sealed class AudioPipelineTests
    {
        private sealed class PooledCapture : IAudioCapture
        {
            /// <summary>
            /// A Subject keeps no history, so blocks emitted before the pipeline subscribes would
            /// be lost; Pipeline subscribes in its constructor, before any Emit.
            /// </summary>
            private readonly Subject<ArraySegment<byte>> _blocks = new Subject<ArraySegment<byte>>();
            public PooledCapture(WaveFormat format) => WaveFormat = format;
            public WaveFormat WaveFormat { get; }
            public IObservable<ArraySegment<byte>> Capture() => _blocks;
            public void Dispose() { }

            public void Emit(byte[] block)
            {
                // Copies the block into a pooled array and leaves the test's own array untouched,
                // so it can still be compared with what arrives.
                var array = ArrayPool.Get(block.Length);
                Buffer.BlockCopy(block, 0, array, 0, block.Length);
                _blocks.OnNext(new ArraySegment<byte>(array, 0, block.Length));
            }
        }

        private sealed class Pipeline : IDisposable
        {
            /// <summary>
            /// Port 0 lets the system pick a free port, which is read back when the writer is
            /// built.
            /// </summary>
            private readonly UdpClient _phone = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0));
            private readonly NetworkCapture _capture;
            private readonly IDisposable _running;
            public readonly PooledCapture Source;
            /// <summary>
            /// The session has no tasks; its PacketCache is read by the StreamData test.
            /// </summary>
            public readonly Session Session = new Session(new ISessionTask[0], new PacketCache());
            public Exception Error;

            public Pipeline(ClientConfig config, WaveFormat captureFormat)
            {
                TestLogger.EnsureInitialized();
                // A datagram that never arrives makes Receive throw after three seconds rather
                // than hang the test.
                _phone.Client.ReceiveTimeout = 3000;
                Source = new PooledCapture(captureFormat);
                // The TcpClient is never connected.
                var context = new SessionContext(Session, new ClientNetworkConfig(config, IPAddress.Loopback), new TcpClient());
                var phonePort = ((IPEndPoint)_phone.Client.LocalEndPoint).Port;
                _capture = new NetworkCapture(
                    new UdpAudioPacketWriter(new UdpClient(), new IPEndPoint(IPAddress.Loopback, phonePort)),
                    new PayloadFormatterFactory(new PayloadTickTrackerFactory()).Create(context),
                    new EncoderFactory().Create(config),
                    Source,
                    new AudioConverterFactory().Create(Source.WaveFormat, config),
                    new DefaultSchedulers(Dispatcher.CurrentDispatcher));
                // Any error from the running pipeline is stored in Error and asserted in Dispose.
                _running = _capture.Start(context).Subscribe(_ => { }, e => Error = e);
            }

            public byte[] Receive()
            {
                var from = new IPEndPoint(IPAddress.Any, 0);
                return _phone.Receive(ref from);
            }

            /// <summary>The next datagram that is not a keep-alive.</summary>
            public byte[] ReceiveAudio()
            {
                byte[] datagram;
                // Zero-length datagrams are keep-alives and are skipped until audio arrives.
                while ((datagram = Receive()).Length == 0) { }
                return datagram;
            }

            public void Dispose()
            {
                // The subscription is stopped first, then the capture and socket. Error is
                // asserted last, so a failure during the run fails the test only after cleanup.
                _running.Dispose();
                _capture.Dispose();
                _phone.Dispose();
                Assert.Null(Error);
            }
        }

        /// <summary>
        /// 48 kHz, 16 bits and two channels match the integer capture format used below, so only
        /// the float test converts samples.
        /// </summary>
        private static ClientConfig Phone(Features features) =>
            new ClientConfig { Name = "phone", SampleRate = 48000, Bits = 16, Channels = 2, RequestedFeatures = features };

        /// <summary>
        /// The seed makes each block's bytes differ, so a block sent out of order would fail the
        /// comparison.
        /// </summary>
        private static byte[] Block(int length, int seed) =>
            Enumerable.Range(0, length).Select(i => (byte)(i * 7 + seed)).ToArray();

        [Fact]
        public void SendsEachPcmBlockAsOneDatagram()
        {
            using (var pipeline = new Pipeline(Phone(new Features()), new WaveFormat(48000, 16, 2)))
            {
                // With no features active, each block must arrive unchanged as one datagram,
                // whatever its length.
                var blocks = new[] { Block(1920, 1), Block(960, 2), Block(3000, 3) };
                foreach (var block in blocks)
                {
                    pipeline.Source.Emit(block);
                }

                foreach (var block in blocks)
                {
                    Assert.Equal(block, pipeline.ReceiveAudio());
                }
            }
        }

        [Fact]
        public void SendsFloatCaptureAsOpusFramesThatDecode()
        {
            var features = new Features { Compression = new CompressionFeature { Activated = true, Bitrate = 96000 } };
            using (var pipeline = new Pipeline(Phone(features), WaveFormat.CreateIeeeFloatWaveFormat(48000, 2)))
            using (var decoder = OpusDecoder.Create(48000, 2))
            {
                // 7 ms blocks: 20 ms frames are cut across blocks. 12 blocks hold 4 whole frames.
                const int framesPerBlock = 336;
                // 336 frames at 48 kHz is 7 ms; 12 blocks give 4032 frames, which is four
                // 960-frame Opus frames with 192 frames left over.
                for (var block = 0; block < 12; block++)
                {
                    // The index runs on across blocks, so the sine stays continuous; each value is
                    // repeated for the two channels.
                    var samples = Enumerable.Range(block * framesPerBlock, framesPerBlock)
                        .SelectMany(i => Enumerable.Repeat((float)(0.5 * Math.Sin(2 * Math.PI * 440 * i / 48000)), 2));
                    pipeline.Source.Emit(samples.SelectMany(BitConverter.GetBytes).ToArray());
                }

                short peak = 0;
                for (var frame = 0; frame < 4; frame++)
                {
                    var packet = pipeline.ReceiveAudio();
                    var pcm = decoder.Decode(packet, packet.Length, out var sampleCount);
                    // A 20 ms stereo frame decodes to 960 × 2 = 1920 interleaved samples.
                    Assert.Equal(960 * 2, sampleCount);
                    // peak is overwritten each pass, so only the last frame's value remains.
                    peak = Enumerable.Range(0, sampleCount).Select(i => BitConverter.ToInt16(pcm, 2 * i)).Max();
                }

                // The last frame carries the sine at about half scale (16383).
                Assert.InRange(peak, 12000, 20000);
            }
        }

        [Fact]
        public void WrapsPayloadsInStreamDataWithRisingTicksAndCachesThem()
        {
            var features = new Features { StreamData = new StreamDataFeature { Activated = true } };
            using (var pipeline = new Pipeline(Phone(features), new WaveFormat(48000, 16, 2)))
            {
                var blocks = new[] { Block(1920, 1), Block(1920, 2), Block(800, 3) };
                foreach (var block in blocks)
                {
                    pipeline.Source.Emit(block);
                }

                for (var i = 0; i < blocks.Length; i++)
                {
                    var data = StreamData.Parser.ParseFrom(pipeline.ReceiveAudio());
                    // Ticks start at 1 and rise by one per block.
                    Assert.Equal(i + 1, data.Tick);
                    Assert.Equal(blocks[i], data.Payload.ToByteArray());
                    Assert.Equal(blocks[i].Length, data.PayloadSize);
                    // Each sent StreamData must also be held in the session's cache under its
                    // tick.
                    Assert.Equal(data, pipeline.Session.PacketCache.Find(data.Tick));
                }
            }
        }

        [Fact]
        public void WrapsOnlyFilledMultiPayloadsInStreamData()
        {
            var features = new Features
            {
                MultiPayload = new MultiPayLoadFeature { Activated = true, MaxPayloadSize = 1000, MaxElapsedTimeBetweenPayloads = 60000 },
                StreamData = new StreamDataFeature { Activated = true }
            };
            using (var pipeline = new Pipeline(Phone(features), new WaveFormat(48000, 16, 2)))
            {
                var blocks = new[] { Block(400, 1), Block(400, 2), Block(400, 3) };
                foreach (var block in blocks)
                {
                    pipeline.Source.Emit(block);
                }

                // A block that flushes nothing sends nothing: the first datagram carries the first two.
                var data = StreamData.Parser.ParseFrom(pipeline.ReceiveAudio());
                // Each 400-byte chunk takes 404 bytes with its 4-byte length prefix. The third
                // would bring 808 + 404 = 1212 past 1000, so the first two flush as 808 bytes.
                Assert.Equal(808, data.PayloadSize);
                Assert.Equal(1, data.Tick);
            }
        }

        [Fact]
        public void SendsEmptyKeepAliveDatagramsWhileNoAudioFlows()
        {
            using (var pipeline = new Pipeline(Phone(new Features()), new WaveFormat(48000, 16, 2)))
            {
                // None before 500 ms without audio; later ticks may bunch on a busy machine.
                var watch = Stopwatch.StartNew();
                // Receive blocks until the first keep-alive; it must be empty and must not come
                // before about 450 ms, which leaves slack under 500.
                Assert.Empty(pipeline.Receive());
                Assert.True(watch.ElapsedMilliseconds >= 450, $"{watch.ElapsedMilliseconds} ms");
                // The next datagram, still without audio, must also be an empty keep-alive.
                Assert.Empty(pipeline.Receive());
            }
        }
    }
}
