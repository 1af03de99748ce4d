/*
 * Produces the WS-Security UsernameToken that ONVIF devices check, carrying a password digest
 * instead of a plain password. WCF asks CustomSecurityTokenManager for a serializer, receives a
 * CustomTokenSerializer, and calls its WriteTokenCore for each outgoing token. A user name token
 * gets a fresh random nonce and a UTC creation time, which go both into GetPasswordDigest and into
 * the header, so the device can recompute the digest from what it receives. Every other token is
 * written by the base serializer.
 */
using System;
using System.IdentityModel.Selectors;
using System.IdentityModel.Tokens;
using System.Security.Cryptography;
using System.ServiceModel;
using System.ServiceModel.Security;
using System.ServiceModel.Security.Tokens;
using System.Text;
using System.Xml;

namespace GARVOLIX.Plugin5.Onvif.Core.AutorizationHeader
{
	/// <summary>
	/// Token manager of CustomCredentials. Its serializer writes the user name token the way ONVIF
	/// devices expect it (WS-Security UsernameToken with a password digest), not in WCF's plain-text
	/// form.
	/// </summary>
	public class CustomSecurityTokenManager : ClientCredentialsSecurityTokenManager
	{
		public CustomSecurityTokenManager(CustomCredentials credentials)
			: base(credentials)
		{
		}

		public override SecurityTokenSerializer CreateSecurityTokenSerializer(SecurityTokenVersion version)
		{
			// The requested version is ignored; WS-Security 1.1 is used every time.
			return new CustomTokenSerializer(SecurityVersion.WSSecurity11);
		}
	}

	/// <summary>
	/// Writes UsernameToken as Username, PasswordDigest, Nonce and Created; every other token is left
	/// to the standard serializer.
	/// </summary>
	public class CustomTokenSerializer : WSSecurityTokenSerializer
	{
		/// <summary>
		/// These namespace and type identifiers are written verbatim as element namespaces and
		/// attribute values, so any change alters the header that devices read.
		/// </summary>
		private const string WsseNamespace = "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-secext-1.0.xsd";
		private const string WsuNamespace = "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-utility-1.0.xsd";
		private const string PasswordDigestType = "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-username-token-profile-1.0#PasswordDigest";
		private const string Base64BinaryType = "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-soap-message-security-1.0#Base64Binary";

		public CustomTokenSerializer(SecurityVersion securityVersion)
			: base(securityVersion)
		{
		}

		protected override void WriteTokenCore(XmlWriter writer, SecurityToken token)
		{
			var userToken = token as UserNameSecurityToken;
			if (userToken == null)
			{
				base.WriteTokenCore(writer, token);
				return;
			}

			// A new 16-byte nonce is drawn for each written token, so each header gets its own
			// digest input.
			var nonce = new byte[16];
			using (var random = RandomNumberGenerator.Create())
			{
				random.GetBytes(nonce);
			}
			// A millisecond UTC time ending in Z. This exact string is hashed and also written as
			// Created, so both uses must come from this one variable.
			var created = DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ss.fffZ");

			writer.WriteStartElement("wsse", "UsernameToken", WsseNamespace);
			writer.WriteAttributeString("wsu", "Id", WsuNamespace, token.Id);
			writer.WriteElementString("wsse", "Username", WsseNamespace, userToken.UserName);

			writer.WriteStartElement("wsse", "Password", WsseNamespace);
			writer.WriteAttributeString("Type", PasswordDigestType);
			// The digest is hashed from the raw nonce bytes, while the Nonce element below carries
			// those same bytes as Base64.
			writer.WriteString(GetPasswordDigest(nonce, created, userToken.Password));
			writer.WriteEndElement();

			writer.WriteStartElement("wsse", "Nonce", WsseNamespace);
			writer.WriteAttributeString("EncodingType", Base64BinaryType);
			writer.WriteString(Convert.ToBase64String(nonce));
			writer.WriteEndElement();

			writer.WriteElementString("wsu", "Created", WsuNamespace, created);
			writer.WriteEndElement();
			writer.Flush();
		}

		/// <summary>
		/// Base64(SHA1(nonce + created + password)), as the UsernameToken profile defines the digest.
		/// </summary>
		public static string GetPasswordDigest(byte[] nonce, string created, string password)
		{
			// Example: a 16-byte nonce, a 24-character Created string and the password abc give 16
			// + 24 + 3 = 43 bytes to hash, and the 20-byte SHA-1 result becomes 28 Base64
			// characters. A null password counts as empty; nonce and created must not be null.
			var createdBytes = Encoding.UTF8.GetBytes(created);
			var passwordBytes = Encoding.UTF8.GetBytes(password ?? string.Empty);
			var combined = new byte[nonce.Length + createdBytes.Length + passwordBytes.Length];
			Buffer.BlockCopy(nonce, 0, combined, 0, nonce.Length);
			Buffer.BlockCopy(createdBytes, 0, combined, nonce.Length, createdBytes.Length);
			Buffer.BlockCopy(passwordBytes, 0, combined, nonce.Length + createdBytes.Length, passwordBytes.Length);

			using (var sha1 = SHA1.Create())
			{
				return Convert.ToBase64String(sha1.ComputeHash(combined));
			}
		}
	}
}
