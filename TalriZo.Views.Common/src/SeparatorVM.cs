namespace TalriZo.Views.Common
{
    /// <summary>
    /// Stateless marker for a separator; code can reuse the shared Instance.
    /// </summary>
    public class SeparatorVM
    {
        public static readonly SeparatorVM Instance = new SeparatorVM();
    }
}
