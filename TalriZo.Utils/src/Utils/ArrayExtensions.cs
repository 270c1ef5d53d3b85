/*
 * Writes an int's four bytes into an existing array at an offset, after reversing the machine byte
 * order; on little-endian hardware the value 1 becomes 00 00 00 01.
 */
using System;

namespace TalriZo.Utils
{
    public static class ArrayExtensions
    {
        public static void WriteIntAt(this byte[] destination, int offset, int intValue)
        {
            var bytes = BitConverter.GetBytes(intValue);
            Array.Reverse(bytes);
            Buffer.BlockCopy(bytes, 0, destination, offset, bytes.Length);
        }
    }
}
