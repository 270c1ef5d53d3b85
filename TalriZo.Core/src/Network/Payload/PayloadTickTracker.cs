/*
 * Generate returns 1, 2, 3 and so on, one per call.
 */
namespace TalriZo.Network.Payload
{
    public class PayloadTickTracker
    {
        private long _payloadTick = 1;

        public long Generate()
        {
            return _payloadTick++;
        }
    }
}
