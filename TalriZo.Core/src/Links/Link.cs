using System;

namespace TalriZo.Links
{
    /// <summary>
    /// A link shown to the user: its title, an optional subtitle and the address it opens.
    /// </summary>
    public class Link
    {
        public Link(string title, string subtitle, string url)
        {
            Title = title ?? throw new ArgumentNullException(nameof(title));
            Subtitle = string.IsNullOrWhiteSpace(subtitle) ? null : subtitle;
            Url = url ?? throw new ArgumentNullException(nameof(url));
        }

        public string Title { get; }

        /// <summary>
        /// Null when the link has none or a blank one.
        /// </summary>
        public string Subtitle { get; }

        public string Url { get; }
    }
}
