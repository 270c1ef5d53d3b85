// The analytics and error-reporting service is not rebuilt: this facade's stand-in backend writes
// events and reported exceptions to the Logger.
using System;
using TalriZo.Settings;

namespace TalriZo.Utils
{
    public static class Analytics
    {
        public static void SendEvent(string category, string action, string label = null, long value = 0)
        {
            Logger.Info($"[event] {category}/{action}" + (label == null ? "" : $" label={label}") + (value == 0 ? "" : $" value={value}"));
        }

        /// <summary>
        /// Sent only while error reporting is enabled (see AnalyticsConfig).
        /// </summary>
        public static void SendException(Exception exception, string description = null, bool attachStackTrace = true)
        {
            if (exception == null) throw new ArgumentNullException(nameof(exception));

            if (!AnalyticsConfig.IsErrorReportingEnabled)
            {
                return;
            }

            var details = attachStackTrace ? exception.ToString() : $"{exception.GetType().FullName}: {exception.Message}";
            Logger.Error("[exception] " + (description == null ? "" : description + " ") + details);
        }
    }
}
