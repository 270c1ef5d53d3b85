/*
 * Code-behind of a single source view; loads only its XAML markup.
 */
namespace TalriZo.Views.Sources
{
    public partial class SourceView
    {
        public SourceView()
        {
            InitializeComponent();
        }
    }
}
