// Stand-in for WindowsFirewallHelper's profile object (in-memory firewall stand-in).
using System;

namespace WindowsFirewallHelper
{
    public class FirewallProfile : IFirewallProfile
    {
        public FirewallProfile(FirewallProfiles type)
        {
            if (type != FirewallProfiles.Domain && type != FirewallProfiles.Private && type != FirewallProfiles.Public)
            {
                throw new ArgumentOutOfRangeException(nameof(type), type, "A profile is exactly one of Domain, Private or Public.");
            }

            Type = type;
        }

        public FirewallProfiles Type { get; }
    }
}
