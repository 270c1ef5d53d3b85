/*
 * Code-behind of the source card; the constructor only loads the XAML markup.
 */
namespace TalriZo.Views.Sources
{
    public partial class SourceCardView
    {
        public SourceCardView()
        {
            InitializeComponent();
        }
    }
}
