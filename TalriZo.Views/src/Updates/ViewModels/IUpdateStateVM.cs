/*
 * Lets an update view model say which statuses it accepts.
 */
using TalriZo.Views.Updates.Status;

namespace TalriZo.Views.Updates.ViewModels
{
    interface IUpdateStateVM
    {
        void SetStatus(IStatus status);
        bool IsTypeMatch(IStatus status);
    }
}
