/*
 * Supplies WCF client credentials that put a WS-Security user name token into the header of each
 * outgoing request. ApplyClientBehavior builds a token serializer from the custom token manager
 * and registers a message inspector that holds the user name and password. For each request the
 * inspector wraps a fresh token in a must-understand Security header, and the header writes the
 * token through that serializer.
 */
using System.IdentityModel.Selectors;
using System.IdentityModel.Tokens;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using System.Xml;

namespace GARVOLIX.Plugin5.Onvif.Core.AutorizationHeader
{
	public class CustomCredentials : ClientCredentials
	{

		public CustomCredentials()
		{
		}
		protected CustomCredentials(CustomCredentials customCredentials)
			: base(customCredentials)
		{
		}


		public override SecurityTokenManager CreateSecurityTokenManager()
		{
			return new CustomSecurityTokenManager(this);
		}
		/// <summary>
		/// WCF clones credentials when it builds channels; without this override the copy would be
		/// a plain ClientCredentials and would lose the custom token manager.
		/// </summary>
		protected override ClientCredentials CloneCore()
		{
			return new CustomCredentials(this);
		}

		/// <summary>
		/// Every request of the client carries the user name token in its Security header, written
		/// by this credentials' token serializer.
		/// </summary>
		public override void ApplyClientBehavior(ServiceEndpoint serviceEndpoint, ClientRuntime behavior)
		{
			base.ApplyClientBehavior(serviceEndpoint, behavior);
			var serializer = CreateSecurityTokenManager().CreateSecurityTokenSerializer(MessageSecurityVersion.Default.SecurityTokenVersion);
			// The user name and password are read once here, so changes to UserName after the
			// behavior is applied do not reach the inspector.
			behavior.MessageInspectors.Add(new UserNameTokenInspector(serializer, UserName.UserName, UserName.Password));
		}

		private sealed class UserNameTokenInspector : IClientMessageInspector
		{
			private readonly SecurityTokenSerializer _serializer;
			private readonly string _userName;
			private readonly string _password;

			public UserNameTokenInspector(SecurityTokenSerializer serializer, string userName, string password)
			{
				_serializer = serializer;
				_userName = userName;
				_password = password;
			}

			public object BeforeSendRequest(ref Message request, IClientChannel channel)
			{
				request.Headers.Add(new SecurityHeader(_serializer, new UserNameSecurityToken(_userName, _password)));
				// No correlation state is needed because AfterReceiveReply does nothing with the
				// reply.
				return null;
			}

			public void AfterReceiveReply(ref Message reply, object correlationState)
			{
			}
		}

		/// <summary>
		/// wsse:Security holding one token, made anew (new nonce and time) for each request.
		/// </summary>
		private sealed class SecurityHeader : MessageHeader
		{
			private readonly SecurityTokenSerializer _serializer;
			private readonly SecurityToken _token;

			public SecurityHeader(SecurityTokenSerializer serializer, SecurityToken token)
			{
				_serializer = serializer;
				_token = token;
			}

			public override string Name
			{
				get { return "Security"; }
			}

			public override string Namespace
			{
				get { return "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-secext-1.0.xsd"; }
			}

			public override bool MustUnderstand
			{
				// Marks the header must-understand, so a receiver that cannot process WS-Security
				// has to fault instead of ignoring it.
				get { return true; }
			}

			protected override void OnWriteHeaderContents(XmlDictionaryWriter writer, MessageVersion messageVersion)
			{
				_serializer.WriteToken(writer, _token);
			}
		}
	}



}
