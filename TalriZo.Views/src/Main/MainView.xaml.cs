/*
 * Code-behind for the home page view; InitializeComponent loads its markup.
 */
namespace TalriZo.Views.Main {
    public partial class MainView {
        public MainView() {
            InitializeComponent();
        }
    }
}
