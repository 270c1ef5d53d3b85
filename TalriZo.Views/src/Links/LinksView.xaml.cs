/*
 * Code-behind for the links card view; InitializeComponent loads its markup.
 */
namespace TalriZo.Views.Links
{
    public partial class LinksView
    {
        public LinksView()
        {
            InitializeComponent();
        }
    }
}
