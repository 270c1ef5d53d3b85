/*
 * Code-behind for the settings view; InitializeComponent loads its markup.
 */
namespace TalriZo.Views.Settings
{
  public partial class SettingsView
  {
    public SettingsView()
    {
      InitializeComponent();
    }
  }
}
