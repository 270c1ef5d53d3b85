namespace TalriZo.Views.Common.Cards
{
    public partial class SpaceCardItemView
    {
        public SpaceCardItemView()
        {
            InitializeComponent();
        }
    }
}
