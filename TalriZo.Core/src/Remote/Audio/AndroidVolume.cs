namespace TalriZo.Remote.Audio
{
    /// <summary>
    /// The phone's media volume and its range, as the phone reports them.
    /// </summary>
    public class AndroidVolume
    {
        public int Value { get; set; }
        public int Min { get; set; }
        public int Max { get; set; }
    }
}
