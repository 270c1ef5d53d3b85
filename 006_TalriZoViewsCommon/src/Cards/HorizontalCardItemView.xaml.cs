namespace TalriZo.Views.Common.Cards
{
    public partial class HorizontalCardItemView
    {
        public HorizontalCardItemView()
        {
            InitializeComponent();
        }
    }
}
