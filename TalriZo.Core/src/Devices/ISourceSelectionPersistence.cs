using System;

namespace TalriZo.Devices
{
    /// <summary>
    /// Stream emits the saved source id, for either microphone or speaker.
    /// </summary>
    public interface ISourceSelectionPersistence
    {
        /// <summary>
        /// Observable stream of the last saved user source selection
        /// </summary>
        /// <returns>An observable of the saved source selection</returns>
        IObservable<string> UserSelectionStream();

        /// <summary>
        /// Save a new device ID to the user's preference (very sticky preferences)
        /// </summary>
        /// <param name="newSourceId">The id of the source (Mic or Speaker)</param>
        void Save(string newSourceId);
    }
}
