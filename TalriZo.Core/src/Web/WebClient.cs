using System;
using System.Globalization;
using System.IO;
using System.Net;

namespace TalriZo.Web
{
    /// <summary>
    /// HTTP access for CachedFileDownloader: a downloaded file takes the server's Last-Modified
    /// time as its own write time, so the next check compares the server's time with itself.
    /// </summary>
    public class WebClient : IWebClient
    {
        public void DownloadFile(string sourceUrl, string filePath)
        {
            using (var client = new System.Net.WebClient())
            {
                client.DownloadFile(sourceUrl, filePath);
                var lastModified = ReadLastModifiedUtc(client.ResponseHeaders);
                if (lastModified.HasValue)
                {
                    File.SetLastWriteTimeUtc(filePath, lastModified.Value);
                }
            }
        }

        /// <summary>
        /// Asks with a HEAD request. A source without a readable Last-Modified header counts as
        /// changed now, so it is downloaded at every check.
        /// </summary>
        public DateTime GetLastModifiedDateUtc(string sourceUrl)
        {
            var request = WebRequest.CreateHttp(sourceUrl);
            request.Method = "HEAD";
            using (var response = request.GetResponse())
            {
                return ReadLastModifiedUtc(response.Headers) ?? DateTime.UtcNow;
            }
        }

        private static DateTime? ReadLastModifiedUtc(WebHeaderCollection headers)
        {
            var styles = DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal;
            return DateTime.TryParseExact(headers?[HttpResponseHeader.LastModified], "r", CultureInfo.InvariantCulture, styles, out var lastModified)
                ? lastModified
                : (DateTime?)null;
        }
    }
}
