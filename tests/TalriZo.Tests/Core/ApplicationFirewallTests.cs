/*
 * Checks ApplicationFirewall against an in-memory firewall. A rule added by AllowApplication must
 * be found through a path that differs only in case and a trailing separator, and no longer found
 * once removed. An executable in another folder must not match, and neither may a rule whose
 * application path is relative.
 */
using System.IO;
using TalriZo.Firewall;
using WindowsFirewallHelper;
using Xunit;

namespace TalriZo.Tests.Core
{
    public sealed class ApplicationFirewallTests
    {
        private static readonly string Exe = Path.Combine(Path.GetTempPath(), "TalriZo", "TalriZo.exe");

        [Fact]
        public void FindsTheAllowedApplicationByAnEquivalentPathUntilRemoved()
        {
            // The active profile is Public while the rule covers Private and Public, so
            // FindActiveProfile must report the machine's profile, not the rule's flags.
            var firewall = new InMemoryFirewall(FirewallProfiles.Public);
            var applications = new ApplicationFirewall(firewall);
            applications.AllowApplication(Exe, "TalriZo", FirewallProtocol.UDP, FirewallProfiles.Private | FirewallProfiles.Public);

            // Upper-casing the path and appending a separator still yields exactly one rule.
            var rule = Assert.Single(applications.FindAll(Exe.ToUpperInvariant() + Path.DirectorySeparatorChar));
            Assert.Equal(FirewallProfiles.Public, applications.FindActiveProfile());
            Assert.Empty(applications.FindAll(Path.Combine(Path.GetTempPath(), "Other", "TalriZo.exe")));

            applications.Remove(rule);
            Assert.Empty(applications.FindAll(Exe));
        }

        [Fact]
        public void IgnoresRulesWithoutAnAbsoluteApplicationPath()
        {
            var firewall = new InMemoryFirewall();
            firewall.Rules.Add(firewall.CreateApplicationRule(FirewallProfiles.Private, "relative", FirewallAction.Allow, "TalriZo.exe", FirewallProtocol.Any));

            // The rule holds the bare name "TalriZo.exe", so even the full path resolved from that
            // name must find nothing.
            Assert.Empty(new ApplicationFirewall(firewall).FindAll(Path.GetFullPath("TalriZo.exe")));
        }
    }
}
