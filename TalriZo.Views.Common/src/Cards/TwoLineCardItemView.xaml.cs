/*
 * Code-behind for the two-line card item; InitializeComponent loads its markup.
 */
namespace TalriZo.Views.Common.Cards
{
    public partial class TwoLineCardItemView
    {
        public TwoLineCardItemView()
        {
            InitializeComponent();
        }
    }
}
