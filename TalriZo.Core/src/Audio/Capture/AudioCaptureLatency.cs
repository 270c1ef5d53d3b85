/*
 * Immutable summary of capture intervals in milliseconds, with sentinel instances for no sessions
 * and no audio.
 */
using System;

namespace TalriZo.Audio.Capture
{
    public class AudioCaptureLatency
    {
        public AudioCaptureLatency(long max, double mean, double median)
        {
            Max = max;
            Mean = mean;
            Median = median;
            // Math.Round uses banker's rounding by default, so a mean of 2.5 rounds to 2 and 3.5
            // rounds to 4.
            MeanRounded = (int) Math.Round(Mean);
        }

        /// <summary>
        /// Both sentinels hold zeros and are told apart only by reference. A computed all-zero
        /// instance therefore still counts as having both audio and sessions.
        /// </summary>
        public static readonly AudioCaptureLatency NoAudio = new AudioCaptureLatency(0, 0, 0);
        public static readonly AudioCaptureLatency NoSessions = new AudioCaptureLatency(0, 0, 0);

        public bool HasAudio() => HasSessions() && !ReferenceEquals(this, NoAudio);

        public bool HasSessions() => !ReferenceEquals(this, NoSessions);

        public long Max { get; }
        public double Mean { get; }
        public double Median { get; }

        public int MeanRounded { get; }

        public override string ToString() => $"{nameof(Max)}: {Max}, {nameof(Mean)}: {Mean}, {nameof(Median)}: {Median}";
    }
}
