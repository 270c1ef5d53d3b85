// Stand-in for WindowsFirewallHelper's rule action (in-memory firewall stand-in).
namespace WindowsFirewallHelper
{
    public enum FirewallAction
    {
        Allow,
        Block,
    }
}
