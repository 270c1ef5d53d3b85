/*
 * Code-behind for the minimize window settings item; loads its markup.
 */
namespace TalriZo.Views.Settings
{
  public partial class MinimizeWindowSettingsItemView
  {
    public MinimizeWindowSettingsItemView()
    {
      InitializeComponent();
    }
  }
}
