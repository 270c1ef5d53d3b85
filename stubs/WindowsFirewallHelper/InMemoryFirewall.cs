// In-memory stand-in for the Windows Firewall service that WindowsFirewallHelper drives.
using System.Collections.Generic;
using WindowsFirewallHelper.FirewallRules;

namespace WindowsFirewallHelper
{
    /// <summary>
    /// A firewall that keeps its rules in this process only.
    /// </summary>
    public class InMemoryFirewall : IFirewall
    {
        private readonly FirewallProfile _activeProfile;

        public InMemoryFirewall(FirewallProfiles activeProfile = FirewallProfiles.Private)
        {
            _activeProfile = new FirewallProfile(activeProfile);
        }

        public ICollection<IFirewallRule> Rules { get; } = new FirewallRuleCollection();

        public IFirewallProfile GetActiveProfile()
        {
            return _activeProfile;
        }

        public IFirewallRule CreateApplicationRule(FirewallProfiles profiles, string name, FirewallAction action,
            string filename, FirewallProtocol protocol)
        {
            return new FirewallWASRule(name, action, FirewallDirection.Inbound, profiles)
            {
                ApplicationName = filename,
                Protocol = protocol
            };
        }
    }
}
