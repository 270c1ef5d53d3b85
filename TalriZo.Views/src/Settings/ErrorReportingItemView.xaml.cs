/*
 * Code-behind for the error reporting settings item; loads its markup.
 */
namespace TalriZo.Views.Settings
{
  public partial class ErrorReportingItemView
  {
    public ErrorReportingItemView()
    {
      InitializeComponent();
    }
  }
}
