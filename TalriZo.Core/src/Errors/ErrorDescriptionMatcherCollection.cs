/*
 * Ordered list of description matchers that picks the description for an exception.
 * FindDescription returns the description of the first matcher in list order that accepts the
 * exception. It returns null when none does or when the exception implements
 * IIgnoreDescriptionMatch.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using TalriZo.Common;

namespace TalriZo.Errors
{
    public class ErrorDescriptionMatcherCollection : Collection<ErrorDescriptionMatcher>
    {
        public ErrorDescriptionMatcherCollection()
        {
        }

        public ErrorDescriptionMatcherCollection(IEnumerable<ErrorDescriptionMatcher> matchers)
        {
            this.AddRange(matchers);
        }

        public ErrorDescription FindDescription(Exception exception)
        {
            if (exception is IIgnoreDescriptionMatch)
            {
                return null;
            }

            // Only the first match counts, so more specific matchers must come before broader
            // ones.
            return this
                .Where(t => t.IsMatch(exception))
                .Select(t => t.Description)
                .FirstOrDefault();
        }
    }
}
