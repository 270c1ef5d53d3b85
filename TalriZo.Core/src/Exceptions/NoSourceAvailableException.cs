/*
 * Exception whose message always reports that no audio device is available.
 */
using System;

namespace TalriZo.Exceptions
{
    public class NoSourceAvailableException : Exception
    {
        public override string Message { get; } = "No audio device is available on this PC.";
    }
}
