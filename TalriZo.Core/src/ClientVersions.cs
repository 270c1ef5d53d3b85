/*
 * Holds a named client version string constant.
 */
namespace TalriZo
{
    public static class ClientVersions
    {
        public const string V0_8_0 = "0.8.0";
    }
}
