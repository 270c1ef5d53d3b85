/*
 * Rents byte arrays by minimum size, takes them back, or swaps one.
 */
namespace TalriZo.Utils.Arrays {
    public interface IArrayPool {
        byte[] Get(int minSize);
        void Return(byte[] buffer);

        byte[] Replace(byte[] old, int newSize);
    }
}
