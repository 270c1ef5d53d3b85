/*
 * Keeps the message sender bus it is given. Passing null throws ArgumentNullException during
 * construction.
 */
using System;
using TalriZo.Network.Messages.Bus;

namespace TalriZo.Network.Messages.Notifiers
{
    public class VolumeNotifier
    {
        private readonly IMessageSenderBus _messageSender;

        public VolumeNotifier(IMessageSenderBus messageSender)
        {
            _messageSender = messageSender ?? throw new ArgumentNullException(nameof(messageSender));
        }
    }
}
