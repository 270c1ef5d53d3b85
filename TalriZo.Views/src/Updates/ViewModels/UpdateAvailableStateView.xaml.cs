/*
 * Code-behind of the update-available state; it only loads its XAML markup.
 */
namespace TalriZo.Views.Updates.ViewModels
{
    public partial class UpdateAvailableStateView
    {
        public UpdateAvailableStateView()
        {
            InitializeComponent();
        }
    }
}
