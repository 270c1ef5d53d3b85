/*
 * Code-behind of the checking state; it only loads its XAML markup.
 */
namespace TalriZo.Views.Updates.ViewModels
{
    public partial class CheckingStateView
    {
        public CheckingStateView()
        {
            InitializeComponent();
        }
    }
}
