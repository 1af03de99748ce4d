using System;

namespace GARVOLIX.Utils
{
    public static class IpAddressHelper
    {
        /// <summary>
        /// True when the text is a well-formed DNS host name (e.g. "cam1.example.org"); an IP
        /// address is not a domain name. With throwException a bad name throws ArgumentException
        /// instead of returning false.
        /// </summary>
        public static bool CheckDomainName(string domainName, bool throwException)
        {
            var isDomainName = !string.IsNullOrWhiteSpace(domainName) &&
                               Uri.CheckHostName(domainName) == UriHostNameType.Dns;

            if (!isDomainName && throwException)
                throw new ArgumentException(string.Format("'{0}' is not a valid domain name.", domainName), "domainName");

            return isDomainName;
        }
    }
}
