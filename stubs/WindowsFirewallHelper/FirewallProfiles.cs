// Stand-in for WindowsFirewallHelper's profile flags (in-memory firewall stand-in).
using System;

namespace WindowsFirewallHelper
{
    /// <summary>
    /// The network profiles a rule applies to; a rule may cover several.
    /// </summary>
    [Flags]
    public enum FirewallProfiles
    {
        Domain = 1,
        Private = 2,
        Public = 4,
    }
}
