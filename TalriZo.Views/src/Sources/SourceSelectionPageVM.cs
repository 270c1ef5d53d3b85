/*
 * Shows the audio devices from a selection store as separate playback and recording lists, and
 * sends the user's pick back to the store. On initialize, the page subscribes to the store's
 * selection stream. Each result is logged for analytics and then rendered on the main scheduler,
 * which rebuilds both collections and raises change notices for the Has* flags. A device click
 * logs its flow and sample rate, then passes the device id to the store. The lists change only
 * when the stream emits again, since Render is called only from that subscription.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reactive.Linq;
using NAudio.CoreAudioApi;
using TalriZo.Common;
using TalriZo.Devices;
using TalriZo.Rx;
using TalriZo.Utils;
using TalriZo.Views.Common;
using Caliburn.Micro;

namespace TalriZo.Views.Sources
{
    /// <summary>
    /// Page listing playback and recording devices so the user can change the selected source.
    /// </summary>
    public class SourceSelectionPageVM : ScreenBase, IPage
    {
        private readonly SourceSelectionStore _selectionStore;
        private readonly IPageNavigator _navigator;
        private readonly ISchedulers _schedulers;

        /// <summary>
        /// Only Render refills these, replacing their whole contents with SourceVM items each time.
        /// </summary>
        public ObservableCollection<object> PlaybackDevices { get; } = new ObservableCollection<object>();
        public ObservableCollection<object> RecordingDevices { get; } = new ObservableCollection<object>();

        public AudioSourceHelpButtonVM AudioSourceHelpButton { get; } = new AudioSourceHelpButtonVM("audio");

        public SourceSelectionPageVM(
            SourceSelectionStore selectionStore,
            IPageNavigator navigator,
            ISchedulers schedulers)
        {
            _selectionStore = selectionStore;
            _navigator = navigator;
            _schedulers = schedulers;
        }

        public bool HasPlaybackDevices => PlaybackDevices.IsNotEmpty();

        public bool HasRecordingDevices => RecordingDevices.IsNotEmpty();

        public string PageName => "SOURCE_CHOOSER";

        public void GoBack()
        {
            _navigator.GoBack();
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();
            SubscribeToStore();
        }

        private void SubscribeToStore()
        {
            // The subscription lives until the screen closes, through CloseDisposables.
            _selectionStore
                .SelectionStream()
                .Do(LogResult)
                .SubscribeOnIoObserveOnMain(_schedulers)
                .Subscribe(Render)
                .AddTo(CloseDisposables);
        }

        /// <summary>
        /// Runs in the Do step ahead of the scheduler switch, so it executes on the emitting thread
        /// rather than on the main scheduler; it only reads the result.
        /// </summary>
        private void LogResult(SourceSelectionResult result)
        {
            if (result == null) throw new ArgumentNullException(nameof(result));

            // Render maps to playback devices in NAudio's DataFlow.
            bool hasPlaybackDevice = result.AllDevices.Any(t => t.DataFlow == DataFlow.Render);
            if (!hasPlaybackDevice)
            {
                Analytics.SendEvent("audio", "no_playback_device_available");
            }
        }

        private void Render(SourceSelectionResult result)
        {
            if (result == null) throw new ArgumentNullException(nameof(result));

            // The Has* properties are computed from the collections, so change notices are raised
            // after refilling them.
            PlaybackDevices.Set(CreateSourceByType(result, DataFlow.Render));
            RecordingDevices.Set(CreateSourceByType(result, DataFlow.Capture));
            NotifyOfPropertyChange(nameof(HasPlaybackDevices));
            NotifyOfPropertyChange(nameof(HasRecordingDevices));
        }

        public void OnSelectDeviceClick(SourceVM device)
        {
            LogClick(device);
            // The page does not update its lists here; a changed selection shows only when the
            // store's stream emits a new result.
            _selectionStore.ChangeSelection(device.Id);
        }

        /// <summary>
        /// Returns a lazy query that is enumerated when Set consumes it. For example, two Render
        /// devices and one Capture device give two playback entries. An entry is marked selected
        /// when it compares equal to SelectedDevice.
        /// </summary>
        private static IEnumerable<SourceVM> CreateSourceByType(
            SourceSelectionResult result,
            DataFlow flow)
        {
            return result.AllDevices
                .Where(t => t.DataFlow == flow)
                .Select(t => new SourceVM(t, t == result.SelectedDevice));
        }

        private static void LogClick(SourceVM device)
        {
            // Any other data flow sends no event.
            switch (device.DataFlow)
            {
                case DataFlow.Render:
                    Analytics.SendEvent("audio", "clicked_on_playback_device", device.SampleRate.ToString());
                    break;
                case DataFlow.Capture:
                    Analytics.SendEvent("audio", "clicked_on_recording_device", device.SampleRate.ToString());
                    break;
            }
        }
    }
}
