// Stand-in for WindowsFirewallHelper's advanced-security rule (in-memory firewall stand-in).
namespace WindowsFirewallHelper.FirewallRules
{
    public class FirewallWASRule : IFirewallRule
    {
        public FirewallWASRule(string name, FirewallAction action, FirewallDirection direction, FirewallProfiles profiles)
        {
            Name = name;
            Action = action;
            Direction = direction;
            Profiles = profiles;
        }

        public string Name { get; }

        public FirewallAction Action { get; }

        public FirewallDirection Direction { get; }

        public FirewallProfiles Profiles { get; }

        /// <summary>
        /// Full path of the executable the rule is limited to; null for a rule that matches every
        /// program.
        /// </summary>
        public string ApplicationName { get; set; }

        public FirewallProtocol Protocol { get; set; } = FirewallProtocol.Any;

        public bool IsEnable { get; } = true;
    }
}
