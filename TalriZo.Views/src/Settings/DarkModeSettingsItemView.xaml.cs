/*
 * Code-behind for the dark mode settings item; loads its markup.
 */
namespace TalriZo.Views.Settings
{
  public partial class DarkModeSettingsItemView
  {
    public DarkModeSettingsItemView()
    {
      InitializeComponent();
    }
  }
}
