/*
 * Keeps the chosen source id in memory only. A BehaviorSubject gives each new UserSelectionStream
 * subscriber the latest saved id and forwards later saves, all observed on the Io scheduler.
 */
using System;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using TalriZo.Rx;

namespace TalriZo.Devices
{
    public class MemorySourceSelectionPersistence : ISourceSelectionPersistence
    {
        /// <summary>
        /// Subscribers receive null until the first Save.
        /// </summary>
        private const string InitialValue = null;
        private readonly ISchedulers _schedulers;
        private readonly SubjectBase<string> _idSubject = new BehaviorSubject<string>(InitialValue);

        public MemorySourceSelectionPersistence(ISchedulers schedulers)
        {
            _schedulers = schedulers;
        }

        public IObservable<string> UserSelectionStream()
        {
            return _idSubject.ObserveOn(_schedulers.Io());
        }

        public void Save(string newSourceId)
        {
            _idSubject.OnNext(newSourceId);
        }
    }
}
