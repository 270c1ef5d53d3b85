/*
 * Code-behind for the application firewall page; loads its markup.
 */
namespace TalriZo.Views.Network.Firewall
{
	public partial class ApplicationFirewallPageView
	{
		public ApplicationFirewallPageView()
		{
			InitializeComponent();
		}
	}
}
