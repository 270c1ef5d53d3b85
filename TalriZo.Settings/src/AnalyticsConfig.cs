namespace TalriZo.Settings
{
    /// <summary>
    /// Whether exceptions are reported while the app runs. The stored ErrorReporting setting is
    /// applied here at startup and whenever the user changes it.
    /// </summary>
    public static class AnalyticsConfig
    {
        private static volatile bool _isErrorReportingEnabled;

        public static bool IsErrorReportingEnabled => _isErrorReportingEnabled;

        public static void EnableErrorReporting()
        {
            _isErrorReportingEnabled = true;
        }

        public static void DisableErrorReporting()
        {
            _isErrorReportingEnabled = false;
        }
    }
}
