/*
 * Runs MultiSessionGuard against a real TestServer and two TestPhone connections. The guard's
 * timing runs on a TestScheduler, so its seconds pass only through AdvanceBy. Each test then
 * checks three things: what the older session is sent, which sessions remain, and whether the
 * loopback address was blacklisted.
 */
using System;
using System.Collections.Generic;
using System.Net;
using Microsoft.Reactive.Testing;
using TalriZo.Guards;
using TalriZo.Network;
using TalriZo.Network.Messages;
using TalriZo.Premium;
using TalriZo.Sessions;
using TalriZo.Tests.Support;
using Xunit;

namespace TalriZo.Tests.Server
{
    /// <summary>
    /// Two phones connect for real; the guard runs on virtual time.
    /// </summary>
    public class MultiSessionGuardTests
    {
        /// <summary>
        /// Waits for one session between the two connects, so the older phone's session exists
        /// before the newer phone connects. The flags choose the newer phone's premium status and
        /// whether the older phone accepts messages.
        /// </summary>
        private static (TestServer server, TestScheduler time, TestPhone older, TestPhone newer, Session[] sessions) Connect(bool newerIsPremium, bool olderReceivesMessages)
        {
            var server = new TestServer().Start();
            var time = new TestScheduler();
            // The guard shares the server's session collection, sender bus and blacklist, and is
            // scheduled on virtual time. It is subscribed once and left running for the test.
            new MultiSessionGuard(new PremiumManager(server.Sessions), server.Sessions, server.SenderBus, server.Blacklist)
                .Guard(time)
                .Subscribe();
            var older = new TestPhone(server, TestPhone.Config("Older", messages: olderReceivesMessages));
            older.ReadServerConfig();
            server.WaitForSessions(1);
            var newer = new TestPhone(server, TestPhone.Config("Newer", premium: newerIsPremium));
            newer.ReadServerConfig();
            return (server, time, older, newer, server.WaitForSessions(2));
        }

        [Fact]
        public void TwoFreePhonesForFifteenSecondsGetTheOlderOneToldThenStopped()
        {
            var (server, time, older, newer, sessions) = Connect(false, true);
            using (server)
            using (older)
            using (newer)
            {
                var sent = new List<Message>();
                server.SenderBus.GetMessageStream(sessions[0]).Subscribe(t => sent.Add(t.Message));

                // Nothing is sent at 14 virtual seconds, but the notice has arrived by 16, which
                // puts the limit between the two.
                time.AdvanceBy(TimeSpan.FromSeconds(14).Ticks);
                Assert.Empty(sent);
                time.AdvanceBy(TimeSpan.FromSeconds(2).Ticks);

                Assert.Equal(DisconnectClientMessage.Types.Reason.NeedPremiumForMulti, older.Receive().DisconnectClient.Reason);
                // Two more seconds after the notice, only Newer is left. The older phone was told
                // first, so its address is not blacklisted.
                time.AdvanceBy(TimeSpan.FromSeconds(2).Ticks);
                Assert.Equal("Newer", Assert.Single(server.WaitForSessions(1)).ClientName);
                Assert.False(server.Blacklist.Contains(IPAddress.Loopback.ToString()));
            }
        }

        [Fact]
        public void APremiumPhoneKeepsBothSessions()
        {
            var (server, time, older, newer, sessions) = Connect(true, true);
            using (server)
            using (older)
            using (newer)
            {
                var sent = new List<SessionMessage>();
                server.SenderBus.GetMessageStream(sessions[0]).Subscribe(sent.Add);

                // With a premium newer phone, a full minute passes with no message to the older
                // session, and both sessions remain.
                time.AdvanceBy(TimeSpan.FromMinutes(1).Ticks);

                Assert.Empty(sent);
                Assert.Equal(2, server.WaitForSessions(2).Length);
            }
        }

        [Fact]
        public void AnOlderPhoneThatCannotBeToldIsStoppedAndBlacklistedAtOnce()
        {
            var (server, time, older, newer, _) = Connect(false, false);
            using (server)
            using (older)
            using (newer)
            {
                // The older phone has messages turned off, so it cannot be told. Past the limit it
                // is expected to be stopped straight away, its socket closed by the server, and
                // its address blacklisted. Both phones share the loopback address.
                time.AdvanceBy(TimeSpan.FromSeconds(16).Ticks);

                Assert.Equal("Newer", Assert.Single(server.WaitForSessions(1)).ClientName);
                Assert.True(server.Blacklist.Contains(IPAddress.Loopback.ToString()));
                Assert.True(older.IsClosedByServer());
            }
        }
    }
}
