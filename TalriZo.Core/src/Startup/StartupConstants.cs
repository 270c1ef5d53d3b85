namespace TalriZo.Startup
{
    public static class StartupConstants
    {
        /// <summary>
        /// The GUI will be triggered to start minimized if this argument is passed to the exe typically by a registry entry
        /// </summary>
        public const string MinimizedArgument = "-minimized";

        /// <summary>
        /// Command-line argument that opens the firewall page.
        /// </summary>
        public const string ShowFirewallPage = "--show-firewall";

        /// <summary>
        /// Value name used in the Windows startup registry entry.
        /// </summary>
        public const string WindowsStartupRegistryName = "AudioRelay";
    }
}
