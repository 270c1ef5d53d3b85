/*
 * Code-behind for the network info card; InitializeComponent loads its markup.
 */
namespace TalriZo.Views.Network
{
  public partial class NetworkInfoCardView
  {
    public NetworkInfoCardView()
    {
      InitializeComponent();
    }
  }
}
