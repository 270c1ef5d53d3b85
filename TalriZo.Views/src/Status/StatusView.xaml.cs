/*
 * Code-behind of the status view; the constructor only loads its XAML markup.
 */
namespace TalriZo.Views.Status
{
    public partial class StatusView
    {
        public StatusView()
        {
            InitializeComponent();
        }
    }
}
