namespace TalriZo.Views.LifeCycle
{
    /// <summary>
    /// Opens the firewall page, as the elevated process restarted from that page does.
    /// </summary>
    public class ShowFirewallScreenAction : StartupAction
    {
    }
}
