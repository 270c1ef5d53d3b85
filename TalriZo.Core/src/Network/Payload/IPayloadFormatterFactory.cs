using TalriZo.Sessions;
using TalriZo.Audio;

namespace TalriZo.Network.Payload
{
    /// <summary>
    /// A formatter is built per session context, so packet format can differ between clients.
    /// </summary>
    public interface IPayloadFormatterFactory
    {
        /// <summary>
        /// Given a session context, this will create a new PayloadFormatter instance, that is suitable for formatting packets
        /// between a host and client. 
        /// </summary>
        /// <param name="context">The session of the connected client.</param>
        /// <returns>A PayloadFormatter, which provides ways to format packets before sending them out to the client</returns>
        PayloadFormatter Create(SessionContext context);
    }
}
