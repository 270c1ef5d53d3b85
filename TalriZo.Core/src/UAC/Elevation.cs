using System.Security.Principal;

namespace TalriZo.UAC
{
    public class Elevation
    {
        /// <summary>
        /// True when the process runs with administrator rights; under UAC an administrator's
        /// process has them only after elevation.
        /// </summary>
        public bool IsElevated()
        {
            using (var identity = WindowsIdentity.GetCurrent())
            {
                return new WindowsPrincipal(identity).IsInRole(WindowsBuiltInRole.Administrator);
            }
        }
    }
}
