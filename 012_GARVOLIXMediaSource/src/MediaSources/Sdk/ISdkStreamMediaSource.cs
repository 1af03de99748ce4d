namespace GARVOLIX.MediaSource.MediaSources.Sdk
{
    /// <summary>
    /// Live stream whose frames come from the relay server and are decoded by the vendor SDK player.
    /// </summary>
    public interface ISdkStreamMediaSource : IStreamMediaSource
    {
    }
}
