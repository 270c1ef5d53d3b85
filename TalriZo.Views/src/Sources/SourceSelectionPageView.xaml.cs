using System.Windows;

namespace TalriZo.Views.Sources
{
    public partial class SourceSelectionPageView
    {
        public SourceSelectionPageView()
        {
            InitializeComponent();
        }

        private SourceSelectionPageVM ViewModel => (SourceSelectionPageVM)DataContext;

        private void OnBackClick(object sender, RoutedEventArgs e)
        {
            ViewModel.GoBack();
        }

        /// <summary>
        /// The clicked button sits in a list item, so its DataContext is that item's source.
        /// </summary>
        private void OnSourceClick(object sender, RoutedEventArgs e)
        {
            ViewModel.OnSelectDeviceClick((SourceVM)((FrameworkElement)sender).DataContext);
        }
    }
}
