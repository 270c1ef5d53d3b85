/*
 * Hooks called on a session before it starts and after it stops.
 */
namespace TalriZo.Sessions
{
    public interface ISessionLifeCycleAware
    {
        void OnPreSessionStart(Session session);

        void OnPostSessionStop(Session session);
    }
}
