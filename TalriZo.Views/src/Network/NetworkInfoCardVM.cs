/*
 * Shows the machine's local IP addresses on a card and reports analytics about how many were
 * found. Initialization subscribes twice to the provider's address stream. One subscription joins
 * every emitted set into newline-separated text for ServerAddress. The other looks only at the
 * first set and may send an event. Both subscriptions go into one CompositeDisposable, so
 * disposing the result stops both.
 */
using System;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using TalriZo.Network;
using TalriZo.Rx;
using TalriZo.Utils;
using TalriZo.Views.Common;
using static TalriZo.Rx.RxExtensions;
using static System.Environment;

namespace TalriZo.Views.Network
{
  public class NetworkInfoCardVM : ChildScreenBase
  {
    private readonly NetworkInfoProvider _networkInfoProvider;
    private readonly ISchedulers _schedulers;
    /// <summary>
    /// Shows placeholder text until the first address set arrives.
    /// </summary>
    public ObservableValue<string> ServerAddress { get; } = new ObservableValue<string>("Loading...");

    public NetworkInfoCardVM(NetworkInfoProvider networkInfoProvider, ISchedulers schedulers)
    {
      _networkInfoProvider = networkInfoProvider;
      _schedulers = schedulers;
    }

    public override IDisposable OnChildInitialize()
    {
      return new CompositeDisposable
      {
        SetupIpAddress(),
        SetupAnalytics()
      };
    }

    private IDisposable SetupIpAddress()
    {
      return _networkInfoProvider.GetLocalIpAddressesStream()
        .Select(t => string.Join(NewLine, t))
        .SubscribeOnIoObserveOnMain(_schedulers)
        .Subscribe(OnServerAddress);
    }

    private IDisposable SetupAnalytics()
    {
      return _networkInfoProvider.GetLocalIpAddressesStream()
        .Take(1)
        .Select(t => t.ToArray())
        .SubscribeOn(_schedulers.Io())
        .Subscribe(t =>
        {
          // Zero addresses and more than one address each send their own event, and exactly one
          // address sends nothing.
          if (t.Length == 0)
          {
            Analytics.SendEvent("networking", "ip_address_not_found");
          }
          else
          {
            if (t.Length > 1)
            {
              Analytics.SendEvent("networking", "multiple_addresses_found");
            }
          }
        });
    }

    private void OnServerAddress(string address)
    {
      if (!string.IsNullOrEmpty(address))
      {
        ServerAddress.Value = address;
      }
      else
      {
        ServerAddress.Value = "Local IP address not found";
      }
    }
  }
}
