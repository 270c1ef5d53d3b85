/*
 * Contract for downloading a URL to a file and reading its UTC last-modified time.
 */
using System;

namespace TalriZo.Web
{
    public interface IWebClient
    {
        void DownloadFile(string sourceUrl, string filePath);

        DateTime GetLastModifiedDateUtc(string sourceUrl);
    }
}
