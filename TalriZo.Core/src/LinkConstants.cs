using System.Configuration;
using TalriZo.Utils;

namespace TalriZo
{
    /// <summary>
    /// Addresses on the project's host, which the "Host" entry of the program's appSettings
    /// names. A config file's last segment names its local copy.
    /// </summary>
    public static class LinkConstants
    {
        private static readonly string Host = ConfigurationManager.AppSettings["Host"] ?? "https://soundbridge.example";

        public static readonly string Links = Host + "/config/" + Paths.LinksFileName;

        public static readonly string ErrorDescriptions = Host + "/config/" + Paths.ErrorDescriptionsFileName;

        /// <summary>
        /// The newest published version, read by AppUpdateChecker.
        /// </summary>
        public static readonly string LatestRelease = Host + "/config/latest_release.json";

        public static readonly string VirtualAudioDeviceDocumentation = Host + "/docs/virtual-audio-device";
    }
}
