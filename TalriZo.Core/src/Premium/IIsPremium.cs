/*
 * Contract for a stream of premium status observed on a given scheduler.
 */
using System;
using System.Reactive.Concurrency;

namespace TalriZo.Premium
{
    public interface IIsPremium
    {
        IObservable<bool> IsPremiumStream(IScheduler scheduler);
    }
}
