using Newtonsoft.Json;

namespace TalriZo.Links.Dto
{
    /// <summary>
    /// Root of the JSON links configuration.
    /// </summary>
    public class LinksRootDto
    {
        [JsonProperty("links")]
        public LinkDto[] Links { get; set; }
    }
}
