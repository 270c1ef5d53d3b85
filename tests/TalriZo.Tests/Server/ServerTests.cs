/*
 * End-to-end tests of the server built by TestServer, with TestPhone acting as the client over
 * real loopback TCP and UDP sockets. They cover the discovery broadcast, the handshake and refused
 * clients, messages both ways through the sender and receiver buses, heartbeat statuses, and
 * recovery when the main port is taken. Blocking waits carry timeouts, so an event that never
 * arrives fails the test instead of hanging it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using Google.Protobuf;
using TalriZo.Network;
using TalriZo.Network.HeartBeat;
using TalriZo.Network.Listener;
using TalriZo.Network.Messages.Receiver;
using TalriZo.Network.Stream;
using TalriZo.Remote.Audio;
using TalriZo.Sessions;
using TalriZo.Tests.Support;
using Xunit;

namespace TalriZo.Tests.Server
{
    public class ServerTests
    {
        [Fact]
        public void ABroadcastAnnouncesThePcAndAPhoneGetsASessionUntilItStopsOrLeaves()
        {
            // The discovery socket binds the broadcast port before Start is called, so the first
            // announcement is not missed.
            using (var server = new TestServer())
            using (var discovery = new UdpClient(new IPEndPoint(IPAddress.Loopback, server.Config.BroadcastPort)))
            {
                server.Start();
                // Without this timeout, Receive would block forever if no announcement ever came.
                discovery.Client.ReceiveTimeout = 5000;
                var sender = new IPEndPoint(IPAddress.Any, 0);
                // The datagram holds a bare ServerConfig, parsed whole, while the TCP stream
                // carries it length-delimited.
                var announced = ServerConfig.Parser.ParseFrom(discovery.Receive(ref sender));
                Assert.Equal(server.Config.MainPort, announced.MainPort);
                Assert.Equal(Environment.MachineName, announced.Name);

                using (var phone = new TestPhone(server, TestPhone.Config("Pixel")))
                {
                    // The config sent over TCP must equal the one broadcast over UDP.
                    Assert.Equal(announced, phone.ReadServerConfig());
                    var session = Assert.Single(server.WaitForSessions(1));
                    Assert.Equal("Pixel", session.ClientName);
                    Assert.Equal(IPAddress.Loopback, session.ClientAddress);

                    // A Stop message from the phone ends the session on the server side, and the
                    // server then closes the phone's socket.
                    phone.Send(new Message { Stop = new StopMessage() });
                    server.WaitForSessions(0);
                    Assert.True(phone.IsClosedByServer());
                }

                // This phone leaves by closing its own connection, without sending Stop.
                using (var phone = new TestPhone(server, TestPhone.Config("Tablet")))
                {
                    phone.ReadServerConfig();
                    server.WaitForSessions(1);
                }

                // Leaving without Stop is recorded as a ReceiverException, and its description
                // names the client.
                server.WaitForSessions(0);
                var error = server.WaitForError();
                Assert.IsType<ReceiverException>(error.Exception);
                Assert.Contains("Tablet", error.Description.Subtitle1);
            }
        }

        /// <summary>
        /// The cases are a version below 0.8.0, a two-part version that gets the generic refusal
        /// text, and a valid version coming from a blacklisted address.
        /// </summary>
        [Theory]
        [InlineData("0.7.9", false, "version 0.8.0 or newer")]
        [InlineData("0.8", false, "could not connect")]
        [InlineData("1.0.0", true, "cannot connect again")]
        public void RefusesOldMalformedAndBlacklistedPhones(string version, bool blacklisted, string reason)
        {
            using (var server = new TestServer().Start())
            {
                if (blacklisted) server.Blacklist.Add(IPAddress.Loopback.ToString());
                // No ServerConfig is read here; the test waits only for the error the server
                // records.
                var phone = new TestPhone(server, TestPhone.Config("Old", version));

                var error = server.WaitForError();

                Assert.IsType<ClientConfigurationException>(error.Exception);
                Assert.Contains(reason, error.Description.Subtitle1);
                Assert.True(phone.IsClosedByServer());
                // WaitForSessions(0) returns the empty session list once the server reaches that
                // state.
                Assert.Empty(server.WaitForSessions(0));
                phone.Dispose();
            }
        }

        [Fact]
        public void MessagesFlowBothWaysThroughTheBusesAndHandlers()
        {
            using (var server = new TestServer().Start())
            using (var phone = new TestPhone(server, TestPhone.Config("Pixel")))
            {
                phone.ReadServerConfig();
                var session = server.WaitForSessions(1)[0];
                // The controller works through the same sender bus that the server's sessions use.
                var controller = new AndroidVolumeController(server.SenderBus);

                phone.Send(new Message { AndroidVolume = new AndroidVolumeMessage { Value = 5, Min = 0, Max = 15 } });
                // Scheduler.Immediate delivers the volume on the thread that receives it. The
                // timeout turns a lost message into a failure.
                var volume = controller.VolumeStream(session, Scheduler.Immediate).Timeout(TimeSpan.FromSeconds(5)).FirstAsync().Wait();
                Assert.Equal(new[] { 5, 0, 15 }, new[] { volume.Value, volume.Min, volume.Max });

                // Change sends the phone a ChangeAndroidVolume message carrying the new value.
                controller.Change(session, 7);
                Assert.Equal(7, phone.Receive().ChangeAndroidVolume.Value);

                // A packet is put straight into the session's cache at tick 42, so the
                // retransmission request below has something to find.
                var cached = new StreamData { Tick = 42, Payload = ByteString.CopyFrom(1, 2, 3), PayloadSize = 3 };
                session.PacketCache.Cache(cached);
                phone.Send(new Message { RetransmissionRequest = new RetransmissionRequestMessage { RequestedTick = 42 } });
                var resent = phone.Receive().RetransmissionResponse.Data;
                Assert.Equal(42, resent.Tick);
                Assert.Equal(cached.Payload, resent.Payload);
                // The resent packet is flagged as a retransmission while the cached one is not,
                // which shows the flag is set on a copy.
                Assert.True(resent.IsRetransmission);
                Assert.False(cached.IsRetransmission);

                // Tick 43 was never cached, so the answer is a not-found response that echoes the
                // requested tick.
                phone.Send(new Message { RetransmissionRequest = new RetransmissionRequestMessage { RequestedTick = 43 } });
                Assert.Equal(43, phone.Receive().NotFoundRetransmissionResponse.RequestedTick);

                server.SenderBus.SendMessageToAll(new Message { DesktopVolume = new DesktopVolumeMessage() });
                Assert.NotNull(phone.Receive().DesktopVolume);
            }
        }

        [Fact]
        public void HeartbeatsGiveAliveWithTheirLatencyThenTimedOut()
        {
            using (var server = new TestServer().Start())
            using (var phone = new TestPhone(server, TestPhone.Config("Pixel")))
            {
                phone.ReadServerConfig();
                var session = server.WaitForSessions(1)[0];
                // Replay together with Connect starts recording at once and keeps every heartbeat
                // for this session. Later subscribers, including the Skip below, therefore see
                // earlier ones as well.
                var heartbeats = server.Heartbeats.Stream()
                    .Where(t => t.Session == session)
                    .Replay();
                heartbeats.Connect();

                // The session's listener starts with the session: beat until it hears one.
                var received = new List<SessionHeartbeat>();
                heartbeats.Subscribe(received.Add);
                // Beats sent before the session's listener exists are lost, so the phone repeats
                // one every 200 ms until one is heard.
                while (received.Count == 0)
                {
                    phone.SendHeartbeat();
                    System.Threading.Thread.Sleep(200);
                }

                var first = received[0];
                // After a 1.7 s gap, the next beat is expected to be Alive with HasHighLatency
                // set. With no beats after it, a TimedOut status with a null heartbeat is expected
                // to follow.
                System.Threading.Thread.Sleep(1700);
                var heard = received.Count;
                phone.SendHeartbeat();
                // Skip(heard) drops the statuses already recorded, and Take(2) waits for the next
                // two.
                var later = heartbeats.Skip(heard).Timeout(TimeSpan.FromSeconds(10)).Take(2).ToList().Wait();

                Assert.Equal(HeartBeatStatus.Alive, first.Status);
                Assert.False(first.HeartBeat.HasHighLatency);
                Assert.Equal(new[] { HeartBeatStatus.Alive, HeartBeatStatus.TimedOut }, later.Select(t => t.Status).ToArray());
                Assert.True(later[0].HeartBeat.HasHighLatency);
                Assert.Null(later[1].HeartBeat);
            }
        }

        [Fact]
        public void AServerThatCannotListenSaysWhyAndStartsAgain()
        {
            using (var server = new TestServer())
            {
                // Statuses are replayed from the start, so the failure published during Start is
                // still seen.
                var statuses = server.Status.Stream().Replay();
                statuses.Connect();
                // A plain TCP listener holding the main port makes the server's own listen fail.
                var blocker = new TcpListener(IPAddress.Any, server.Config.MainPort);
                blocker.Start();
                server.Start();

                var failed = statuses.Timeout(TimeSpan.FromSeconds(5)).FirstAsync().Wait();
                // Once the port is free, the server is expected to report a running status within
                // ten seconds, with no second call to Start.
                blocker.Stop();

                Assert.False(failed.IsServerRunning);
                Assert.IsType<SocketException>(failed.Error);
                Assert.True(statuses.Timeout(TimeSpan.FromSeconds(10)).FirstAsync(t => t.IsServerRunning).Wait().IsServerRunning);
            }
        }
    }
}
