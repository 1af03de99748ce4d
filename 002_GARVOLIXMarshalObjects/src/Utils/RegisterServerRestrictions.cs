/*
 * Screens an IP string. Blank values are rejected, and so are the loopback names unless the caller
 * allows them. SendServerIp returns the IP when it passes and the local IP otherwise.
 */
using GARVOLIX.MarshalObjects.Wcf;

namespace GARVOLIX.MarshalObjects.Utils
{
    public static class RegisterServerRestrictions
    {
        public static bool CheckRegisterServerIp( string ip, bool isRegisterLocalhost = false )
        {
            var isOk = !string.IsNullOrWhiteSpace( ip ) && ( isRegisterLocalhost || ip != "localhost" ) &&
                       ( isRegisterLocalhost || ip != "127.0.0.1" );

            if( !isOk ) return false;

            return true;
        }

        public static string SendServerIp( string ip )
        {
            if( CheckRegisterServerIp( ip ) ) return ip;

            return IPAddressExtensions.LocalIp;
        }
    }
}
