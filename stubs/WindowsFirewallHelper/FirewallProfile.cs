// Stand-in for WindowsFirewallHelper's profile object (in-memory firewall stand-in).
namespace WindowsFirewallHelper
{
    public class FirewallProfile : IFirewallProfile
    {
        public FirewallProfile(FirewallProfiles type)
        {
            Type = type;
        }

        public FirewallProfiles Type { get; }
    }
}
