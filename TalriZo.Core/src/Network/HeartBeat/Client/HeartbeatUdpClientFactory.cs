/*
 * Each Create call returns a new, unbound HeartbeatUdpClient on the configured main port, so the
 * caller must call Bind before receiving.
 */
using System;
using TalriZo.Config;

namespace TalriZo.Network.HeartBeat.Client
{
    public class HeartbeatUdpClientFactory : IHeartbeatUdpClientFactory
    {
        private readonly IAppConfig _appConfig;

        public HeartbeatUdpClientFactory(IAppConfig appConfig)
        {
            _appConfig = appConfig ?? throw new ArgumentNullException(nameof(appConfig));
        }

        public IHeartbeatUdpClient Create() => new HeartbeatUdpClient(_appConfig.MainPort);
    }
}
