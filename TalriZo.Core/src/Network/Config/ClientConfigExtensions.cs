/*
 * Reads the optional feature blocks of a phone's ClientConfig. The Is checks use null-conditional
 * access, so a missing RequestedFeatures or a missing feature block counts as off instead of
 * throwing.
 */
namespace TalriZo.Network.Config
{
    /// <summary>
    /// A feature is on only when the phone sent it with Activated set.
    /// </summary>
    public static class ClientConfigExtensions
    {
        public static bool IsCompressionActivated(this ClientConfig config) =>
            config.RequestedFeatures?.Compression?.Activated == true;

        /// <summary>
        /// This has no null guards, so call it only after IsCompressionActivated returns true;
        /// otherwise a missing block throws NullReferenceException.
        /// </summary>
        public static int GetCompressionBitrate(this ClientConfig config) =>
            config.RequestedFeatures.Compression.Bitrate;

        public static bool IsMultiPayloadActivated(this ClientConfig config) =>
            config.RequestedFeatures?.MultiPayload?.Activated == true;

        public static bool IsStreamDataActivated(this ClientConfig config) =>
            config.RequestedFeatures?.StreamData?.Activated == true;

        public static bool IsMessagesActivated(this ClientConfig config) =>
            config.RequestedFeatures?.Messages?.Activated == true;
    }
}
