/*
 * Holds the sliding expiration that RemoteConfig applies to its cached observable.
 */
namespace TalriZo.Common
{
    using System;

    public class RemoteConfigConstants
    {
        public static readonly TimeSpan ConfigCacheTime = TimeSpan.FromHours(1);
    }
}
