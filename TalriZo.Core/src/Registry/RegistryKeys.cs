/*
 * Supplies an accessor for the current user's Run key, whose values Windows launches at logon.
 */
namespace TalriZo.Registry
{
    public static class RegistryKeys
    {
        const string RunKeyPath = @"Software\Microsoft\Windows\CurrentVersion\Run";

        public static RegistryKeyAccessor GetStartupKey()
        {
            return new RegistryKeyAccessor(RegistryKeyScope.User, RunKeyPath);
        }
    }
}
