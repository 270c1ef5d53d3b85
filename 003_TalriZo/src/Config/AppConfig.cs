namespace TalriZo.Config
{
    /// <summary>
    /// Holds both port numbers as given, with no range check.
    /// </summary>
    public class AppConfig : IAppConfig
    {
        public AppConfig(int mainPort, int broadcastPort)
        {
            BroadcastPort = broadcastPort;
            MainPort = mainPort;
        }

        public int MainPort { get; }

        public int BroadcastPort { get; }
    }
}
