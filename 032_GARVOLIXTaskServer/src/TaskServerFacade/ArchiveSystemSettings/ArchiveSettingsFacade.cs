using System;
using GARVOLIX.MarshalObjects.Marshal.ArchiveSystemSettings;
using GARVOLIX.TaskServer.BusinessLogic.ArchiveSystemSettings.Interfaces;
using GARVOLIX.TaskServer.Interface.Interfaces;


namespace GARVOLIX.TaskServer.TaskServerFacade.ArchiveSystemSettings
{
	/// <summary>
	/// Per-server archive recording settings entry point; every call is passed to the archive
	/// settings business logic.
	/// </summary>
	class ArchiveSettingsFacade : IArchiveSettingsFacade
	{
		private readonly IArchiveSettingsImp _archiveSettingsImp = IoCServiceServer.Instance.Get<IArchiveSettingsImp>();

		public MarshalArchiveSettings GetOrCreate(Guid configServerGuid)
		{
			return _archiveSettingsImp.GetOrCreate(configServerGuid);
		}

		public Guid Save(MarshalArchiveSettings settings)
		{
			return _archiveSettingsImp.Save(settings);
		}
	}
}
