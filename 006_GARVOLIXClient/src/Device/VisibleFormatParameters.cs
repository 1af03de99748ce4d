namespace GARVOLIX.Client.Device
{
    /// <summary>
    /// Which facts about the video stream (format) a surveillance cell shows on its panel.
    /// No caller reads a member of it yet; a cell view model only holds and hands it on.
    /// </summary>
    public class VisibleFormatParameters
    {
    }
}
