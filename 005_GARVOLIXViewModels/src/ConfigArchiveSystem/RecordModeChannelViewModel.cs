/*
 * Wraps one channel's recording settings for editing. The constructor copies the stream type,
 * packet size (converted from bytes to megabytes), record mode and schedule from the channel into
 * bindable properties, and ApplyChanges writes them back, converting the size to bytes again. The
 * private change flags compare the current values with the channel's stored settings, or with the
 * schedule Guid captured at construction, so IsEdit and IsRestartRecording can be read before
 * applying. Each packet size assignment is clamped through CorrectRecordingPacketSize, and setting
 * the record mode also sets or clears the schedule.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using DevExpress.Xpf.Mvvm;
using GARVOLIX.Client.ArchiveSystemSettings;
using GARVOLIX.Client.Device;
using GARVOLIX.Client.Schedule;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.TaskClient.Core;
using GARVOLIX.ViewModels.ConfigArchiveSystem.Interfaces;

namespace GARVOLIX.ViewModels.ConfigArchiveSystem
{
	public class RecordModeChannelViewModel : ViewModelBase, IRecordModeChannelViewModel
	{
		#region Private fields

		/// <summary>
		/// Guid of the schedule passed to the constructor, or Guid.Empty when none was given;
		/// ApplyChanges does not update it, so IsScheduleChanged keeps comparing against the
		/// initial schedule.
		/// </summary>
		private readonly Guid _initScheduleGuid;
		/// <summary>
		/// Packet size in megabytes as of construction or the last ApplyChanges; IsRestartRecording
		/// uses it to tell a smaller size from a larger one.
		/// </summary>
		private long _prevRecordingPacketSize;
		private clChannel _channel;
		private string _recordFolderPath;
		private StreamTypeViewModel _recordableStream;
		private clSchedule _selectedSchedule;
		private RecordMode _selectedRecordMode;
		private long _recordingPacketSize;

		#endregion Private fields

		#region Constructors

		public RecordModeChannelViewModel(clChannel channel, clRecordFolder folder, clSchedule schedule)
		{
			_channel = channel;
			_recordFolderPath = folder != null ? folder.Path : "";

			AvaliableStreamTypes = new ObservableCollection<StreamTypeViewModel>();

			// Each stream type except JpgSnapshot is offered, and IsAvaliable marks whether the
			// channel actually has a stream of that type.
			foreach (MarshalStreamTypes st in Enum.GetValues(typeof(MarshalStreamTypes)))
			{
				if (st == MarshalStreamTypes.JpgSnapshot)
					continue;
				AvaliableStreamTypes.Add(new StreamTypeViewModel(st, _channel.Streams.Any(s => s.Type == st)));
			}

			// Stays null when the stored RecordStreamType matches no listed entry, for example
			// JpgSnapshot.
			RecordableStream =
				AvaliableStreamTypes.FirstOrDefault(
					x => x.StreamType == (MarshalStreamTypes) _channel.RecordSettings.RecordStreamType);
			// The stored size is in bytes; integer division truncates, and the setter then clamps,
			// so a stored 0 becomes the default size.
			RecordingPacketSize = channel.RecordSettings.RecordingPacketSize / ClientParameters.Megabyte;
			_prevRecordingPacketSize = RecordingPacketSize;
			// The mode setter may pick the first known schedule for Schedule mode, but the next
			// line then replaces it with the passed schedule, even when that is null.
			SelectedRecordMode = channel.RecordSettings.RecordMode;
			SelectedSchedule = schedule;
			_initScheduleGuid = schedule != null ? schedule.Guid : Guid.Empty;
		}

		#endregion Constructors

		#region Public properties

		public bool IsRestartRecording
		{
			get
			{
				// A changed packet size forces a restart only when it shrank below the last
				// applied size; any stream, schedule or mode change forces one regardless.
				return ((IsRecordingPacketSizeChanged && RecordingPacketSize < _prevRecordingPacketSize)
				        || IsRecordableStreamChanged || IsScheduleChanged) || IsRecordModeChanged;
			}
		}

		public bool IsEdit
		{
			get { return IsRecordingPacketSizeChanged || IsRecordableStreamChanged || IsScheduleChanged
						|| IsRecordModeChanged; }
		}

		public clChannel Channel
		{
			get { return _channel; }
			private set { _channel = value; }
		}

		public ObservableCollection<StreamTypeViewModel> AvaliableStreamTypes { get; set; }

		public StreamTypeViewModel RecordableStream
		{
			get { return _recordableStream; }
			set
			{
				_recordableStream = value;
				RaisePropertyChanged("RecordableStream");
			}
		}

		public string RecordFolderPath
		{
			get { return _recordFolderPath; }
			set
			{
				_recordFolderPath = value;
				RaisePropertyChanged("RecordFolderPath");
			}
		}

		public clSchedule SelectedSchedule
		{
			get { return _selectedSchedule; }
			set
			{
				_selectedSchedule = value;
				RaisePropertyChanged("SelectedSchedule");
			}
		}

		public long RecordingPacketSize
		{
			get { return _recordingPacketSize; }
			set
			{
				_recordingPacketSize = ValidateRecordingPacketSize(value);
				RaisePropertyChanged("RecordingPacketSize");
			}
		}

		public RecordMode SelectedRecordMode
		{
			get { return _selectedRecordMode; }
			set
			{
				_selectedRecordMode = value;
				// Non-schedule modes drop the schedule; switching to Schedule keeps the current
				// one or falls back to the first of clSchedule.GetAll(), which is null when none
				// exist.
				if (value != RecordMode.Schedule)
					SelectedSchedule = null;
				else if (SelectedSchedule == null)
					SelectedSchedule = clSchedule.GetAll().FirstOrDefault();

				RaisePropertyChanged("SelectedRecordMode");
				RaisePropertyChanged("SelectedSchedule");
			}
		}

		#endregion Public properties

		#region Private properties

		private bool IsRecordingPacketSizeChanged
		{
			// Compares against the channel's stored value, which ApplyChanges overwrites, so the
			// flag clears after applying.
			get { return RecordingPacketSize != _channel.RecordSettings.RecordingPacketSize / ClientParameters.Megabyte; }
		}

		private bool IsRecordableStreamChanged
		{
			// Dereferences _recordableStream, so a stream must be selected before IsEdit or
			// IsRestartRecording is read.
			get { return (int) _recordableStream.StreamType != _channel.RecordSettings.RecordStreamType; }
		}

		private bool IsScheduleChanged
		{
			get
			{
				// Leaving Schedule mode is not counted here; IsRecordModeChanged covers that case.
				return SelectedRecordMode == RecordMode.Schedule && SelectedSchedule != null &&
				       SelectedSchedule.Guid != _initScheduleGuid;
			}
		}

		private bool IsRecordModeChanged
		{
			get { return _channel != null && _channel.RecordSettings.RecordMode != SelectedRecordMode; }
		}

		#endregion Private properties

		#region Private methods

		/// <summary>
		/// Marks the channel edited first, then writes every setting back; RecordableStream must be
		/// non-null.
		/// </summary>
		public void ApplyChanges()
		{
			ApplyRecordStreamChanges();
			_channel.RecordSettings.RecordStreamType = (int) RecordableStream.StreamType;
			_channel.RecordSettings.RecordMode = SelectedRecordMode;
			_channel.RecordSettings.RecordingPacketSize = RecordingPacketSize * ClientParameters.Megabyte;

			if (SelectedRecordMode == RecordMode.Schedule && SelectedSchedule != null)
				_channel.ScheduleGuid = SelectedSchedule.Guid;
			else
				_channel.ScheduleGuid = Guid.Empty;

			_prevRecordingPacketSize = RecordingPacketSize;
			RaisePropertiesChanged("IsRecordableStreamChanged");
		}

		public void ApplyRecordStreamChanges()
		{
			_channel.SetEdited();
		}

		/// <summary>
		/// Selects this model's own entry of the same type, so the bound list and selection share
		/// one instance; an unknown type changes nothing and does not mark the channel edited.
		/// </summary>
		public void ApplyRecordStreamChanges(StreamTypeViewModel stream)
		{
			var s = AvaliableStreamTypes.FirstOrDefault(x => x.StreamType == stream.StreamType);
			if (s != null)
			{
				RecordableStream = s;
				ApplyRecordStreamChanges();
			}
		}

		private long ValidateRecordingPacketSize(long value)
		{
			// Converts to bytes so the limits can be checked in bytes, then back to megabytes.
			value = CorrectRecordingPacketSize(value*ClientParameters.Megabyte);
			return value/ClientParameters.Megabyte;
		}

		private long CorrectRecordingPacketSize(long recordingPacketSize)
		{
			// Zero maps to the default size rather than the minimum; negative values fall through
			// to the minimum check.
			if (recordingPacketSize == 0) return ClientParameters.RecordMode_Channel_DefaultPackageSize*ClientParameters.Megabyte;
			if (recordingPacketSize < ClientParameters.RecordMode_Channel_MinPackageSize*ClientParameters.Megabyte)
				return ClientParameters.RecordMode_Channel_MinPackageSize*ClientParameters.Megabyte;
			if (recordingPacketSize > ClientParameters.RecordMode_Channel_MaxPackageSize*ClientParameters.Megabyte)
				return ClientParameters.RecordMode_Channel_MaxPackageSize*ClientParameters.Megabyte;
			return recordingPacketSize;

		}

		#endregion Private methods
	}
}
