/*
 * Decides whether an exception, or any exception in its InnerException chain, satisfies both a
 * type-name regex and a message regex. IsMatch walks from the outer exception inward and succeeds
 * at the first link where both patterns match that same exception. A type match on one link and a
 * message match on another do not count.
 */
using System;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;

namespace TalriZo.Errors
{
    public class ErrorRegexMatcher
    {
        public ErrorRegexMatcher(Regex fullExceptionTypeRegex, Regex exceptionMessageRegex)
        {
            FullExceptionTypeRegex = fullExceptionTypeRegex ?? throw new ArgumentNullException(nameof(fullExceptionTypeRegex));
            ExceptionMessageRegex = exceptionMessageRegex ?? throw new ArgumentNullException(nameof(exceptionMessageRegex));
        }

        public Regex FullExceptionTypeRegex { get; }
        public Regex ExceptionMessageRegex { get; }

        public bool IsMatch(Exception ex)
        {
            while (ex != null)
            {
                if (HasMatchingTypeName(ex) && HasMatchingMessage(ex))
                {
                    return true;
                }
                ex = ex.InnerException;
            }

            return false;
        }

        private bool HasMatchingTypeName(Exception ex)
        {
            // FullName can be null for some types; the empty string keeps Regex.IsMatch from
            // throwing.
            var typeName = ex.GetType().FullName ?? "";
            // Patterns are unanchored unless they use ^ and $, so "IOException" also matches
            // System.IO.IOException.
            return FullExceptionTypeRegex.IsMatch(typeName);
        }

        private bool HasMatchingMessage(Exception ex)
        {
            var message = GetMessage(ex);
            return ExceptionMessageRegex.IsMatch(message);
        }

        private static string GetMessage(Exception exception)
        {
            // For a COMException the whole ToString text, which includes type, message and stack
            // trace, is matched instead of Message alone.
            return exception is COMException ? exception.ToString() : exception.Message;
        }
    }
}
