// Stand-in for WindowsFirewallHelper's protocol type (in-memory firewall stand-in).
using System;

namespace WindowsFirewallHelper
{
    /// <summary>
    /// An IP protocol a rule matches, compared by protocol number.
    /// </summary>
    public sealed class FirewallProtocol : IEquatable<FirewallProtocol>
    {
        /// <summary>
        /// 6 and 17 are the IANA numbers of TCP and UDP; 256 lies outside that range and stands
        /// for every protocol.
        /// </summary>
        public static readonly FirewallProtocol TCP = new FirewallProtocol(6, "TCP");
        public static readonly FirewallProtocol UDP = new FirewallProtocol(17, "UDP");
        public static readonly FirewallProtocol Any = new FirewallProtocol(256, "Any");

        private readonly int _number;
        private readonly string _name;

        private FirewallProtocol(int number, string name)
        {
            _number = number;
            _name = name ?? throw new ArgumentNullException(nameof(name));
        }

        public static bool operator ==(FirewallProtocol left, FirewallProtocol right)
        {
            return left is null ? right is null : left.Equals(right);
        }

        public static bool operator !=(FirewallProtocol left, FirewallProtocol right)
        {
            return !(left == right);
        }

        public bool Equals(FirewallProtocol other)
        {
            return !(other is null) && _number == other._number;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as FirewallProtocol);
        }

        public override int GetHashCode()
        {
            return _number;
        }

        public override string ToString()
        {
            return _name;
        }
    }
}
