/*
 * Card view whose dismiss handler calls OnDismiss on its DismissibleCardVM DataContext; the cast
 * throws for any other DataContext.
 */
namespace TalriZo.Views.Common.Cards
{
    using System.Windows;

    public partial class DismissibleCardView
    {
        public DismissibleCardView()
        {
            InitializeComponent();
        }

        private DismissibleCardVM ViewModel => (DismissibleCardVM)DataContext;

        private void OnDismissClick(object sender, RoutedEventArgs e)
        {
            ViewModel.OnDismiss();
        }
    }
}
