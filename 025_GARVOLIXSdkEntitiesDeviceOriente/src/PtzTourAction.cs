/*
 * Tour actions numbered 0 to 2; DahuaPtzTourAction gives the same names different values.
 */
namespace GARVOLIX.SdkEntities.DeviceOriented
{
    public enum PtzTourAction
    {
        Start = 0,
        Stop = 1,
        Auto = 2
    }
}
