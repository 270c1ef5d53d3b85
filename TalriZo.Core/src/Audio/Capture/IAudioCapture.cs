/*
 * Disposable audio source exposing its wave format and a stream of recorded bytes.
 */
using System;
using NAudio.Wave;

namespace TalriZo.Audio.Capture
{
    public interface IAudioCapture : IDisposable
    {
        WaveFormat WaveFormat { get; }
        
        IObservable<ArraySegment<byte>> Capture();
    }
}
