/*
 * Code-behind of the update card; the constructor only loads its XAML markup.
 */
namespace TalriZo.Views.Updates
{
    public partial class UpdateCardView
    {
        public UpdateCardView()
        {
            InitializeComponent();
        }
    }
}
