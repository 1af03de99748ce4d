using System;
using System.Linq;
using System.Security.Cryptography;
using System.ServiceModel;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using GARVOLIX.Plugin5.Onvif.Core.AutorizationHeader;
using Xunit;

namespace GARVOLIX.Tests.PluginOnvif
{
    public class OnvifAutorizationTests
    {
        private const string Wsse = "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-secext-1.0.xsd";
        private const string Wsu = "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-utility-1.0.xsd";

        /// <summary>
        /// The credentials the ONVIF clients use send the password as the UsernameToken digest
        /// Base64(SHA1(nonce + created + password)), never as plain text.
        /// </summary>
        [Fact]
        public void UserNameTokenCarriesPasswordDigest()
        {
            // The token types live in System.IdentityModel, which the test project does not
            // reference, so they are reached by reflection.
            var identityModel = typeof(CustomSecurityTokenManager).BaseType.GetMethod("CreateSecurityTokenSerializer").ReturnType.Assembly;
            var manager = typeof(CustomCredentials).GetMethod("CreateSecurityTokenManager").Invoke(new CustomCredentials(), null);
            var tokenVersion = typeof(MessageSecurityVersion).GetProperty("SecurityTokenVersion")
                .GetValue(MessageSecurityVersion.WSSecurity10WSTrustFebruary2005WSSecureConversationFebruary2005WSSecurityPolicy11BasicSecurityProfile10);
            var serializer = manager.GetType().GetMethod("CreateSecurityTokenSerializer").Invoke(manager, new[] { tokenVersion });
            var userToken = Activator.CreateInstance(identityModel.GetType("System.IdentityModel.Tokens.UserNameSecurityToken"), "admin", "secret");
            var text = new StringBuilder();
            using (var writer = XmlWriter.Create(text))
            {
                serializer.GetType().GetMethod("WriteToken").Invoke(serializer, new[] { writer, userToken });
            }

            var token = XElement.Parse(text.ToString());
            var password = token.Element(XName.Get("Password", Wsse));
            var nonce = Convert.FromBase64String(token.Element(XName.Get("Nonce", Wsse)).Value);
            var created = token.Element(XName.Get("Created", Wsu)).Value;
            byte[] expected;
            using (var sha1 = SHA1.Create())
            {
                expected = sha1.ComputeHash(nonce.Concat(Encoding.UTF8.GetBytes(created + "secret")).ToArray());
            }

            Assert.Equal("admin", token.Element(XName.Get("Username", Wsse)).Value);
            Assert.EndsWith("#PasswordDigest", password.Attribute("Type").Value);
            Assert.Equal(Convert.ToBase64String(expected), password.Value);
        }
    }
}
