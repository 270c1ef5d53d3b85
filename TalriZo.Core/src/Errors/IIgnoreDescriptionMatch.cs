namespace TalriZo.Errors
{
    /// <summary>
    /// Marks an exception that is shown as it is, never matched to a downloaded description.
    /// </summary>
    public interface IIgnoreDescriptionMatch
    {
    }
}
