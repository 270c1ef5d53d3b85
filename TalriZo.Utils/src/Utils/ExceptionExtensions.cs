/*
 * Walks down the InnerException chain and returns the first message that is not null, empty or
 * whitespace, so the outermost usable message wins; it returns null when no exception in the chain
 * has one.
 */
using System;

namespace TalriZo.Utils
{
    public static class ExceptionExtensions
    {
        public static string FindUpMostMessage(this Exception ex)
        {
            if (ex == null)
            {
                throw new ArgumentNullException(nameof(ex));
            }

            if (string.IsNullOrWhiteSpace(ex.Message))
            {
                var inner = ex.InnerException;
                if (inner == null)
                {
                    return null;
                }

                return FindUpMostMessage(inner);
            }

            return ex.Message;
        }
    }
}
