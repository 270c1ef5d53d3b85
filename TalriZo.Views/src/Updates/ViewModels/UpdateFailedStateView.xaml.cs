/*
 * Code-behind of the update-failed state; it only loads its XAML markup.
 */
namespace TalriZo.Views.Updates.ViewModels
{
    public partial class UpdateFailedStateView
    {
        public UpdateFailedStateView()
        {
            InitializeComponent();
        }
    }
}
