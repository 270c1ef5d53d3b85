using System;
using System.Collections.Generic;
using System.Linq;
using TalriZo.Utils;
using WindowsFirewallHelper;
using WindowsFirewallHelper.FirewallRules;

namespace TalriZo.Firewall
{
    /// <summary>
    ///     Manage firewall rules whose application name is the path of the executable.
    /// </summary>
    public class ApplicationFirewall
    {
        private readonly IFirewall _firewall;

        public ApplicationFirewall(IFirewall firewall)
        {
            _firewall = firewall ?? throw new ArgumentNullException(nameof(firewall));
        }

        /// <summary>
        ///     Find all the rules for that exact executable.
        /// </summary>
        public IEnumerable<FirewallWASRule> FindAll(string exePath)
        {
            if (string.IsNullOrWhiteSpace(exePath))
            {
                throw new ArgumentException("Value cannot be null or whitespace.", nameof(exePath));
            }

            // Only application rules with a nonblank, absolute path are compared, so relative or
            // empty names never match.
            return _firewall.Rules
                .OfType<FirewallWASRule>()
                .Where(t => !string.IsNullOrWhiteSpace(t.ApplicationName))
                .Where(t => t.ApplicationName.IsValidAbsolutePath())
                .Where(t => exePath.ArePathEqual(t.ApplicationName));
        }

        public FirewallProfiles FindActiveProfile()
        {
            // Returns the type of the active profile.
            return _firewall.GetActiveProfile().Type;
        }

        /// <summary>
        ///     Add a rule to allow any port to be used by that exe.
        /// </summary>
        public void AllowApplication(string exePath, string ruleName, FirewallProtocol protocol,
            FirewallProfiles targetProfile)
        {
            if (string.IsNullOrWhiteSpace(exePath))
            {
                throw new ArgumentException("Value cannot be null or whitespace.", nameof(exePath));
            }

            // No port is given, so the rule covers every port for this executable and protocol.
            var rule = _firewall.CreateApplicationRule(
                targetProfile,
                ruleName,
                FirewallAction.Allow,
                exePath,
                protocol
            );
            _firewall.Rules.Add(rule);
        }

        /// <summary>
        ///     Remove a rule that was created with the <see cref="AllowApplication"/> method.
        /// </summary>
        public void Remove(FirewallWASRule rule)
        {
            _firewall.Rules.Remove(rule);
        }
    }
}
