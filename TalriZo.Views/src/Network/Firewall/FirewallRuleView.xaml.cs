/*
 * Code-behind for one firewall rule view; InitializeComponent loads its markup.
 */
namespace TalriZo.Views.Network.Firewall
{
	public partial class FirewallRuleView
	{
		public FirewallRuleView()
		{
			InitializeComponent();
		}
	}
}
