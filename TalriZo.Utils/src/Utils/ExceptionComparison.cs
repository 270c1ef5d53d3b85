/*
 * Treats two exceptions as equivalent when they have the exact same runtime type and ordinally
 * equal messages. GetHashCode mixes those same two values, with a null message counting as 0, and
 * unchecked lets the multiplication wrap.
 */
using System;

namespace TalriZo.Utils
{
    public static class ExceptionComparison
    {
        public static bool AreEquivalent(this Exception a, Exception b) =>
            a.GetType() == b.GetType() && string.Equals(a.Message, b.Message);

        public static int GetHashCode(Exception ex)
        {
            unchecked
            {
                return ((ex.Message?.GetHashCode() ?? 0) * 397) ^ ex.GetType().GetHashCode();
            }
        }
    }
}
