namespace TalriZo.Views.Common
{
    /// <summary>
    /// A screen that the shell shows in place of its main content.
    /// </summary>
    public interface IPage
    {
        string PageName { get; }
    }
}
