using Newtonsoft.Json;

namespace TalriZo.Updates.Dto
{
    /// <summary>
    /// The JSON file that names the newest published version.
    /// </summary>
    public class AppUpdateDto
    {
        [JsonProperty("version")]
        public string Version { get; set; }

        [JsonProperty("download_url")]
        public string DownloadUrl { get; set; }
    }
}
