namespace TalriZo.Views.Common.Cards
{
    public partial class OneLineCardItemView
    {
        public OneLineCardItemView()
        {
            InitializeComponent();
        }
    }
}
