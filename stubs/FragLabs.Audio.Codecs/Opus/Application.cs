// Stand-in for the FragLabs Opus wrapper's application hint.
namespace FragLabs.Audio.Codecs.Opus
{
    public enum Application
    {
        Audio
    }
}
