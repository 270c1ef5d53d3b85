/*
 * Forwards session start and stop notifications to every listener given at construction, in their
 * order.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace TalriZo.Sessions
{
    /// <summary>
    /// Calls every registered listener before a session starts and after it stops.
    /// </summary>
    public class SessionLifeCycleAwareCollection : ISessionLifeCycleAware
    {
        private readonly IReadOnlyCollection<ISessionLifeCycleAware> _listeners;

        public SessionLifeCycleAwareCollection(IEnumerable<ISessionLifeCycleAware> listeners)
        {
            // Copied to an array once, so later changes to the source sequence do not reach this
            // collection.
            _listeners = listeners?.ToArray() ?? throw new ArgumentNullException(nameof(listeners));
        }

        public void OnPreSessionStart(Session session)
        {
            // An exception from one listener ends the loop, so the listeners after it are not
            // called.
            foreach (var listener in _listeners)
            {
                listener.OnPreSessionStart(session);
            }
        }

        public void OnPostSessionStop(Session session)
        {
            foreach (var listener in _listeners)
            {
                listener.OnPostSessionStop(session);
            }
        }
    }
}
