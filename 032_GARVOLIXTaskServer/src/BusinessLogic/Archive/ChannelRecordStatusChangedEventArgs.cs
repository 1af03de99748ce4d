using System;

namespace GARVOLIX.TaskServer.BusinessLogic.Archive
{
	/// <summary>
	/// data о смене статуса.
	/// </summary>
	public class ChannelRecordStatusChangedEventArgs : EventArgs
	{
		#region Fields

		/// <summary>
		/// Идентификатор канала, по которому произошло изменение.
		/// </summary>
		private readonly Guid _channelGuid;

		/// <summary>
		/// Признак, ведется ли запись.
		/// </summary>
		private readonly bool _isRecorded;

		/// <summary>
		/// Идентификатор канала, по которому произошло изменение.
		/// </summary>
		public Guid ChannelGuid
		{
			// Both values are fixed in the constructor, so the arguments cannot be changed by any
			// of the handlers receiving them.
			get { return _channelGuid; }
		}

		/// <summary>
		/// Признак, ведется ли запись.
		/// </summary>
		public bool IsRecorded
		{
			get { return _isRecorded; }
		}

		#endregion

		#region Constructors

		/// <summary>
		/// Инициализирует новый экземпляр класса <see cref="ChannelRecordStatusChangedEventArgs"/>.
		/// </summary>
		/// <param name="channelGuid">Идентификатор канала.</param>
		/// <param name="isRecorded">Признак, ведется ли запись.</param>
		public ChannelRecordStatusChangedEventArgs(Guid channelGuid, bool isRecorded)
		{
			// A true value means recording on the channel has started, false that it has stopped.
			_channelGuid = channelGuid;
			_isRecorded = isRecorded;
		}

		#endregion
	}
}
