using GARVOLIX.TaskServer.BusinessLogic.CleanConfigurationService.Interfaces;
using GARVOLIX.TaskServer.Interface.Interfaces;


namespace GARVOLIX.TaskServer.TaskServerFacade.Configs
{
	/// <summary>
	/// Clears this server's configuration through the clean configuration service.
	/// </summary>
	class UnistallFromConfigFacade : IUnistallFromConfigFacade
	{
		private readonly ICleanConfigurationServiceImp _cleanConfigurationServiceImp = IoCServiceServer.Instance.Get<ICleanConfigurationServiceImp>();

		public void ClearConfig()
		{
			_cleanConfigurationServiceImp.ClearConfig();
		}
	}
}
