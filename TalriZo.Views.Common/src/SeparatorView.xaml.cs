/*
 * Code-behind for the separator view; InitializeComponent loads its markup.
 */
namespace TalriZo.Views.Common
{
    public partial class SeparatorView
    {
        public SeparatorView()
        {
            InitializeComponent();
        }
    }
}
