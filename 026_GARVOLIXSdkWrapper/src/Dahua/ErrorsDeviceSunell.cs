/*
 * Negative account error codes; values between them have no name here.
 */
namespace GARVOLIX.SdkWrapper.Dahua
{
    public enum ErrorsDeviceSunell
    {
        UsernameIncorrect = -507,
        PasswordIncorrect = -508,
        AccountLocked = -515
    }
}
