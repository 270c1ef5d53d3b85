using System;

namespace TalriZo.Updates
{
    /// <summary>
    /// A published version of the program and the address of its installer.
    /// </summary>
    public class AppUpdate
    {
        public AppUpdate(string version, string downloadUrl)
        {
            if (string.IsNullOrWhiteSpace(version))
            {
                throw new ArgumentException("Value cannot be null or whitespace.", nameof(version));
            }

            if (string.IsNullOrWhiteSpace(downloadUrl))
            {
                throw new ArgumentException("Value cannot be null or whitespace.", nameof(downloadUrl));
            }

            Version = version;
            DownloadUrl = downloadUrl;
        }

        /// <summary>
        /// "Major.Minor.Build", as AppUtils.GetSemVer() gives it.
        /// </summary>
        public string Version { get; }

        public string DownloadUrl { get; }
    }
}
