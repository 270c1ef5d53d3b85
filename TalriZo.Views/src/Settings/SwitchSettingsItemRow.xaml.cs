namespace TalriZo.Views.Settings
{
  /// <summary>
  /// The row every switch settings item view shows, bound to the SwitchSettingsItem it inherits as
  /// DataContext.
  /// </summary>
  public partial class SwitchSettingsItemRow
  {
    public SwitchSettingsItemRow()
    {
      InitializeComponent();
    }
  }
}
