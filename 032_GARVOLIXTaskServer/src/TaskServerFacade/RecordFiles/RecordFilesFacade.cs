/*
 * Passes queries about a channel's recorded files straight to an IRecordFilesImp, which is
 * resolved once when the facade is constructed. The queries return a list of files, a count of
 * files or the bytes of a snapshot image.
 */
using System;
using System.Collections.Generic;
using GARVOLIX.MarshalObjects.Marshal.Archive;
using GARVOLIX.TaskServer.BusinessLogic.RecordFiles.Interfaces;
using GARVOLIX.TaskServer.Interface.Interfaces;

namespace GARVOLIX.TaskServer.TaskServerFacade.RecordFiles
{
	public class RecordFilesFacade : IRecordFilesFacade
	{
		private readonly IRecordFilesImp _recFileImp = IoCServiceServer.Instance.Get<IRecordFilesImp>();
		/// <summary>
		/// The from and till bounds reach the implementation unchanged, and nothing here checks
		/// that from comes before till.
		/// </summary>
		public IList<MarshalRecordFile> GetRecordFilesInInterval(Guid channel, DateTime from, DateTime till)
		{
			return _recFileImp.GetRecordFilesInInterval(channel, from, till);
		}

		public int GetRecordFilesNumberInInterval(Guid channel, DateTime from, DateTime till)
		{
			return _recFileImp.GetRecordFilesNumberInInterval(channel, from, till);
		}

		public byte[] GetReordFileSnapshot(Guid channel, DateTime timeStamp, int width, int height)
		{
			return _recFileImp.GetReordFileSnapshot(channel, timeStamp, width, height);
		}
	}
}
