using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace TalriZo.Threads
{
    /// <summary>
    /// Registers the calling thread with the Multimedia Class Scheduler Service as a "Pro Audio"
    /// task, so capture keeps up under load.
    /// </summary>
    public class ThreadPrioritizer : IThreadPrioritizer
    {
        private IntPtr _handle;

        public void StartPrioritization()
        {
            uint taskIndex = 0;
            _handle = AvSetMmThreadCharacteristics("Pro Audio", ref taskIndex);
            if (_handle == IntPtr.Zero)
            {
                throw new Win32Exception(Marshal.GetLastWin32Error());
            }
        }

        public void StopPrioritization()
        {
            if (_handle == IntPtr.Zero)
            {
                return;
            }

            AvRevertMmThreadCharacteristics(_handle);
            _handle = IntPtr.Zero;
        }

        [DllImport("avrt.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern IntPtr AvSetMmThreadCharacteristics(string taskName, ref uint taskIndex);

        [DllImport("avrt.dll", SetLastError = true)]
        private static extern bool AvRevertMmThreadCharacteristics(IntPtr handle);
    }
}
