/*
 * Names the two registry key scopes, user and machine.
 */
namespace TalriZo.Registry
{
    public enum RegistryKeyScope{
        User,    
        Machine
    }
}
