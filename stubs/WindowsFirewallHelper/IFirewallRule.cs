// Stand-in for WindowsFirewallHelper's rule interface (in-memory firewall stand-in).
namespace WindowsFirewallHelper
{
    /// <summary>
    /// The program reads rules through FirewallWASRule only.
    /// </summary>
    public interface IFirewallRule
    {
    }
}
