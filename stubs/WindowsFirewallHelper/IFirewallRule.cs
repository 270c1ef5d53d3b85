// Stand-in for WindowsFirewallHelper's rule interface (in-memory firewall stand-in).
namespace WindowsFirewallHelper
{
    public interface IFirewallRule
    {
        string Name { get; }

        FirewallAction Action { get; }

        FirewallDirection Direction { get; }

        FirewallProfiles Profiles { get; }

        FirewallProtocol Protocol { get; set; }

        bool IsEnable { get; }
    }
}
