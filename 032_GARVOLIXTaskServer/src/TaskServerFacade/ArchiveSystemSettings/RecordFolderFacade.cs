/*
 * Passes every record folder call unchanged to IRecordFolderImp: saving, reserving, default
 * folders, channel assignment, per-server lists and access checks. The class has no access
 * modifier, so it is internal and visible only inside its assembly.
 */
using System;
using System.Collections.Generic;
using GARVOLIX.MarshalObjects.Marshal.ArchiveSystemSettings;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.TaskServer.BusinessLogic.ArchiveSystemSettings.Interfaces;
using GARVOLIX.TaskServer.Interface.Interfaces;


namespace GARVOLIX.TaskServer.TaskServerFacade.ArchiveSystemSettings
{
	/// <summary>
	/// Record folders entry point; every call is passed to the record folder business logic.
	/// </summary>
	class RecordFolderFacade : IRecordFolderFacade
	{
		/// <summary>
		/// Resolved once per facade instance in the field initialiser and reused by all methods.
		/// </summary>
		private readonly IRecordFolderImp _recordFolderImp = IoCServiceServer.Instance.Get<IRecordFolderImp>();

		public Guid Save(MarshalRecordFolder mRecordFolder)
		{
			return _recordFolderImp.Save(mRecordFolder);
		}

		public MarshalRecordFolder GetRecordFolder(Guid channelGuid)
		{
			return _recordFolderImp.GetRecordFolder(channelGuid);
		}

		public bool IsFolderRecording(List<Guid> guidChannels)
		{
			return _recordFolderImp.IsFolderRecording(guidChannels);
		}

		/// <summary>
		/// Returns nothing, so any result of reserving can only be seen through the business
		/// logic's own state.
		/// </summary>
		public void Reserve(MarshalRecordFolder folder)
		{
			_recordFolderImp.Reserve(folder);
		}

		public IEnumerable<Guid> GetChannelsGuids(MarshalRecordFolder folder)
		{
			return _recordFolderImp.GetChannelsGuids(folder);
		}

		public void SetChannelToRecordFolder(MarshalChannel mChannel, Guid mFolderGuid)
		{
			_recordFolderImp.SetChannelToRecordFolder(mChannel, mFolderGuid);
		}

		public MarshalRecordFolder GetDefaultRecordFolder()
		{
			return _recordFolderImp.GetDefaultRecordFolder();
		}

		public Guid? GetDefaultRecordFolderGuid()
		{
			return _recordFolderImp.GetDefaultRecordFolderGuid();
		}

		public List<MarshalRecordFolder> GetAll()
		{
			return _recordFolderImp.GetAll();
		}

		public List<MarshalRecordFolder> GetAllByServer(Guid serverGuid)
		{
			return _recordFolderImp.GetAllByServer(serverGuid);
		}

		public MarshalCanCreateFolder CanCreate(MarshalRecordFolder mRecordFolder)
		{
			return _recordFolderImp.CanCreate(mRecordFolder);
		}

		/// <summary>
		/// The path text is forwarded as given; how it is checked is decided by the business logic.
		/// </summary>
		public bool CheckAccessible(string path)
		{
			return _recordFolderImp.CheckAccessible(path);
		}
	}
}
