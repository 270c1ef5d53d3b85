/*
 * Turns NetworkChange.NetworkAddressChanged into an observable and starts it with one signal, so a
 * subscriber gets the current addresses at once. Every later signal reads the full interface list
 * again instead of applying the change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Reactive;
using System.Reactive.Linq;

namespace TalriZo.Network
{
    /// <summary>
    /// The PC's IPv4 addresses on the local network, where phones can reach it.
    /// </summary>
    public class NetworkInfoProvider
    {
        /// <summary>
        /// The addresses now, then again after every address change.
        /// </summary>
        public IObservable<IEnumerable<string>> GetLocalIpAddressesStream()
        {
            // Each subscriber attaches its own handler to the static event and detaches it when
            // the subscription is disposed.
            return Observable
                .FromEventPattern<NetworkAddressChangedEventHandler, EventArgs>(
                    handler => NetworkChange.NetworkAddressChanged += handler,
                    handler => NetworkChange.NetworkAddressChanged -= handler)
                .Select(_ => Unit.Default)
                .StartWith(Unit.Default)
                .Select(_ => GetLocalIpAddresses());
        }

        private static IEnumerable<string> GetLocalIpAddresses()
        {
            return NetworkInterface.GetAllNetworkInterfaces()
                .Where(t => t.OperationalStatus == OperationalStatus.Up && t.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                .SelectMany(t => t.GetIPProperties().UnicastAddresses)
                .Where(t => t.Address.AddressFamily == AddressFamily.InterNetwork)
                .Select(t => t.Address.ToString())
                .ToArray();
        }
    }
}
