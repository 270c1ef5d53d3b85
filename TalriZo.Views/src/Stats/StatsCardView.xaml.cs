/*
 * Code-behind of the stats card; the constructor only loads its XAML markup.
 */
namespace TalriZo.Views.Stats
{
    public partial class StatsCardView
    {
        public StatsCardView()
        {
            InitializeComponent();
        }
    }
}
