/*
 * Code-behind for the footer view; InitializeComponent loads its markup.
 */
namespace TalriZo.Views.Main {
    public partial class FooterView {
        public FooterView() {
            InitializeComponent();
        }
    }
}
