namespace TalriZo.Views.Common.Cards
{
    public partial class ListCardItemView
    {
        public ListCardItemView()
        {
            InitializeComponent();
        }
    }
}
