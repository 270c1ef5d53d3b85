/*
 * Records client address strings in a concurrent dictionary that lives as long as this object; Add
 * stores an address, Contains checks for one, and the class has no way to remove an entry.
 */
using System;
using System.Collections.Concurrent;

namespace TalriZo.Guards
{
    /// <summary>
    /// Client addresses that may not connect again while the app runs.
    /// </summary>
    public class ClientBlacklist
    {
        /// <summary>
        /// Only the keys matter: the value is always true and never read, so the dictionary works
        /// as a concurrent set, and adding the same address twice just overwrites it.
        /// </summary>
        private readonly ConcurrentDictionary<string, bool> _addresses = new ConcurrentDictionary<string, bool>();

        public void Add(string clientAddress)
        {
            if (string.IsNullOrWhiteSpace(clientAddress))
            {
                throw new ArgumentException("Value cannot be null or whitespace.", nameof(clientAddress));
            }

            _addresses[clientAddress] = true;
        }

        /// <summary>
        /// Unlike Add, this does not check for null; ConcurrentDictionary.ContainsKey throws
        /// ArgumentNullException for a null key.
        /// </summary>
        public bool Contains(string clientAddress) => _addresses.ContainsKey(clientAddress);
    }
}
