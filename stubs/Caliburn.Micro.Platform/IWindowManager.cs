// Stand-in for IWindowManager of Caliburn.Micro's WPF platform package (not served here),
// reduced to the synchronous 3.x ShowWindow.
using System.Collections.Generic;

namespace Caliburn.Micro
{
    public interface IWindowManager
    {
        /// <summary>
        /// Shows a non-modal window for the view model. Settings name Window properties to set.
        /// </summary>
        void ShowWindow(object rootModel, object context = null, IDictionary<string, object> settings = null);
    }
}
