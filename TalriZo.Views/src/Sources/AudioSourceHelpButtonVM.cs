/*
 * Button view model whose command logs a click under the category given to the constructor, then
 * opens the virtual audio device documentation link with Process.Start.
 */
using System;
using System.Diagnostics;
using System.Windows.Input;
using TalriZo.Utils;
using ViewLibrary.ViewModel;

namespace TalriZo.Views.Sources
{
    public class AudioSourceHelpButtonVM
    {
        public ICommand GoToVirtualDeviceDocumentationCommand { get; }

        private readonly string _analyticsCategory;

        public AudioSourceHelpButtonVM(string analyticsCategory)
        {
            // Required because every click event is sent under this category.
            _analyticsCategory = analyticsCategory ?? throw new ArgumentNullException(nameof(analyticsCategory));

            GoToVirtualDeviceDocumentationCommand = new DelegateCommand(o => GoToVirtualDeviceDocumentation());
        }

        private void GoToVirtualDeviceDocumentation()
        {
            Analytics.SendEvent(_analyticsCategory, "clicked_on_audio_source_help");
            Process.Start(LinkConstants.VirtualAudioDeviceDocumentation);
        }
    }
}
