/*
 * Persists the chosen audio source id in IAppSettings. Save pushes each id into a subject, and a
 * subscription made in the constructor writes every pushed id to AudioSourceId on the Io
 * scheduler. UserSelectionStream first emits the stored id, then emits ids saved after that.
 */
using System;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using TalriZo.Rx;
using TalriZo.Settings;

namespace TalriZo.Devices
{
    public class AppSettingsSourceSelectionPersistence : ISourceSelectionPersistence
    {
        private readonly IAppSettings _appSettings;
        private readonly ISchedulers _schedulers;
        private readonly SubjectBase<string> _sourceIdSubject = new Subject<string>();

        public AppSettingsSourceSelectionPersistence(IAppSettings appSettings, ISchedulers schedulers)
        {
            _appSettings = appSettings ?? throw new ArgumentNullException(nameof(appSettings));
            _schedulers = schedulers ?? throw new ArgumentNullException(nameof(schedulers));
            // Subscribing here means every Save reaches the settings even when nobody listens to
            // UserSelectionStream.
            ObserveSourceIdChanges();
        }

        private void ObserveSourceIdChanges()
        {
            _sourceIdSubject.ObserveOn(_schedulers.Io()).Subscribe(sourceId =>
            {
                _appSettings.AudioSourceId = sourceId;
            });
        }

        public IObservable<string> UserSelectionStream()
        {
            // Observable.Start reads the stored id once per subscription, and Concat subscribes to
            // the subject only after that read completes.
            return Observable.Start(() => _appSettings.AudioSourceId)
                .Concat(_sourceIdSubject)
                .ObserveOn(_schedulers.Io());
        }

        public void Save(string newSourceId)
        {
            _sourceIdSubject.OnNext(newSourceId);
        }
    }
}
