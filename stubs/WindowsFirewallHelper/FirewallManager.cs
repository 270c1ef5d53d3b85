// Stand-in for WindowsFirewallHelper's entry point; it hands out the in-memory firewall.
namespace WindowsFirewallHelper
{
    public static class FirewallManager
    {
        /// <summary>
        /// The one firewall of this process, with the Private profile active.
        /// </summary>
        public static IFirewall Instance { get; } = new InMemoryFirewall();
    }
}
