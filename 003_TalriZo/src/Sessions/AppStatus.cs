using System;

namespace TalriZo.Sessions
{
    /// <summary>
    /// Whether the server is running and reachable by phones, or why it is not.
    /// </summary>
    public class AppStatus
    {
        private AppStatus(bool isServerRunning, Exception error)
        {
            IsServerRunning = isServerRunning;
            Error = error;
        }

        public static readonly AppStatus Running = new AppStatus(true, null);

        public static AppStatus Failed(Exception error) =>
            new AppStatus(false, error ?? throw new ArgumentNullException(nameof(error)));

        public bool IsServerRunning { get; }

        public Exception Error { get; }
    }
}
