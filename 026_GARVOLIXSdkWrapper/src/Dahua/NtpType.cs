/*
 * Used by DhdevNtpCfg.type to pick IP, domain name, or both.
 */
namespace GARVOLIX.SdkWrapper.Dahua
{
    public enum NtpType
    {
        Ip = 0,
        Domain = 1,
        IpAndDomain = 2
    }
}
