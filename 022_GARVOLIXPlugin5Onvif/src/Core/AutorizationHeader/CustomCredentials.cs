using System.IdentityModel.Selectors;
using System.ServiceModel.Description;

namespace GARVOLIX.Plugin5.Onvif.Core.AutorizationHeader
{
	/// <summary>
	/// Client credentials that supply their own token manager. WCF clones credentials per channel,
	/// so CloneCore must return this type too.
	/// </summary>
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
		/// Without this override a clone would fall back to plain ClientCredentials and lose the
		/// custom token manager.
		/// </summary>
		protected override ClientCredentials CloneCore()
		{
			return new CustomCredentials(this);
		}
	}



}
