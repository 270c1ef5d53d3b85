using System;
using System.Reactive.Subjects;
using TalriZo.Remote.Audio;

namespace TalriZo.Sessions
{
    /// <summary>
    /// Values the phone reports during its session.
    /// </summary>
    public class SessionValues
    {
        private readonly ReplaySubject<AndroidVolume> _volume = new ReplaySubject<AndroidVolume>(1);

        public void SetVolume(AndroidVolume volume)
        {
            _volume.OnNext(volume ?? throw new ArgumentNullException(nameof(volume)));
        }

        /// <summary>
        /// The last reported volume, if any, then every new one.
        /// </summary>
        public IObservable<AndroidVolume> VolumeStream() => _volume;
    }
}
