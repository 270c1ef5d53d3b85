using TalriZo.Utils;

namespace TalriZo
{
    /// <summary>
    /// Addresses on the project's host. A config file's last segment names its local copy.
    /// </summary>
    public static class LinkConstants
    {
        private const string Host = "https://soundbridge.example";

        public const string Links = Host + "/config/" + Paths.LinksFileName;

        public const string ErrorDescriptions = Host + "/config/" + Paths.ErrorDescriptionsFileName;

        /// <summary>
        /// The newest published version, read by AppUpdateChecker.
        /// </summary>
        public const string LatestRelease = Host + "/config/latest_release.json";

        public const string VirtualAudioDeviceDocumentation = Host + "/docs/virtual-audio-device";
    }
}
