/*
 * Reads and saves stream settings through an IStreamsSettingsImp that is resolved once at
 * construction. It can save the whole MarshalStreamsSettings, or store the main-stream flag, the
 * additional-stream flag or the open-cell count on its own.
 */
using System;
using GARVOLIX.MarshalObjects.Marshal.ArchiveSystemSettings;
using GARVOLIX.TaskServer.BusinessLogic.ConfigClient.Interfaces;
using GARVOLIX.TaskServer.Interface.Interfaces;


namespace GARVOLIX.TaskServer.TaskServerFacade.StreamsSettings
{
	public class StreamsSettingsFacade : IStreamsSettingsFacade
	{
		private readonly IStreamsSettingsImp _streamsSettingsImp = IoCServiceServer.Instance.Get<IStreamsSettingsImp>();

		public MarshalStreamsSettings Get()
		{
			return _streamsSettingsImp.Get();
		}

		public Guid Save(MarshalStreamsSettings settings)
		{
			return _streamsSettingsImp.Save(settings);
		}

		public void SaveSelectMainStream(bool flag)
		{
			_streamsSettingsImp.SaveSelectMainStream(flag);
		}

		public void SaveSelectAdditionalStream(bool flag)
		{
			_streamsSettingsImp.SaveSelectAdditionalStream(flag);
		}

		/// <summary>
		/// The count is passed on with no range check here, so a zero or negative value reaches the
		/// implementation.
		/// </summary>
		public void SaveNumberOpenCells(int count)
		{
			_streamsSettingsImp.SaveNumberOpenCells(count);
		}
	}
}
