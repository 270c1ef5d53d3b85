/*
 * Code-behind for the running info view; InitializeComponent loads its markup.
 */
namespace TalriZo.Views.Main {
    public partial class RunningInfoView {
        public RunningInfoView() {
            InitializeComponent();
        }
    }
}
