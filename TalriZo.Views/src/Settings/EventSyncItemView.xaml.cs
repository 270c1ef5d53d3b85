/*
 * Code-behind for the event sync settings item; loads its markup.
 */
namespace TalriZo.Views.Settings
{
  public partial class EventSyncItemView
  {
    public EventSyncItemView()
    {
      InitializeComponent();
    }
  }
}
