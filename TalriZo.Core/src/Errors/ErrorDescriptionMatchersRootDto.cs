/*
 * Shape of the JSON that configures error descriptions. A root object holds a description_matchers
 * array; each entry has a description with title, subtitle1 and subtitle2, and a matcher with two
 * regex patterns, one for the full exception type name and one for the message.
 */
using Newtonsoft.Json;

namespace TalriZo.Errors
{
    public class ErrorDescriptionMatchersRootDto
    {
        [JsonProperty("description_matchers")]
        public ErrorDescriptionMatcherDto[] DescriptionMatchers { get; set; }
    }

    public class ErrorDescriptionMatcherDto
    {
        [JsonProperty("description")]
        public ErrorDescriptionDto Description { get; set; }

        [JsonProperty("matcher")]
        public RegexErrorMatcherDto Matcher { get; set; }
    }

    public class ErrorDescriptionDto
    {
        [JsonProperty("title")]
        public string Title { get; set; }

        [JsonProperty("subtitle1")]
        public string Subtitle1 { get; set; }

        [JsonProperty("subtitle2")]
        public string Subtitle2 { get; set; }
    }

    public class RegexErrorMatcherDto
    {
        /// <summary>
        /// Matched against Type.FullName, such as System.IO.IOException, so dots should be escaped
        /// to match literally.
        /// </summary>
        [JsonProperty("full_exception_type_regex")]
        public string FullExceptionTypeRegex { get; set; }

        [JsonProperty("exception_message_regex")]
        public string ExceptionMessageRegex { get; set; }
    }
}
