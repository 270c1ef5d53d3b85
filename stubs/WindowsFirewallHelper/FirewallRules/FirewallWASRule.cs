// Stand-in for WindowsFirewallHelper's advanced-security rule (in-memory firewall stand-in).
using System;

namespace WindowsFirewallHelper.FirewallRules
{
    public class FirewallWASRule : IFirewallRule
    {
        private FirewallProtocol _protocol = FirewallProtocol.Any;

        public FirewallWASRule(string name, FirewallAction action, FirewallDirection direction, FirewallProfiles profiles)
        {
            if (string.IsNullOrWhiteSpace(name))
            {
                throw new ArgumentException("Value cannot be null or whitespace.", nameof(name));
            }

            if (profiles == 0)
            {
                throw new ArgumentOutOfRangeException(nameof(profiles), profiles, "A rule must apply to at least one profile.");
            }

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

        /// <summary>
        /// <see cref="FirewallProtocol.Any"/> until set.
        /// </summary>
        public FirewallProtocol Protocol
        {
            get => _protocol;
            set => _protocol = value ?? throw new ArgumentNullException(nameof(value));
        }

        /// <summary>
        /// True for a new rule; a disabled rule stays in the firewall but does not apply.
        /// </summary>
        public bool IsEnable { get; set; } = true;
    }
}
