using System.Threading;

namespace TalriZo.Utils.Rx
{
    /// <summary>
    /// Name and priority of the thread behind an event loop scheduler.
    /// </summary>
    public class EventThreadLoopOptions
    {
        private EventThreadLoopOptions(string name, ThreadPriority priority)
        {
            Name = name;
            Priority = priority;
        }

        public string Name { get; }

        public ThreadPriority Priority { get; }

        public static EventThreadLoopOptions Create(string name, ThreadPriority priority)
        {
            return new EventThreadLoopOptions(name, priority);
        }
    }
}
