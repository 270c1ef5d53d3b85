/*
 * Plain holder for a machine name and operating-system description, both settable.
 */
namespace TalriZo.Utils
{
    public class MachineInfo
    {
        public string Name { get; set; }
        public string OperatingSystem { get; set; }
    }
}
