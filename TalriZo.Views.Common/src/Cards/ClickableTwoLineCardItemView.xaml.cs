/*
 * Code-behind for the clickable two-line card item; loads its markup.
 */
namespace TalriZo.Views.Common.Cards
{
    public partial class ClickableTwoLineCardItemView
    {
        public ClickableTwoLineCardItemView()
        {
            InitializeComponent();
        }
    }
}
