// Stand-in for WindowsFirewallHelper's protocol type (in-memory firewall stand-in).
namespace WindowsFirewallHelper
{
    /// <summary>
    /// An IP protocol a rule matches; there is one instance per protocol, so == compares them.
    /// </summary>
    public sealed class FirewallProtocol
    {
        public static readonly FirewallProtocol TCP = new FirewallProtocol("TCP");
        public static readonly FirewallProtocol UDP = new FirewallProtocol("UDP");
        public static readonly FirewallProtocol Any = new FirewallProtocol("Any");

        private readonly string _name;

        private FirewallProtocol(string name)
        {
            _name = name;
        }

        public override string ToString() => _name;
    }
}
