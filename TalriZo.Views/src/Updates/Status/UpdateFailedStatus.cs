using System;
using TalriZo.Updates;

namespace TalriZo.Views.Updates.Status
{
    /// <summary>
    /// The check or the download failed.
    /// </summary>
    public class UpdateFailedStatus : IStatus
    {
        public UpdateFailedStatus(string reason, AppUpdate update = null)
        {
            if (string.IsNullOrWhiteSpace(reason)) throw new ArgumentException("Value cannot be null or whitespace.", nameof(reason));

            Reason = reason;
            Update = update;
        }

        public string Reason { get; }

        /// <summary>
        /// The update whose download failed; null when the check itself failed.
        /// </summary>
        public AppUpdate Update { get; }
    }
}
