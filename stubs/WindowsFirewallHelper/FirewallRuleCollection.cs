// Part of the in-memory stand-in for the Windows Firewall: the rule store behind IFirewall.Rules.
using System;
using System.Collections;
using System.Collections.Generic;

namespace WindowsFirewallHelper
{
    /// <summary>
    /// Thread-safe list of rules; enumeration walks a snapshot, so rules may be added or removed
    /// meanwhile.
    /// </summary>
    internal sealed class FirewallRuleCollection : ICollection<IFirewallRule>
    {
        private readonly List<IFirewallRule> _rules = new List<IFirewallRule>();
        private readonly object _lock = new object();

        public int Count
        {
            get
            {
                lock (_lock)
                {
                    return _rules.Count;
                }
            }
        }

        public bool IsReadOnly => false;

        public void Add(IFirewallRule item)
        {
            if (item == null)
            {
                throw new ArgumentNullException(nameof(item));
            }

            lock (_lock)
            {
                _rules.Add(item);
            }
        }

        public bool Remove(IFirewallRule item)
        {
            lock (_lock)
            {
                return _rules.Remove(item);
            }
        }

        public bool Contains(IFirewallRule item)
        {
            lock (_lock)
            {
                return _rules.Contains(item);
            }
        }

        public void Clear()
        {
            lock (_lock)
            {
                _rules.Clear();
            }
        }

        public void CopyTo(IFirewallRule[] array, int arrayIndex)
        {
            lock (_lock)
            {
                _rules.CopyTo(array, arrayIndex);
            }
        }

        public IEnumerator<IFirewallRule> GetEnumerator()
        {
            IFirewallRule[] snapshot;
            lock (_lock)
            {
                snapshot = _rules.ToArray();
            }

            return ((IEnumerable<IFirewallRule>)snapshot).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
