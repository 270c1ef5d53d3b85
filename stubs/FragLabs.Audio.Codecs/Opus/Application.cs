// Stand-in for the FragLabs Opus wrapper's application hint; each value maps onto Concentus's OpusApplication.
namespace FragLabs.Audio.Codecs.Opus
{
    /// <summary>
    /// The kind of signal the encoder is tuned for.
    /// </summary>
    public enum Application
    {
        /// <summary>Speech, favouring intelligibility.</summary>
        Voip,

        /// <summary>Music or mixed content, favouring fidelity to the input.</summary>
        Audio,

        /// <summary>Lowest delay, with the speech-only modes turned off.</summary>
        RestrictedLowLatency,
    }
}
