/*
 * Simulates a keyboard media key on this machine when a message asks for one. Messages without a
 * media key get an empty sequence. Otherwise, on subscription, the key is mapped to its
 * virtual-key code and sent through the keyboard input helper. Any failure is reported to
 * analytics, so the sequence still completes with no items.
 */
using System;
using System.Reactive;
using System.Reactive.Linq;
using TalriZo.Utils;
using static TalriZo.Utils.SendInputAPI;

namespace TalriZo.Network.Messages.Handlers
{
    public class MediaKeyMessageHandler : MessageHandler
    {
        public override IObservable<Unit> Handle(SessionMessage sessionMessage)
        {
            var mediaKey = sessionMessage.Message.MediaKey;

            if (mediaKey == null)
            {
                return Observable.Empty<Unit>();
            }

            // Defer runs the key press on each subscription, so subscribing twice sends the key
            // twice.
            return Observable.Defer(() =>
            {
                try
                {
                    InvokeKey(mediaKey.Key);
                }
                catch (Exception e)
                {
                    Analytics.SendEvent("error", "failed_to_simulate_media_key");
                    Analytics.SendException(e);
                }

                return Observable.Empty<Unit>();
            });
        }

        private static void InvokeKey(MediaKeyMessage.Types.MediaKey key)
        {
            SendKeyboardKey(GetKeyValue(key));
        }

        private static VirtualKeyShort GetKeyValue(MediaKeyMessage.Types.MediaKey key)
        {
            switch (key)
            {
                case MediaKeyMessage.Types.MediaKey.VolumeMute:
                    return VirtualKeyShort.VolumeMute;
                case MediaKeyMessage.Types.MediaKey.VolumeUp:
                    return VirtualKeyShort.VolumeUp;
                case MediaKeyMessage.Types.MediaKey.VolumeDown:
                    return VirtualKeyShort.VolumeDown;
                case MediaKeyMessage.Types.MediaKey.MediaNextTrack:
                    return VirtualKeyShort.MediaNextTrack;
                case MediaKeyMessage.Types.MediaKey.MediaPrevTrack:
                    return VirtualKeyShort.MediaPrevTrack;
                case MediaKeyMessage.Types.MediaKey.MediaStop:
                    return VirtualKeyShort.MediaStop;
                case MediaKeyMessage.Types.MediaKey.MediaPlayPause:
                    return VirtualKeyShort.MediaPlayPause;
                default:
                    // Any key outside the seven mapped values throws here. The catch in Handle
                    // turns it into an analytics event instead of a stream error.
                    throw new ArgumentOutOfRangeException(nameof(key), key, null);
            }
        }
    }
}
