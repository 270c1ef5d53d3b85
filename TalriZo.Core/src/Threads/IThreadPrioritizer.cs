/*
 * Contract for starting and stopping thread prioritization.
 */
namespace TalriZo.Threads
{
    public interface IThreadPrioritizer
    {
        void StartPrioritization();
        void StopPrioritization();
    }
}
