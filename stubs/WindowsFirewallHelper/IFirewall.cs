// Stand-in for WindowsFirewallHelper's firewall interface (in-memory firewall stand-in).
using System.Collections.Generic;

namespace WindowsFirewallHelper
{
    public interface IFirewall
    {
        /// <summary>
        /// The rules the firewall holds; adding or removing here changes the firewall.
        /// </summary>
        ICollection<IFirewallRule> Rules { get; }

        /// <summary>
        /// The profile of the network the machine is on now.
        /// </summary>
        IFirewallProfile GetActiveProfile();

        /// <summary>
        /// Builds an enabled inbound rule for the executable at <paramref name="filename"/>; the
        /// rule takes effect only once it is added to <see cref="Rules"/>.
        /// </summary>
        IFirewallRule CreateApplicationRule(FirewallProfiles profiles, string name, FirewallAction action,
            string filename, FirewallProtocol protocol);
    }
}
