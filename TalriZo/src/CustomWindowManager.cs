/*
 * Creates the window for a view model resolved from the container without showing it, so the app
 * can start hidden.
 */
using System.Collections.Generic;
using Caliburn.Micro;

namespace TalriZo
{
    public class CustomWindowManager : WindowManager
    {
        public void CreateHiddenRootView<T>(object? context = null, IDictionary<string, object?>? settings = null)
        {
            var viewModel = IoC.Get<T>();
            CreateWindow(viewModel!, false, context, settings);
        }
    }
}
