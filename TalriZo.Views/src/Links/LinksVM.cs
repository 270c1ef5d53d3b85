/*
 * Shows the links from the remote configuration as a card of clickable items. OnChildInitialize
 * fetches on the IO scheduler and renders on the main thread, returning the subscription for the
 * owning screen to dispose. Each emitted collection replaces the card. Load failures and failures
 * to open a link only go to analytics and leave the card as it was.
 */
using System;
using System.Diagnostics;
using System.Linq;
using TalriZo.Common;
using TalriZo.Links;
using TalriZo.Rx;
using TalriZo.Utils;
using TalriZo.Views.Common;
using TalriZo.Views.Common.Cards;

namespace TalriZo.Views.Links
{
    /// <summary>
    /// The links of the remote configuration on one card; clicking one opens its address in the
    /// browser.
    /// </summary>
    public class LinksVM : ChildScreenBase
    {
        private readonly IRemoteConfig<LinkCollection> _remoteLinks;
        private readonly ISchedulers _schedulers;

        /// <summary>
        /// Null while there is no link.
        /// </summary>
        public ObservableValue<CardVM> Card { get; } = new ObservableValue<CardVM>();

        public LinksVM(IRemoteConfig<LinkCollection> remoteLinks, ISchedulers schedulers)
        {
            _remoteLinks = remoteLinks ?? throw new ArgumentNullException(nameof(remoteLinks));
            _schedulers = schedulers ?? throw new ArgumentNullException(nameof(schedulers));
        }

        public override IDisposable OnChildInitialize()
        {
            return _remoteLinks
                .Get()
                .SubscribeOnIoObserveOnMain(_schedulers)
                .Subscribe(Render, OnLoadFailed);
        }

        private void Render(LinkCollection links)
        {
            // Each item's callback captures its own link, so a click opens that link's address.
            var items = links
                .Select(link => new ClickableTwoLineCardItemVM(link.Title, link.Subtitle, () => Open(link)))
                .ToList<object>();

            // An empty collection sets Card to null.
            Card.Value = items.Count > 0 ? new CardVM("Links", items) : null;
        }

        private static void Open(Link link)
        {
            Analytics.SendEvent("links", "clicked_on_link", link.Title);
            try
            {
                // The address goes to the system's default handler; any exception is caught and
                // reported instead of reaching the click handler.
                Process.Start(link.Url);
            }
            catch (Exception e)
            {
                Analytics.SendEvent("links", "failed_to_open_link", e.Message);
                Analytics.SendException(e);
            }
        }

        private static void OnLoadFailed(Exception e)
        {
            Analytics.SendEvent("links", "failed_to_load_links", e.Message);
            Analytics.SendException(e);
        }
    }
}
