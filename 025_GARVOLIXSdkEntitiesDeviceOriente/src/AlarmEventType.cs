namespace GARVOLIX.SdkEntities.DeviceOriented
{
    /// <summary>
    /// Вид тревожного события; codes as in MarshalAlarmEventType (Input = 1, Detection = 2).
    /// </summary>
    public enum AlarmEventType
    {
        AlarmInput = 1,
        MotionDetection = 2,
    }
}
