/*
 * Login error codes with explicit values; gaps between them are unnamed.
 */
namespace GARVOLIX.SdkWrapper.Dahua
{
    public enum ErrorsDeviceHik
    {
        UsernameOrPasswordIncorrect = 1,
        NumberLoginConnectionsExceeded = 46,
        NumberLoginUserTasReachedTheMaximumLimit = 52
    }
}
