/*
 * Status offering a newer version; it holds the never-null update that a download request would
 * fetch.
 */
using System;
using TalriZo.Updates;

namespace TalriZo.Views.Updates.Status
{
    public class UpdateAvailableStatus : IStatus
    {
        public UpdateAvailableStatus(AppUpdate update)
        {
            Update = update ?? throw new ArgumentNullException(nameof(update));
        }

        public AppUpdate Update { get; }
    }
}
