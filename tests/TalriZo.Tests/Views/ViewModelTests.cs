/*
 * Checks view-model behaviour: startup argument parsing for the firewall page, a session view's
 * device status driven by heartbeats, and the stats card's latency display. The latency display is
 * fed by a capture-latency store over a test server with a simulated phone.
 */
using System;
using System.Reactive.Linq;
using TalriZo.Audio.Capture;
using TalriZo.Network.HeartBeat;
using TalriZo.Network.Messages.Bus;
using TalriZo.Network.Payload;
using TalriZo.Remote.Audio;
using TalriZo.Sessions;
using TalriZo.Sessions.Tasks;
using TalriZo.Tests.Support;
using TalriZo.Tests.Utils;
using TalriZo.Utils;
using TalriZo.Views.LifeCycle;
using TalriZo.Views.Main;
using TalriZo.Views.Stats;
using Xunit;

namespace TalriZo.Tests.Views
{
    public class ViewModelTests
    {
        [Fact]
        public void OnlyTheWholeShowFirewallArgumentOpensTheFirewallPage()
        {
            var actions = new StartupActions();

            // The flag matches regardless of case, and the other argument is ignored, giving
            // exactly one action.
            actions.ReadStartupArguments(new[] { "-minimized", "--SHOW-FIREWALL" });
            Assert.IsType<ShowFirewallScreenAction>(Assert.Single(actions.GetActions()));

            // A flag with a suffix does not match, and the earlier action is not reported again.
            actions.ReadStartupArguments(new[] { "--show-firewall=1" });
            Assert.Empty(actions.GetActions());
        }

        [Fact]
        public void ASessionShowsOnlyItsOwnAliveHeartbeatsAndTheirLatency()
        {
            // Logger throws if used before Initialize, so the shared one-time initialization runs
            // first.
            TestLogger.EnsureInitialized();
            var schedulers = new TestSchedulers();
            var heartbeats = new RxBus<SessionHeartbeat>();
            var session = new Session(new ISessionTask[0], new PacketCache());
            var controller = new SessionControllerVM(session, new AndroidVolumeController(new MessageSenderBus()), schedulers);
            using (var vm = new SessionVM(session, controller, heartbeats, schedulers))
            {
                // Neither a timeout for this session nor an alive heartbeat from another session
                // changes the status from unavailable.
                heartbeats.Send(new SessionHeartbeat(session, HeartBeatStatus.TimedOut, null));
                heartbeats.Send(new SessionHeartbeat(new Session(new ISessionTask[0], new PacketCache()), HeartBeatStatus.Alive, new HeartBeatValue(TimeSpan.Zero)));
                Assert.Equal("STATUS UNAVAILABLE", vm.RunningInfo.DeviceStatus);

                heartbeats.Send(new SessionHeartbeat(session, HeartBeatStatus.Alive, new HeartBeatValue(TimeSpan.FromSeconds(1))));
                Assert.Equal("OK", vm.RunningInfo.DeviceStatus);

                heartbeats.Send(new SessionHeartbeat(session, HeartBeatStatus.Alive, new HeartBeatValue(TimeSpan.FromSeconds(2))));
                // One second of latency still counts as OK while two seconds shows as high, so the
                // threshold lies between them.
                Assert.Equal("HIGH LATENCY", vm.RunningInfo.DeviceStatus);
            }
        }

        [Fact]
        public void TheMaximumLatencyShowsOnlyWhenItStandsOutFromTheMean()
        {
            using (var server = new TestServer().Start())
            using (var phone = new TestPhone(server, TestPhone.Config("Pixel")))
            {
                var store = new AudioCaptureLatencyStore(server.Sessions, server.Schedulers);
                var card = new StatsCardVM(store, new TestSchedulers());
                using (store.Start())
                using (card.OnChildInitialize())
                {
                    phone.ReadServerConfig();
                    server.WaitForSessions(1);
                    // Replay with an immediate Connect keeps latency windows that arrive before
                    // the waits below subscribe; only windows carrying audio are kept.
                    var windows = store.StreamLatency().Where(t => t.HasAudio()).Replay();
                    windows.Connect();

                    store.StoreLatency(10);
                    store.StoreLatency(30);
                    windows.Timeout(TimeSpan.FromSeconds(5)).FirstAsync().Wait();
                    // 10 and 30 give a 20 ms mean, and the 30 ms maximum is far enough above it to
                    // be shown.
                    Assert.Equal(("20 ms", "(Max. 30 ms)", true), (card.MeanCaptureLatency.Value, card.MaxCaptureLatency.Value, card.CanShowMax.Value));

                    store.StoreLatency(20);
                    store.StoreLatency(22);
                    // Skip(1) waits for the second window rather than re-reading the first.
                    windows.Skip(1).Timeout(TimeSpan.FromSeconds(5)).FirstAsync().Wait();
                    // 20 and 22 give a 21 ms mean, and the 22 ms maximum is too close to it to be
                    // shown.
                    Assert.Equal(("21 ms", false), (card.MeanCaptureLatency.Value, card.CanShowMax.Value));
                }
            }
        }
    }
}
