// Stand-in for WindowsFirewallHelper's profile interface (in-memory firewall stand-in).
namespace WindowsFirewallHelper
{
    public interface IFirewallProfile
    {
        /// <summary>
        /// Which single profile this is.
        /// </summary>
        FirewallProfiles Type { get; }
    }
}
