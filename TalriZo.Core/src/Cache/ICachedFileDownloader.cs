using System;
using System.Reactive;

namespace TalriZo.Cache
{
    /// <summary>
    /// Compares the remote modification time before downloading again.
    /// </summary>
    public interface ICachedFileDownloader
    {
        /// <summary>
        /// Given a source URL, this will download the resource to the specified targetpath, but only if the source has
        /// an updated version.
        /// </summary>
        /// <param name="sourceUrl">The URL to the resource</param>
        /// <param name="targetPath">The target path to download to</param>
        /// <returns>A stream, which confirms the downloaded result (or an error)</returns>
        IObservable<Unit> DownloadIfNecessary(string sourceUrl, string targetPath);
    }
}
