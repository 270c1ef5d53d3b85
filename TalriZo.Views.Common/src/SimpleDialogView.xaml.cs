/*
 * Code-behind for the simple dialog view; InitializeComponent loads its markup.
 */
namespace TalriZo.Views.Common
{
    public partial class SimpleDialogView
    {
        public SimpleDialogView()
        {
            InitializeComponent();
        }
    }
}
