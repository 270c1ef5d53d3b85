using System;
using System.Collections.Generic;

namespace TalriZo.Audio.Converter
{
    /// <summary>
    /// Each input segment may yield zero, one or many output segments.
    /// </summary>
    public interface IAudioConverter : IDisposable
    {
        /// <summary>
        /// Converts a single audio segment (for opus, 10, 20, or 40ms)
        /// </summary>
        /// <param name="segment">The audio buffer (underlying byte[])</param>
        /// <returns>A sequence of converted segments (OPUS can return from 1 to many frames segments)</returns>
        IReadOnlyCollection<ArraySegment<byte>> Convert(ArraySegment<byte> segment);
    }
}
