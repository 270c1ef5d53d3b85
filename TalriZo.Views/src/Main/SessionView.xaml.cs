/*
 * Code-behind for one session's view; InitializeComponent loads its markup.
 */
namespace TalriZo.Views.Main {
    public partial class SessionView {
        public SessionView() {
            InitializeComponent();
        }
    }
}
