/*
 * Code-behind for the errors card view; InitializeComponent loads its markup.
 */
namespace TalriZo.Views.Errors
{
    public partial class ErrorsView
    {
        public ErrorsView()
        {
            InitializeComponent();
        }
    }
}
