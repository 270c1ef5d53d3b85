// Stand-in for IWindowManager of Caliburn.Micro's WPF platform package (not served here),
// reduced to the synchronous 3.x ShowWindow.
namespace Caliburn.Micro
{
    public interface IWindowManager
    {
        /// <summary>
        /// Shows a non-modal window for the view model.
        /// </summary>
        void ShowWindow(object rootModel, object context = null);
    }
}
