/*
 * Builds WCF SOAP client proxies for an ONVIF camera's device, media, PTZ and event services, all
 * on one custom binding that sends SOAP 1.2 text in UTF-8 over plain HTTP with digest transport
 * authentication. The device service is found at a fixed path on the camera's address. The media
 * and PTZ service addresses are read from the device's GetCapabilities reply through a factory
 * handed to GetOrAdd under a per-address key. On every client, the default ClientCredentials
 * behavior is replaced by CustomCredentials before the login and password are written.
 */
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Net;
using System.ServiceModel.Description;
using System.ServiceModel.Security;
using System.Text;
using GARVOLIX.Plugin5.Onvif.Core.AutorizationHeader;
using GARVOLIX.Plugin5.DeviceManagement;
using GARVOLIX.Plugin5.MediaManagment;
using GARVOLIX.Plugin5.EventService;
using GARVOLIX.Plugin5.PtzManagment;
using NLog;

namespace GARVOLIX.Plugin5.Onvif.Core
{
    internal class ServiceCore : BaseService
    {
        protected static Logger _logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// This value is fixed for every client made here, so SetAutorization always takes its
        /// Digest branch.
        /// </summary>
        private const HttpClientCredentialType credentialType = HttpClientCredentialType.Digest;

        #region Device
        /// <summary>
        /// Needs no call to the device. The result always writes the port explicitly, even 80, and
        /// ends in /onvif/device_service, so it only works for cameras that serve the device
        /// service on that standard path.
        /// </summary>
        public string GetDeviceServiceUrl(string ip, int port)
        {
            // ONVIF Standard Device service URL
            var deviceServiceUrl = string.Format("http://{0}:{1}/onvif/device_service", ip, port);
            return deviceServiceUrl;
        }

        public DeviceClient GetDeviceClient(string url, string login, string password)
        {
            var binding = GetBinding();
            var address = new EndpointAddress(url);

            DeviceClient client = new DeviceClient(binding, address);

            // Must run before SetAutorization, because client.ClientCredentials is read from the
            // endpoint's behaviors. The login and password therefore land on whichever credentials
            // behavior is present at that moment.
            AddBehaviors(client.ChannelFactory.Endpoint);

            SetAutorization(login, password, credentialType, client.ClientCredentials);
            return client;
        }
        #endregion

        #region Media

        public string GetMediaServiceUrl(string ip, int port, string login, string password)
        {
            // The key is built from ip, port and method name only, for example ip A and port 80
            // give "A_80_GetMediaServiceUrl " with its trailing space. Login and password do not
            // affect the key.
            string key = string.Format("{0}_{1}_{2} ", ip, port, "GetMediaServiceUrl");
            return GetOrAdd<string>(key,
                s =>
                    {
                        // The factory asks the device service for Media capabilities only and
                        // returns the XAddr the device reports. That address may differ in host or
                        // port from the ip and port passed in.
                        var deviceServiceUrl = GetDeviceServiceUrl(ip, port);

                        var deviceClient = GetDeviceClient(deviceServiceUrl, login, password);
                        var capabilities = deviceClient.GetCapabilities(new[] { CapabilityCategory.Media });

                        return capabilities.Media.XAddr;
                    });
        }

        public MediaClient GetMediaClient(string url, string login, string password)
        {
            var binding = GetBinding();
            var address = new EndpointAddress(url);

            MediaClient client = new MediaClient(binding, address);

            AddBehaviors(client.ChannelFactory.Endpoint);

            SetAutorization(login, password, credentialType, client.ClientCredentials);
            return client;
        }
        #endregion

        #region ptz
        public string GetPtzServiceUrl(string ip, int port, string login, string password)
        {
            // Uses the same scheme as GetMediaServiceUrl, with its own key suffix so the media and
            // PTZ addresses of one device never share a key. The factory here requests only PTZ
            // capabilities.
            string key = string.Format("{0}_{1}_{2} ", ip, port, "GetPtzServiceUrl");
            return GetOrAdd<string>(key,
                s =>
                    {
                        var deviceServiceUrl = GetDeviceServiceUrl(ip, port);

                        var deviceClient = GetDeviceClient(deviceServiceUrl, login, password);
                        var capabilities = deviceClient.GetCapabilities(new[] { CapabilityCategory.PTZ });

                        return capabilities.PTZ.XAddr;
                    });
        }

