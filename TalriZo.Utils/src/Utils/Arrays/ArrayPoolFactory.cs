/*
 * Creates array pools with caller-chosen bucket sizes, separate from the shared pool.
 */
namespace TalriZo.Utils.Arrays {
    public class ArrayPoolFactory {
        public IArrayPool Create(int[] bucketSizes) {
            return new ArrayPoolImpl(bucketSizes);
        }
    }
}
