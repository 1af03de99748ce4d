/*
 * Tour actions whose values differ from PtzTourAction's, so a plain cast does not map one to the
 * other.
 */
namespace GARVOLIX.SdkEntities.DeviceOriented.Dahua
{
    internal enum DahuaPtzTourAction
    {
        Start = 76,
        Stop = 96,
        Auto = 99
    }
}
