/*
 * Builds an IAudioCapture for a device. The app settings choose event-sync or polling mode and the
 * matching buffer length in milliseconds, and the device's data flow chooses the stream flag.
 * These go into a LowLatencyCapture, which is wrapped in an AudioCapture that shares the latency
 * store.
 */
using System;
using TalriZo.Audio.Wasapi;
using TalriZo.Devices;
using TalriZo.Settings;
using NAudio.CoreAudioApi;
using NAudio.Wave;

namespace TalriZo.Audio.Capture
{
    public class AudioCaptureFactory
    {
        private readonly AudioCaptureLatencyStore _store;
        private readonly IAppSettings _appSettings;
        
        public AudioCaptureFactory(AudioCaptureLatencyStore store, IAppSettings appSettings)
        {
            _store = store ?? throw new ArgumentNullException(nameof(store));
            _appSettings = appSettings ?? throw new ArgumentNullException(nameof(appSettings));
        }
        
        public IAudioCapture Create(MMDevice device, WaveFormat suggestedFormat)
        {           
            if (device == null) throw new ArgumentNullException(nameof(device));
            
            return new AudioCapture(_store, GetCapture(device, suggestedFormat));
        }

        private IWaveIn GetCapture(MMDevice device, WaveFormat suggestedFormat)
        {
            if (device == null) throw new ArgumentNullException(nameof(device));
            
            var useEventSync = ShouldUseEventSync();
            // Each mode has its own buffer-length setting; for example, with event sync off the
            // value comes from BufferLengthInMsWithoutEventSync.
            var latencyMs = GetAudioBufferLatency(useEventSync);
            var streamFlag = GetStreamFlag(device);
            
            return new LowLatencyCapture(device, streamFlag, useEventSync, latencyMs, suggestedFormat);
        }

        private bool ShouldUseEventSync() => _appSettings.AudioCaptureUseEventSync.ToBool();

        private int GetAudioBufferLatency(bool useEventSync)
        {
            if (useEventSync == false)
            {
                return _appSettings.BufferLengthInMsWithoutEventSync;
            }
            
            return _appSettings.BufferLengthInMsWithEventSync;
        }

        /// <summary>
        /// Render endpoints are opened with the WASAPI loopback flag, so the audio they play is
        /// what gets recorded. Capture and All endpoints need no flag, and any other DataFlow value
        /// throws ArgumentOutOfRangeException.
        /// </summary>
        private static AudioClientStreamFlags GetStreamFlag(MMDevice device)
        {
            switch (device.DataFlow)
            {
                case DataFlow.Render: return AudioClientStreamFlags.Loopback;
                case DataFlow.Capture: return AudioClientStreamFlags.None;
                case DataFlow.All: return AudioClientStreamFlags.None;
                default:
                {
                    throw new ArgumentOutOfRangeException();
                }
            }
        }
    }
}
