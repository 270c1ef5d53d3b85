using System;
using TalriZo.Utils;

namespace TalriZo.Views.Taskbar
{
    public partial class TaskbarView
    {
        public TaskbarView()
        {
            InitializeComponent();
            CreateTrayIcon();
        }

        /// <summary>
        /// The icon would otherwise appear only when the control loads, which never happens while
        /// the shell window stays hidden (a start in the tray). Creating it again on load does
        /// nothing, and the icon removes itself when the application exits.
        /// </summary>
        private void CreateTrayIcon()
        {
            try
            {
                // Efficiency mode would lower the priority that ProcessPriorityUpdater manages.
                Tray.ForceCreate(enablesEfficiencyMode: false);
            }
            catch (Exception e)
            {
                Analytics.SendEvent("taskbar", "failed_to_create_icon", e.Message);
                Analytics.SendException(e);
            }
        }
    }
}
