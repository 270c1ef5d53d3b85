/*
 * Tests the byte-array pool's bucket choice: requests take the smallest bucket that fits, returned
 * buffers go to the largest bucket they cover, and sizes beyond every bucket get exact-length
 * arrays.
 */
using TalriZo.Utils.Arrays;
using Xunit;

namespace TalriZo.Tests.Utils
{
    public class ArrayPoolImplTests
    {
        [Fact]
        public void GetUsesTheSmallestBucketThatFitsAndPrewarmsIt()
        {
            var pool = new ArrayPoolImpl(new[] { 2048, 1024 });

            // The first 1000-byte request finds the 1024 bucket empty and gets an exact-size
            // array; the second gets a pooled 1024-byte one.
            Assert.Equal(1000, pool.Get(1000).Length);
            Assert.Equal(1024, pool.Get(1000).Length);
            Assert.Equal(1500, pool.Get(1500).Length);
            Assert.Equal(2048, pool.Get(1500).Length);
            Assert.Equal(5000, pool.Get(5000).Length);
        }

        [Fact]
        public void ReturnGoesToTheLargestBucketTheBufferCovers()
        {
            var pool = new ArrayPoolImpl(new[] { 1024, 2048 });
            var returned = new byte[1500];

            pool.Return(returned);
            pool.Return(returned);

            Assert.Same(returned, pool.Get(1000));
            Assert.Equal(1000, pool.Get(1000).Length);
            Assert.Equal(2000, pool.Get(2000).Length);
        }
    }
}
