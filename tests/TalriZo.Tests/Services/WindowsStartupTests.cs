/*
 * Tests WindowsStartup against the real current-user Run key. A value with a unique name is
 * written, read back, matched against other paths and arguments, and removed. The finally block
 * removes the value even if an assertion fails. Disable is also called when the value is already
 * gone, which must not throw.
 */
using System;
using TalriZo.Startup;
using Xunit;

namespace TalriZo.Tests.Services
{
    public class WindowsStartupTests
    {
        private const string RunKey = @"Software\Microsoft\Windows\CurrentVersion\Run";
        private const string Exe = @"C:\Apps\TalriZo\TalriZo.exe";

        [Fact]
        public void TheRunValueStartsThisExeWithTheGivenArgumentsUntilDisabled()
        {
            // Windows always has the Run key; Mono's emulated registry may not yet.
            Microsoft.Win32.Registry.CurrentUser.CreateSubKey(RunKey).Dispose();
            // A unique value name avoids touching any real startup entry.
            var name = "TalriZoTest-" + Guid.NewGuid().ToString("N");
            var startup = new WindowsStartup(name, Exe);
            try
            {
                Assert.False(startup.IsLaunchedOnStartup());

                startup.LaunchOnStartup(null);
                // With null arguments the value is just the quoted exe path.
                Assert.Equal($"\"{Exe}\"", ReadValue(name));
                Assert.True(startup.IsLaunchedOnStartup());
                Assert.False(startup.IsLaunchedOnStartupWithArguments("-minimized"));

                startup.LaunchOnStartup("-minimized");
                Assert.Equal($"\"{Exe}\" -minimized", ReadValue(name));
                Assert.True(startup.IsLaunchedOnStartup());
                // The arguments are matched case-insensitively.
                Assert.True(startup.IsLaunchedOnStartupWithArguments("-MINIMIZED"));

                // A value that starts another copy, or a path this one merely begins with, is not ours.
                Assert.False(new WindowsStartup(name, @"C:\Old\TalriZo.exe").IsLaunchedOnStartup());
                // The exe path without ".exe" is only a prefix of the stored path, so it does not
                // match.
                Assert.False(new WindowsStartup(name, @"C:\Apps\TalriZo\TalriZo").IsLaunchedOnStartup());

                startup.Disable();
                Assert.Null(ReadValue(name));
                Assert.False(startup.IsLaunchedOnStartup());
                startup.Disable();
            }
            finally
            {
                startup.Disable();
            }
        }

        /// <summary>
        /// GetValue gives null when the value is absent.
        /// </summary>
        private static object ReadValue(string name)
        {
            using (var key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(RunKey))
            {
                return key.GetValue(name);
            }
        }
    }
}
