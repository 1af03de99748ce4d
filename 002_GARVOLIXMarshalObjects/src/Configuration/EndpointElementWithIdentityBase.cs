/*
 * Endpoint configuration element that adds an optional nested identity element and turns it into a
 * WCF EndpointIdentity. GetProperties extends the base collection with the identity property.
 * GetEndpointIdentity checks which identity attribute was actually set in configuration and calls
 * the matching factory method.
 */
using System;
using System.Configuration;
using System.ServiceModel;
using System.ServiceModel.Configuration;
using System.Security.Cryptography.X509Certificates;

namespace GARVOLIX.MarshalObjects.Configuration
{
    public abstract class EndpointElementWithIdentityBase : EndpointElementBase
    {
        #region Constructor

        protected EndpointElementWithIdentityBase()
        {
        }

        #endregion

        #region Names

        protected const string IdentityName = "identity";

        [ConfigurationProperty(IdentityName, DefaultValue = null)]
        public IdentityElement Identity
        {
            get { return (IdentityElement)this[IdentityName]; }
            set { this[IdentityName] = value; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Calls the base first so ip, port, protocol and security stay in the collection; identity
        /// is optional and has no default.
        /// </summary>
        protected override ConfigurationPropertyCollection GetProperties()
        {
            ConfigurationPropertyCollection collection = base.GetProperties();
            collection.Add(new ConfigurationProperty(IdentityName, typeof(IdentityElement), null,
                                                     ConfigurationPropertyOptions.None));
            return collection;
        }

        /// <summary>
        /// Returns null when no identity element is present or when none of its recognised
        /// attributes was set.
        /// </summary>
        public EndpointIdentity GetEndpointIdentity()
        {
            if (this.Identity == null)
                return null;

            // ValueOrigin tells a value written in configuration apart from a default. The first
            // attribute set explicitly, in the order userPrincipalName, servicePrincipalName, dns,
            // rsa, certificate, certificateReference, decides the identity kind, and later ones
            // are ignored.
            var p = this.Identity.ElementInformation.Properties;
            if (p["userPrincipalName"].ValueOrigin != PropertyValueOrigin.Default)
            {
                return EndpointIdentity.CreateUpnIdentity(this.Identity.UserPrincipalName.Value);
            }
            if (p["servicePrincipalName"].ValueOrigin != PropertyValueOrigin.Default)
            {
                return EndpointIdentity.CreateSpnIdentity(this.Identity.ServicePrincipalName.Value);
            }
            if (p["dns"].ValueOrigin != PropertyValueOrigin.Default)
            {
                return EndpointIdentity.CreateDnsIdentity(this.Identity.Dns.Value);
            }
            if (p["rsa"].ValueOrigin != PropertyValueOrigin.Default)
            {
                return EndpointIdentity.CreateRsaIdentity(this.Identity.Rsa.Value);
            }
            if (p["certificate"].ValueOrigin != PropertyValueOrigin.Default)
            {
                X509Certificate2Collection supportingCertificates = new X509Certificate2Collection();
                // The encoded value is Base64 text, so an invalid string makes
                // Convert.FromBase64String throw a FormatException.
                supportingCertificates.Import(
                    Convert.FromBase64String(this.Identity.Certificate.EncodedValue));
                if (supportingCertificates.Count == 0)
                {
                    throw new InvalidOperationException("Unable To Load Certificate Identity");
                }
                // The first imported certificate becomes the primary one and the rest are passed
                // as supporting certificates; for example, three imported certificates give one
                // primary and two supporting.
                X509Certificate2 primaryCertificate = supportingCertificates[0];
                supportingCertificates.RemoveAt(0);
                return EndpointIdentity.CreateX509CertificateIdentity(
                    primaryCertificate, supportingCertificates);                
            }
            // A certificate reference is recognised but rejected with an exception instead of
            // being resolved.
            if (p["certificateReference"].ValueOrigin != PropertyValueOrigin.Default)
            {
                throw new InvalidOperationException("CertificateReference Identity Is Not Supported");
            }
            return null;
        }

        #endregion

    }
}
