/*
 * Code-behind of the downloading state; it only loads its XAML markup.
 */
namespace TalriZo.Views.Updates.ViewModels
{
    public partial class DownloadingStateView
    {
        public DownloadingStateView()
        {
            InitializeComponent();
        }
    }
}
