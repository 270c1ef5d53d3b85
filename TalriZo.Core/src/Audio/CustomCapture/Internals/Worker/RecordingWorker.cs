/*
 * Drains every packet the capture client has ready into one reusable buffer and hands the buffer
 * to DataAvailable, flushing early whenever the next packet won't fit.
 */
namespace TalriZo.Audio.CustomCapture.Internals.Worker
{
    using System;
    using System.Runtime.InteropServices;

    using NAudio.CoreAudioApi;
    using NAudio.Wave;

    internal class RecordingWorker : CaptureWorker
    {
        public EventHandler<WaveInEventArgs> DataAvailable { get; set; }

        public int BytesPerFrame { get; set; }

        public byte[] RecordBuffer { get; set; }

        public override void Work(AudioClient client)
        {
            AudioCaptureClient capture = client.AudioCaptureClient;
            int packetSize = capture.GetNextPacketSize();
            int recordBufferOffset = 0;
            while (packetSize != 0)
            {
                IntPtr buffer = capture.GetBuffer(out int framesAvailable, out AudioClientBufferFlags flags);
                int bytesAvailable = framesAvailable * BytesPerFrame;
                int spaceRemaining = Math.Max(0, RecordBuffer.Length - recordBufferOffset);
                // Example: with a 1920-byte buffer and 960-byte packets, two packets fill it, and
                // the third flushes those 1920 bytes before it is copied to the start.
                if (spaceRemaining < bytesAvailable && recordBufferOffset > 0)
                {
                    // Handlers receive RecordBuffer itself, which later packets overwrite, so they
                    // must copy what they need during the call.
                    DataAvailable?.Invoke(this, new WaveInEventArgs(RecordBuffer, recordBufferOffset));
                    recordBufferOffset = 0;
                }

                // if not silence...
                if ((flags & AudioClientBufferFlags.Silent) != AudioClientBufferFlags.Silent)
                {
                    Marshal.Copy(buffer, RecordBuffer, recordBufferOffset, bytesAvailable);
                }
                else
                {
                    // Silent packets are written as zeros, so the output keeps its length in time.
                    Array.Clear(RecordBuffer, recordBufferOffset, bytesAvailable);
                }

                recordBufferOffset += bytesAvailable;
                capture.ReleaseBuffer(framesAvailable);
                packetSize = capture.GetNextPacketSize();
            }
            // Raised even when no packet was ready, in which case the count is 0.
            DataAvailable?.Invoke(this, new WaveInEventArgs(RecordBuffer, recordBufferOffset));
        }
    }
}
