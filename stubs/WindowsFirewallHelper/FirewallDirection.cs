// Stand-in for WindowsFirewallHelper's rule direction (in-memory firewall stand-in).
namespace WindowsFirewallHelper
{
    public enum FirewallDirection
    {
        Inbound,
        Outbound,
    }
}
