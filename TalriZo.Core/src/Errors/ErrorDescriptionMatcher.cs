/*
 * Binds a description to a regex matcher, so an exception that the matcher accepts can be shown
 * with that description; IsMatch rejects null and otherwise defers to the matcher.
 */
using System;

namespace TalriZo.Errors
{
    public class ErrorDescriptionMatcher
    {
        public ErrorDescriptionMatcher(ErrorDescription description, ErrorRegexMatcher matcher)
        {
            Description = description ?? throw new ArgumentNullException(nameof(description));
            Matcher = matcher ?? throw new ArgumentNullException(nameof(matcher));
        }

        public ErrorDescription Description { get; }
        public ErrorRegexMatcher Matcher { get; }

        public bool IsMatch(Exception ex)
        {
            if (ex == null) throw new ArgumentNullException(nameof(ex));

            return Matcher.IsMatch(ex);
        }
    }
}
