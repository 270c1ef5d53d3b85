/*
 * One entry of the links JSON, bound to the keys title, subtitle and url; LinkMapper.Map turns it
 * into a Link.
 */
using Newtonsoft.Json;

namespace TalriZo.Links.Dto
{
    public class LinkDto
    {
        [JsonProperty("title")]
        public string Title { get; set; }

        [JsonProperty("subtitle")]
        public string Subtitle { get; set; }

        [JsonProperty("url")]
        public string Url { get; set; }
    }
}
