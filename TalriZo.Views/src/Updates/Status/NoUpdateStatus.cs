namespace TalriZo.Views.Updates.Status
{
    /// <summary>
    /// The running version is the newest one; the card hides.
    /// </summary>
    public sealed class NoUpdateStatus : IStatus
    {
        public static readonly NoUpdateStatus Instance = new NoUpdateStatus();

        private NoUpdateStatus()
        {
        }
    }
}
