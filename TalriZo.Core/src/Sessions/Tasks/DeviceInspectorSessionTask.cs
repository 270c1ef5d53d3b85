/*
 * Logs and reports the audio source streamed to a session's phone: it watches the source
 * selection, skips empty selections, and emits once per distinct device and format on the session
 * loop.
 */
using System;
using System.Reactive;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using TalriZo.Devices;
using TalriZo.Utils;

namespace TalriZo.Sessions.Tasks
{
    /// <summary>
    /// Reports the source a session streams from, and its format, whenever it changes.
    /// </summary>
    public class DeviceInspectorSessionTask : ISessionTask
    {
        private readonly SourceSelectionStore _sources;

        public DeviceInspectorSessionTask(SourceSelectionStore sources)
        {
            _sources = sources ?? throw new ArgumentNullException(nameof(sources));
        }

        public bool CanExecute(SessionContext context) => true;

        public IObservable<Unit> Execute(SessionContext context, EventLoopScheduler loopScheduler)
        {
            // Keyed on id, sample rate and channels: reselecting the same device at the same
            // format is skipped, while the same device moving from 44100 to 48000 Hz is reported
            // again.
            return _sources.SelectionStream()
                .Where(selection => selection.HasSelection)
                .Select(selection => selection.SelectedDevice)
                .DistinctUntilChanged(device => (device.Id, device.SampleRate, device.Channels))
                .ObserveOn(loopScheduler)
                .Do(device =>
                {
                    // Runs on the loop thread, after ObserveOn.
                    Logger.Info($"Streaming {device.DisplayName} ({device.DataFlow}, {device.SampleRate} Hz, {device.Channels} channels) to {context.ClientName}");
                    Analytics.SendEvent("device", "streamed_device_format", $"{device.DataFlow} {device.SampleRate} Hz {device.Channels} ch");
                })
                .Select(_ => Unit.Default);
        }
    }
}
