namespace TalriZo.Views.Updates.Status
{
    /// <summary>
    /// A state of the app update, which the update card shows.
    /// </summary>
    public interface IStatus
    {
    }
}
