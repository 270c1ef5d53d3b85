using TalriZo.Views.Updates.Status;

namespace TalriZo.Views.Updates.ViewModels
{
    /// <summary>
    /// Has nothing to show but that the check is running.
    /// </summary>
    public class CheckingStateVM : IUpdateStateVM
    {
        public void SetStatus(IStatus status)
        {
        }

        public bool IsTypeMatch(IStatus status) => status is CheckingStatus;
    }
}
