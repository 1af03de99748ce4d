namespace GARVOLIX.SdkEntities.DeviceOriented
{
    /// <summary>
    /// Тревоги канала: motion detected in the channel's picture.
    /// </summary>
    public enum ChannelAlarmTypes
    {
        MotionDetect = 1,
    }
}
