/*
 * Code-behind for the launch on startup settings item; loads markup.
 */
namespace TalriZo.Views.Settings
{
  public partial class LaunchOnStartupSettingsItemView
  {
    public LaunchOnStartupSettingsItemView()
    {
      InitializeComponent();
    }
  }
}
