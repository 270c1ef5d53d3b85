using System;
using System.ComponentModel;
using System.Diagnostics;
using TalriZo.UAC;
using TalriZo.Utils;

namespace TalriZo.LifeCycle
{
    public class RestartRequester
    {
        /// <summary>
        /// Windows' error code when the user answers No to the UAC prompt.
        /// </summary>
        private const int ErrorCancelled = 1223;

        private readonly Action _shutdown;
        private readonly Elevation _elevation;

        public RestartRequester(Action shutdown, Elevation elevation)
        {
            _shutdown = shutdown ?? throw new ArgumentNullException(nameof(shutdown));
            _elevation = elevation ?? throw new ArgumentNullException(nameof(elevation));
        }

        /// <summary>
        /// Starts this exe again with admin rights and the given arguments, then shuts this
        /// process down. When the new process cannot start, for instance when the user declines
        /// the UAC prompt, the failure is reported and this process keeps running.
        /// </summary>
        public void RestartAsAdmin(string arguments)
        {
            if (arguments == null) throw new ArgumentNullException(nameof(arguments));

            var startInfo = new ProcessStartInfo(AppUtils.GetCurrentProcessPath(), arguments)
            {
                UseShellExecute = true,
                // An elevated process passes its rights on, so only a limited one asks for them.
                Verb = _elevation.IsElevated() ? "" : "runas"
            };

            try
            {
                Process.Start(startInfo);
            }
            catch (Win32Exception e) when (e.NativeErrorCode == ErrorCancelled)
            {
                Analytics.SendEvent("restart", "declined_restart_as_admin");
                return;
            }
            catch (Win32Exception e)
            {
                Analytics.SendEvent("restart", "failed_to_restart_as_admin", e.Message);
                Analytics.SendException(e);
                return;
            }

            _shutdown();
        }
    }
}
