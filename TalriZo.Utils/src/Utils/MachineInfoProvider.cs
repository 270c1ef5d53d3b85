/*
 * Produces a one-item observable that describes the local machine: its name from the environment
 * and an operating-system caption read through a WMI query. Defer makes each subscription gather
 * the values again, instead of once when GetInfo is called.
 */
using System;
using System.Linq;
using System.Management;
using System.Reactive.Linq;

namespace TalriZo.Utils
{
    public class MachineInfoProvider
    {
        public IObservable<MachineInfo> GetInfo()
        {
            return Observable.Defer(() =>
            {
                return Observable.Return(new MachineInfo
                {
                    Name = Environment.MachineName,
                    OperatingSystem = GetVersion()
                });
            });
        }

        private static string GetVersion()
        {
            object caption = null;

            try
            {
                using (var searcher = new ManagementObjectSearcher("SELECT Caption FROM Win32_OperatingSystem"))
                using (var results = searcher.Get())
                {
                    // Each returned ManagementObject is disposed right after its Caption is read,
                    // and FirstOrDefault stops after the first one.
                    caption = results
                        .OfType<ManagementObject>()
                        .Select(t => { using (t) { return t.GetPropertyValue("Caption"); } })
                        .FirstOrDefault();
                }
            }
            catch (Exception)
            {
                // ignored
            }

            // Query failures are swallowed, so the caller always gets a non-null string, with
            // fixed fallback text when no caption was read.
            return caption?.ToString() ?? "Unknown version";
        }
    }
}
