using System.Linq;

namespace TalriZo.Utils.Arrays {
    /// <summary>
    /// The pool shared by the audio path: a stage gets its output array here and the stage that
    /// consumes it returns it.
    /// </summary>
    public static class ArrayPool {
        internal static readonly IArrayPool Shared = new ArrayPoolImpl(Enumerable.Range(8, 9).Select(power => 1 << power));

        public static byte[] Get(int minSize) => Shared.Get(minSize);

        public static void Return(byte[] buffer) => Shared.Return(buffer);
    }
}
