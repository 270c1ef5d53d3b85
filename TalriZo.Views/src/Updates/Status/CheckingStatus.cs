namespace TalriZo.Views.Updates.Status
{
    /// <summary>
    /// Looking for a newer published version.
    /// </summary>
    public sealed class CheckingStatus : IStatus
    {
        public static readonly CheckingStatus Instance = new CheckingStatus();

        private CheckingStatus()
        {
        }
    }
}
