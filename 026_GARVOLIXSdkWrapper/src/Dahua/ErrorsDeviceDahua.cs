/*
 * Named login error codes; AccountInBlacklist follows AccountLocked, so it equals 6.
 */
namespace GARVOLIX.SdkWrapper.Dahua
{
    public enum ErrorsDeviceDahua
    {
        WrongPassword = 1,
        UsernameDoesNotExist,
        AccountLocked = 5,
        AccountInBlacklist
    }
}
