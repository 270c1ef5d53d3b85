using System;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace TalriZo
{
    /// <summary>
    /// Window calls into user32 that WPF does not offer.
    /// </summary>
    public static class WindowsInterop
    {
        private const int ShowWindowRestore = 9;

        /// <summary>
        /// Shows and activates the top-level window with this title that belongs to the process,
        /// including one hidden in the tray. False when there is none or it cannot be brought to
        /// the front.
        /// </summary>
        public static bool BringWindowToFront(Process process, string windowTitle)
        {
            if (process == null) throw new ArgumentNullException(nameof(process));

            var window = FindWindow(null, windowTitle);
            if (window == IntPtr.Zero)
            {
                return false;
            }

            GetWindowThreadProcessId(window, out var processId);
            if (processId != process.Id)
            {
                return false;
            }

            ShowWindow(window, ShowWindowRestore);
            return SetForegroundWindow(window);
        }

        [DllImport("user32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern IntPtr FindWindow(string className, string windowName);

        [DllImport("user32.dll")]
        private static extern uint GetWindowThreadProcessId(IntPtr window, out int processId);

        [DllImport("user32.dll")]
        private static extern bool ShowWindow(IntPtr window, int command);

        [DllImport("user32.dll")]
        private static extern bool SetForegroundWindow(IntPtr window);
    }
}
