/*
 * Turns deserialized matcher DTOs into domain objects. The root's entries become, in order, an
 * ErrorDescriptionMatcherCollection, and each entry becomes a description plus a two-regex
 * matcher.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;

namespace TalriZo.Errors
{
    public static class ErrorDescriptionMatcherMapper
    {
        public static ErrorDescriptionMatcherCollection Map(ErrorDescriptionMatchersRootDto dto)
        {
            if (dto == null) throw new ArgumentNullException(nameof(dto));

            return new ErrorDescriptionMatcherCollection(dto.DescriptionMatchers.Select(Map));
        }

        public static ErrorDescriptionMatcher Map(ErrorDescriptionMatcherDto dto)
        {
            if (dto == null) throw new ArgumentNullException(nameof(dto));

            var description = new ErrorDescription(dto.Description.Title, dto.Description.Subtitle1, dto.Description.Subtitle2);
            // The Regex constructor throws on a null or invalid pattern, so a missing or malformed
            // pattern in the data fails the mapping.
            var matcher = new ErrorRegexMatcher(new Regex(dto.Matcher.FullExceptionTypeRegex), new Regex(dto.Matcher.ExceptionMessageRegex));
            return new ErrorDescriptionMatcher(description, matcher);
        }
    }
}
