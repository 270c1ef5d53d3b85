namespace TalriZo.Views.Common
{
    /// <summary>
    /// The answer a dialog closes with. Success is the same value as Yes: callers read the positive
    /// answer of a SimpleDialogVM dialog under either name.
    /// </summary>
    public enum DialogResult
    {
        No,
        Yes,
        Success = Yes
    }
}
