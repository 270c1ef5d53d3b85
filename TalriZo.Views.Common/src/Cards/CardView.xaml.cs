/*
 * Code-behind for the card view; InitializeComponent loads its markup.
 */
namespace TalriZo.Views.Common.Cards
{
    public partial class CardView
    {
        public CardView()
        {
            InitializeComponent();
        }
    }
}
