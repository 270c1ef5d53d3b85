namespace TalriZo.Views.Common.Cards
{
    public partial class ButtonCardItemView
    {
        public ButtonCardItemView()
        {
            InitializeComponent();
        }
    }
}
