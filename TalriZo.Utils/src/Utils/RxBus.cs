/*
 * Publishes values through one shared Subject: subscribers to Stream receive only the values sent
 * after they subscribe, with no replay of earlier values.
 */
using System;
using System.Reactive.Subjects;

namespace TalriZo.Utils
{
    public class RxBus<T>
    {
        private readonly SubjectBase<T> _subject;

        public IObservable<T> Stream() => _subject;

        public void Send(T value)
        {
            _subject.OnNext(value);
        }

        public RxBus()
        {
            _subject = new Subject<T>();
        }
    }
}
