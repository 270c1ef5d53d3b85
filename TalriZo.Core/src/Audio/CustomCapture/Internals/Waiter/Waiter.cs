/*
 * Waits before each capture round; a false result makes the loop skip the worker for that round.
 */
namespace TalriZo.Audio.CustomCapture.Internals.Waiter
{
    internal abstract class Waiter
    {
        public abstract bool Wait();
    }
}
