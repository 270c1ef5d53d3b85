/*
 * Holds recent StreamData newest first so retransmission requests can find a packet by tick. Find
 * returns the newest match, or null. After each Cache call, once the list exceeds 1000 entries the
 * 500 oldest are dropped, so 1001 entries shrink to 501. All list access locks on the instance.
 */
using System.Collections.Generic;
using System.Linq;
using TalriZo.Network.Stream;

namespace TalriZo.Network.Payload
{
    public class PacketCache
    {
        private const int TrimCount = 500;

        private readonly LinkedList<StreamData> _packets = new LinkedList<StreamData>();

        public void Cache(StreamData data)
        {
            lock (this)
            {
                _packets.AddFirst(data);
            }

            Trim();
        }

        public StreamData Find(long tick)
        {
            StreamData data;
            lock (this)
            {
                data = _packets.FirstOrDefault(t => t.Tick == tick);
            }

            return data;
        }

        private void Trim()
        {
            lock (this)
            {
                if (_packets.Count > 1000)
                {
                    for (int i = 0; i < TrimCount; i++)
                    {
                        _packets.RemoveLast();
                    }
                }
            }
        }
    }
}
