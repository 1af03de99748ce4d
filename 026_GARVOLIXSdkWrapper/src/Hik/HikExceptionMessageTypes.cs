/*
 * Message kinds that FExceptionCallBack passes as messageType, ranging from 0x8000 to 0x8016, with
 * nothing defined from 0x8009 to 0x800F.
 */
namespace GARVOLIX.SdkWrapper.Hik
{
    public enum HikExceptionMessageTypes : uint
    {
        Exchange = 0x8000,
        AudioExchange = 0x8001,
        Alarm = 0x8002,
        Preview = 0x8003,
        Serial = 0x8004,
        Reconnect = 0x8005,
        AlarmReconnect = 0x8006,
        SerialReconnect = 0x8007,
        SerialReconnectSuccess = 0x8008,
        Playback = 0x8010,
        DiskFmt = 0x8011,
        PassiveDecode = 0x8012,
        EmailTest = 0x8013,
        Backup = 0x8014,
        PreviewReconnectSuccess = 0x8015,		//Preview
        AlarmReconnectSuccess = 0x8016, //Alarm

        // Names the callers in other parts use for the members above.
        EXCEPTION_ALARMRECONNECT = AlarmReconnect,
        /// <summary>
        /// NETWORK_RECV_ERROR equals Alarm (0x8002) and RESUME_LINK equals AlarmReconnectSuccess
        /// (0x8016).
        /// </summary>
        NETWORK_RECV_ERROR = Alarm,
        RESUME_LINK = AlarmReconnectSuccess
    }
}
