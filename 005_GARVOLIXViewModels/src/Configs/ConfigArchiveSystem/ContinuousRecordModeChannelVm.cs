/*
 * View model for one channel's continuous recording choice. It holds a selected record mode and
 * schedule and compares them with the channel's stored record mode and with the schedule passed in
 * at construction. IsScheduleChanged and IsRecordModeChanged feed both IsRestartRecording and
 * IsEdit, which give the same answer. ApplyChanges marks the channel edited, moves the schedule
 * baseline to the current choice and pushes mode and schedule to the channel.
 */
using System;
using DevExpress.Xpf.Mvvm;
using GARVOLIX.Client;
using GARVOLIX.Client.ArchiveSystemSettings;
using GARVOLIX.Client.Device;
using GARVOLIX.Client.Schedule;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.TaskClient.Core;
using GARVOLIX.ViewModels.Configs.ConfigArchiveSystem.Interfaces;

namespace GARVOLIX.ViewModels.Configs.ConfigArchiveSystem
{
	public class ContinuousRecordModeChannelVm : ViewModelBase, IContinuousRecordModeChannelVm
	{
		/// <summary>
		/// Baseline Guid for IsScheduleChanged; it is Guid.Empty when no schedule was given.
		/// </summary>
		private Guid _initScheduleGuid;

		private readonly clSchedule _defaultSchedule = clSchedule.GetByGuid(ClientParameters.DefaultSchedule);

		private clChannel _channel;

		private clSchedule _selectedSchedule;

		private RecordMode _selectedRecordMode;

		private bool _isRecordFolderDefined;

		public bool IsRestartRecording
		{
			get { return IsScheduleChanged || IsRecordModeChanged; }
		}

		private bool IsScheduleChanged
		{
		    // Counts only in Schedule mode. Example: constructed with a null schedule, the
		    // baseline is Guid.Empty while SelectedSchedule falls back to the default schedule, so
		    // choosing Schedule mode reports a change whenever the default schedule exists.
		    get { return SelectedRecordMode == RecordMode.Schedule && SelectedSchedule != null && (SelectedSchedule.Guid != _initScheduleGuid); }
		}

		private bool IsRecordModeChanged
		{
			get { return _channel != null && _channel.RecordSettings.RecordMode != SelectedRecordMode; }
		}

		public ContinuousRecordModeChannelVm(clChannel channel, clRecordFolder folder, clSchedule schedule)
		{
			_channel = channel;
			_isRecordFolderDefined = folder != null;
			// Copying the channel's mode keeps IsRecordModeChanged false until the user picks
			// another mode; channel must be non-null here.
			SelectedRecordMode = channel.RecordSettings.RecordMode;
			SelectedSchedule = schedule;
			_initScheduleGuid = schedule != null ? schedule.Guid : Guid.Empty;
		}

		public clChannel Channel
		{
			get { return _channel; }
			private set { _channel = value; }
		}

		public bool IsRecordFolderDefined
		{
			get { return _isRecordFolderDefined; }
			set
			{
				_isRecordFolderDefined = value;
				RaisePropertyChanged("IsRecordFolderDefined");
			}
		}

		public clSchedule SelectedSchedule
		{
			// A null selection reads as the default schedule, so callers see null only when that
			// is also missing.
			get { return _selectedSchedule ?? _defaultSchedule; }
			set
			{
				_selectedSchedule = value;
				RaisePropertyChanged("SelectedSchedule");
			}
		}

		public bool IsEdit
		{
			get { return IsScheduleChanged || IsRecordModeChanged; }
		}

		public RecordMode SelectedRecordMode
		{
			get { return _selectedRecordMode; }
			set
			{
				_selectedRecordMode = value;
				RaisePropertyChanged("SelectedRecordMode");
			}
		}

		public void ApplyRecordStreamChanges()
		{
			_channel.SetEdited();
		}

		public void ApplyChanges()
		{
			ApplyRecordStreamChanges();
			// Resetting the baseline before the push makes IsScheduleChanged false for the
			// schedule just applied.
			_initScheduleGuid = SelectedSchedule.Guid;
			_channel.ChangeScheduleAndRecordSettings(null, null, SelectedRecordMode, SelectedSchedule);
		}
	}
}
