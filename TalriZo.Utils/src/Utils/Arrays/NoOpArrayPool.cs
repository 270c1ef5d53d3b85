/*
 * Meets the pool contract without pooling: Get allocates a new exact-size array and Return
 * discards the buffer.
 */
namespace TalriZo.Utils.Arrays {
    public class NoOpArrayPool : IArrayPool {
        public byte[] Get(int minSize) {
            return new byte[minSize];
        }

        public void Return(byte[] buffer) {
        }

        public byte[] Replace(byte[] old, int newSize) {
            Return(old);
            return Get(newSize);
        }
    }
}
