using System;

namespace TalriZo.Utils.Arrays {
    public static class ArrayHelpers {
        /// <summary>
        /// An empty segment over a real, shared array, so it can be written and returned to a
        /// pool like any other.
        /// </summary>
        public static ArraySegment<byte> EmptySegment { get; } = new ArraySegment<byte>(new byte[0]);
    }
}