        public PTZClient GetPtzClient(string url, string login, string password)
        {
            var binding = GetBinding();
            var address = new EndpointAddress(url);

            PTZClient client = new PTZClient(binding, address);

            AddBehaviors(client.ChannelFactory.Endpoint);

            SetAutorization(login, password, credentialType, client.ClientCredentials);

            return client;
        }      
        #endregion

        #region Event

        public EventPortTypeClient GetEventPortTypeClient(string url, string login, string password)
        {
            var binding = GetBinding();
            var address = new EndpointAddress(url);

            EventPortTypeClient client = new EventPortTypeClient(binding, address);
            // This is the same behavior swap as AddBehaviors, written inline. It must come before
            // SetAutorization for the same reason.
            client.ChannelFactory.Endpoint.Behaviors.Remove<ClientCredentials>();
            client.ChannelFactory.Endpoint.Behaviors.Add(new CustomCredentials());

            SetAutorization(login, password, credentialType, client.ClientCredentials);
            return client;
        }

        public PullPointSubscriptionClient GetPullPointSubscriptionClient(string url, string login, string password)
        {
            var binding = GetBinding();
            var address = new EndpointAddress(url);

            PullPointSubscriptionClient client = new PullPointSubscriptionClient(binding, address);
            client.ChannelFactory.Endpoint.Behaviors.Remove<ClientCredentials>();
            client.ChannelFactory.Endpoint.Behaviors.Add(new CustomCredentials());

            SetAutorization(login, password, credentialType, client.ClientCredentials);
            return client;
        }


        #endregion


        private CustomBinding GetBinding()
        {
            // This setting is static, so it changes every HTTP request in the process, not only
            // ONVIF ones: requests send their body at once instead of first waiting for a 100
            // Continue reply.
            System.Net.ServicePointManager.Expect100Continue = false;

            var result = new CustomBinding();
            var textMessageEncoding = new TextMessageEncodingBindingElement(MessageVersion.Soap12, Encoding.UTF8);
            // The default proxy is bypassed, replies larger than 20,000,000 bytes fail, and the
            // transport answers digest challenges.
            var transport = new HttpTransportBindingElement()
                                {
                                    UseDefaultWebProxy = false,
                                    MaxReceivedMessageSize = 20000000,
                                    AuthenticationScheme = AuthenticationSchemes.Digest
                                };
            // The WS-Security user name token is put in each request by CustomCredentials, not by a
            // security binding element (Mono's has no user name over plain HTTP).
            result.Elements.Add(textMessageEncoding);
            // A custom binding needs its transport as the last element, so it is added after the
            // encoder.
            result.Elements.Add(transport);
            return result;
        }

        private void AddBehaviors(ServiceEndpoint serviceEndpoint)
        {
            serviceEndpoint.Behaviors.Remove<ClientCredentials>();
            serviceEndpoint.Behaviors.Add(new CustomCredentials());
        }

        private void SetAutorization(
            string login, string password, HttpClientCredentialType credentialType,
            ClientCredentials clientCredentials)
        {
            // Basic stores the login as the user name credential only. Digest fills the HttpDigest
            // credential and allows delegation.
            if (credentialType == HttpClientCredentialType.Basic)
            {
                clientCredentials.UserName.UserName = login;
                clientCredentials.UserName.Password = password;
            }
            else if (credentialType == HttpClientCredentialType.Digest)
            {
                clientCredentials.HttpDigest.AllowedImpersonationLevel = System.Security.Principal.TokenImpersonationLevel.Delegation;
                clientCredentials.HttpDigest.ClientCredential.UserName = login;
                clientCredentials.HttpDigest.ClientCredential.Password = password;
            }

            // Runs for every credential type, so the user name credential is always filled
            // alongside the digest one.
            clientCredentials.UserName.UserName = login;
            clientCredentials.UserName.Password = password;
        }
    }
}
