namespace TalriZo.Views.Common.Cards
{
    using System.Windows;

    public partial class SwitchCardItemView
    {
        public SwitchCardItemView()
        {
            InitializeComponent();
        }

        private SwitchCardItemVM ViewModel => (SwitchCardItemVM)DataContext;

        /// <summary>
        /// The check box is bound one way, so the view model decides the state and is told of
        /// every click.
        /// </summary>
        private void OnToggleClick(object sender, RoutedEventArgs e)
        {
            ViewModel.ToggleIsChecked();
        }
    }
}
