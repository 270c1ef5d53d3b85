/*
 * Opens a subkey of the current-user or local-machine registry hive, hands it to a caller-supplied
 * delegate, and disposes the key once the delegate returns. Reads open the key read-only and
 * writes open it writable. Both go through one private lookup that is switched on the scope fixed
 * at construction.
 */
using System;
using System.Security.Permissions;
using Microsoft.Win32;

namespace TalriZo.Registry
{
    public class RegistryKeyAccessor
    {
        private readonly RegistryKeyScope _scope;
        private readonly string _keyPath;

        public RegistryKeyAccessor(RegistryKeyScope scope, string keyPath)
        {
            if (string.IsNullOrWhiteSpace(keyPath)) throw new ArgumentException("Value cannot be null or whitespace.", nameof(keyPath));

            _scope = scope;
            _keyPath = keyPath;

        }

        public T Read<T>(Func<RegistryKey, T> action)
        {
            // OpenSubKey returns null when the path does not exist, so the delegate can receive
            // null and must check for it.
            using (var key = GetKey(false))
            {
                return action(key);
            }
        }

        public void Write(Action<RegistryKey> action)
        {
            using (var key = GetKey(true))
            {
                action(key);
            }
        }

        private RegistryKey GetKey(bool writable)
        {
            switch (_scope)
            {
                case RegistryKeyScope.User:
                    return Microsoft.Win32.Registry.CurrentUser.OpenSubKey(_keyPath, writable);
                case RegistryKeyScope.Machine:
                    return Microsoft.Win32.Registry.LocalMachine.OpenSubKey(_keyPath, writable);
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
    }
}
