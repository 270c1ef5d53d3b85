using System;

namespace TalriZo.Sessions
{
    /// <summary>
    /// Whether the server is running and reachable by phones, or why it is not.
    /// </summary>
    public class AppStatus
    {
        private AppStatus(Exception error)
        {
            Error = error;
        }

        public static readonly AppStatus Running = new AppStatus(null);

        public static AppStatus Failed(Exception error) =>
            new AppStatus(error ?? throw new ArgumentNullException(nameof(error)));

        public bool IsServerRunning => Error == null;

        public Exception Error { get; }
    }
}
