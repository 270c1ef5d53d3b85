/*
 * Turns a firewall protocol into a display label: Any, TCP and UDP get fixed text, and any other
 * protocol falls back to its own ToString.
 */
using WindowsFirewallHelper;

namespace TalriZo.Views.Network.Firewall
{
  public static class FirewallHelpers
  {
    public static string ToText(FirewallProtocol protocol)
    {
      if (protocol == FirewallProtocol.Any)
      {
        return "All protocols";
      }

      if (protocol == FirewallProtocol.TCP)
      {
        return "TCP";
      }

      if (protocol == FirewallProtocol.UDP)
      {
        return "UDP";
      }

      return protocol.ToString();
    }
  }
}
