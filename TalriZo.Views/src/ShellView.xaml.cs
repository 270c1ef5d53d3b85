/*
 * Code-behind of the shell view; its constructor only loads the XAML markup.
 */
namespace TalriZo.Views
{
    public partial class ShellView
    {
        public ShellView()
        {
            InitializeComponent();
        }
    }
}
