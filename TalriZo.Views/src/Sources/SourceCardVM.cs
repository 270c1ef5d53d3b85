/*
 * Settings card that shows the selected audio source, or a no-device state when none is chosen,
 * along with tips for improving the device's format. On initialize it subscribes to the store's
 * selection stream on the I/O scheduler and maps each selection to a SourceCardState. A loading
 * state is put in front of those, and each state is rendered on the main thread into observable
 * flags, a title and a suggestions list. Its command logs a click and navigates to the source
 * selection page.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Windows.Input;
using TalriZo.Common;
using TalriZo.Devices;
using TalriZo.Rx;
using TalriZo.Utils;
using TalriZo.Views.Common;
using ViewLibrary.ViewModel;

namespace TalriZo.Views.Sources
{
    public class SourceCardVM : ChildScreenBase
    {
        private readonly SourceSelectionStore _store;
        private readonly IPageNavigator _navigator;
        private readonly ISchedulers _schedulers;

        /// <summary>
        /// After each render exactly one of HasNoDeviceState, HasDeviceState and IsLoadingState is
        /// true.
        /// </summary>
        public ObservableValue<bool> HasNoDeviceState { get; } = new ObservableValue<bool>();
        public ObservableValue<bool> HasDeviceState { get; } = new ObservableValue<bool>();
        public ObservableValue<bool> IsLoadingState { get; } = new ObservableValue<bool>();
        public ObservableValue<string> DeviceTitle { get; } = new ObservableValue<string>();
        public ObservableCollection<string> Suggestions { get; } = new ObservableCollection<string>();

        public ICommand GoToAudioSourceSettingsCommand { get; }

        /// <summary>
        /// Uses the same "settings" analytics category as this card's own click event.
        /// </summary>
        public AudioSourceHelpButtonVM AudioSourceHelpButton { get; } = new AudioSourceHelpButtonVM("settings");

        public SourceCardVM(
            SourceSelectionStore store,
            IPageNavigator navigator,
            ISchedulers schedulers)
        {
            _store = store ?? throw new ArgumentNullException(nameof(store));
            _navigator = navigator ?? throw new ArgumentNullException(nameof(navigator));
            _schedulers = schedulers ?? throw new ArgumentNullException(nameof(schedulers));

            GoToAudioSourceSettingsCommand = new DelegateCommand(
                o => GoToAudioSourceSettings());
        }

        public override IDisposable OnChildInitialize()
        {
            return SubscribeToStore();
        }

        private IDisposable SubscribeToStore()
        {
            return _store
                .SelectionStream()
                .SubscribeOn(_schedulers.Io())
                .Select(t =>
                {
                    var device = t.HasSelection ? new SourceVM(t.SelectedDevice, true) : null;
                    return new SourceCardState(false, device);
                })
                .StartWith(new SourceCardState(true))
                .ObserveOn(_schedulers.MainThread())
                .Subscribe(Render);
        }

        private void Render(SourceCardState state)
        {
            if (state.IsLoading)
            {
                IsLoadingState.Value = state.IsLoading;
                HasDeviceState.Value = false;
                HasNoDeviceState.Value = false;
            }
            else
            {
                IsLoadingState.Value = false;
                HasDeviceState.Value = state.HasSelection;
                HasNoDeviceState.Value = !state.HasSelection;
            }

            // DeviceTitle and Suggestions change only when a device is selected; with no selection
            // they keep their previous contents.
            if (state.HasSelection)
            {
                DeviceTitle.Value = state.SelectedDevice.DisplayName;
                Suggestions.Set(GetSuggestions(state.SelectedDevice));
            }
        }

        /// <summary>
        /// Lazily yields at most two tips: one when the rate is below 48000 Hz, and one for mono or
        /// for more than two channels, which cannot both apply. For example, a 44100 Hz mono device
        /// yields the "44kHz" rate tip and the mono tip, while a 48000 Hz stereo device yields
        /// none.
        /// </summary>
        private IEnumerable<string> GetSuggestions(SourceVM device)
        {
            // Because this is an iterator, the check runs when the sequence is first enumerated,
            // not when the method is called.
            if (device == null) throw new ArgumentNullException(nameof(device));

            if (device.SampleRate < 48000)
            {
                yield return $"{device.SampleRateText}: Consider switching to 48kHz to improve the audio quality (Sound settings -> Right click on device -> Properties -> Advanced -> Default format)";
            }

            if (device.ChannelCount == 1)
            {
                yield return "Mono: Consider switching to Stereo (Sound settings -> Right click on device -> Configure Speakers)";
            }

            if (device.ChannelCount > 2)
            {
                yield return $"{device.ChannelCount} channels: Consider switching to Stereo if the other channels aren't necessary (Sound settings -> Right click on device -> Configure Speakers)";
            }
        }

        private void GoToAudioSourceSettings()
        {
            Analytics.SendEvent("settings", "clicked_on_audio_source");
            _navigator.NavigateTo<SourceSelectionPageVM>();
        }

        /// <summary>
        /// Immutable snapshot passed from the stream to Render; a null device means no selection.
        /// </summary>
        private class SourceCardState
        {
            public SourceCardState(bool isLoading, SourceVM selectedDevice = null)
            {
                IsLoading = isLoading;
                SelectedDevice = selectedDevice;
            }

            public bool IsLoading { get; }

            public SourceVM SelectedDevice { get; }

            public bool HasSelection => SelectedDevice != null;
        }
    }
}
