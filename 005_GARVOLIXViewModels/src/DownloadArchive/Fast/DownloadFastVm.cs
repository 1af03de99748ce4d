/*
 * Backs an export form for one channel. UpdateProperties centres a Start–End window on a base time
 * by a configured offset and builds a title and a default file name from the device, the channel
 * and the two times. Editing the date or time fields rebuilds Start or End and rewrites the date
 * stamps inside the current name through UpdateFilename. StartExportCommand hands one fragment,
 * the chosen folder and the name to the IDownloadArhive given earlier, then raises
 * OnFastExportStarted. Export is enabled only after ValidateFilename accepts the name, with a
 * folder set and Start before End.
 */
namespace GARVOLIX.ViewModels.DownloadArchive.Fast
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Text.RegularExpressions;
    using System.Windows;
    using GARVOLIX.Client.Device;
    using GARVOLIX.MarshalObjects.Marshal.Export;
    using GARVOLIX.MarshalObjects.Validator;
    using GARVOLIX.TaskClient.Core;
    using GARVOLIX.TaskClient.Tasks;
    using GARVOLIX.ViewModels.Helpers;
    using DevExpress.Xpf.Editors;
    using DevExpress.Xpf.Mvvm;

    public class DownloadFastVm : ViewModelBase, IDownloadFastVm
    {
        private const string _fnDateFormat = "dd.MM.yyyy_HH-mm-ss";
        /// <summary>
        /// Loosely matches a stamp shaped like _fnDateFormat output, or a bare @, which
        /// UpdateFilename replaces too. In a stamp the dot matches any character, the year has 2 to
        /// 4 digits and each time part has 1 or 2.
        /// </summary>
        private static readonly Regex datePartRegex = new Regex(@"([0123]\d.[01]\d.\d{2,4}_\d{1,2}-\d{1,2}-\d{1,2}|@)");
        /// <summary>
        /// Half-width of the export window; with an offset of 30 seconds, a base time of 12:00:00
        /// gives 11:59:30 to 12:00:30.
        /// </summary>
        private readonly TimeSpan _baseOffset = TimeSpan.FromSeconds(ClientParameters.FastExportBaseOffset);

	    private DateTime _startDate;
        private DateTime _startTimeOfDay;
        private DateTime _endDate;
        private DateTime _endTimeOfDay;
        private string _exportPath;
        private string _fileName;
        private string _title;

        private DateTime _start;
        private DateTime _end;
        private IDownloadArhive _downloadArhive;
        private string _deviceFnName;
        private string _channelFnName;

        private clChannel _selectedChannel = null;
        
		public DownloadFastVm()
		{
			// A stored folder that no longer exists is cleared here and in the saved setting,
			// which keeps export disabled until a folder is picked.
			ExportPath = ClientParameters.FastExportFolder;
			if (!Directory.Exists(ExportPath))
			{
				ExportPath = string.Empty;
				ClientParameters.SetFastExportFolder(ExportPath);
			}
		}

        #region VM Properties

        public DateTime StartDate
	    {
			get { return _startDate; }
	        set
	        {
				_startDate = value;
				// Rebuilds _start from the new date and the stored time's hours, minutes and
				// seconds, so milliseconds are dropped; the other date and time setters work the
				// same way for their bound.
				_start = DateTimeHelper.NewDate(_startDate.Date, new TimeSpan(_startTimeOfDay.Hour, _startTimeOfDay.Minute, _startTimeOfDay.Second));				
				RaisePropertyChanged("StartDate");
                UpdateFilename();
            }
	    }

		public DateTime StartTimeOfDay
	    {
			get { return _startTimeOfDay; }
	        set
	        {
	            _startTimeOfDay = value;				
				_start = DateTimeHelper.NewDate(_startDate.Date, new TimeSpan(_startTimeOfDay.Hour, _startTimeOfDay.Minute, _startTimeOfDay.Second));
				RaisePropertyChanged("StartTimeOfDay");
                UpdateFilename();
			}
	    }

		public DateTime EndDate
	    {
			get { return _endDate; }
	        set
	        {
				_endDate = value;
				_end = DateTimeHelper.NewDate(_endDate.Date, new TimeSpan(_endTimeOfDay.Hour, _endTimeOfDay.Minute, _endTimeOfDay.Second));				
				RaisePropertyChanged("EndDate");
                UpdateFilename();
			}
		}

		public DateTime EndTimeOfDay
	    {
			get { return _endTimeOfDay; }
	        set
	        {
	            _endTimeOfDay = value;
				_end = DateTimeHelper.NewDate(_endDate.Date, new TimeSpan(_endTimeOfDay.Hour, _endTimeOfDay.Minute, _endTimeOfDay.Second));				
				RaisePropertyChanged("EndTimeOfDay");
                UpdateFilename();
            }
	    }

        public string ExportPath
        {
            get { return _exportPath; }
            set
            {
                _exportPath = value;
                RaisePropertyChanged("ExportPath");
            }
        }

        public string FileName
        {
            get { return _fileName; }
            set
            {
				// A blank name is replaced with the generated default instead of being stored.
				if (string.IsNullOrWhiteSpace(value))
				{
					_fileName = ComposeFilename();
				}
	            else
	            {
		            _fileName = value;
	            }
				RaisePropertyChanged("FileName");
            }
        }

        public string Title
        {
            get { return _title; }
            set
            {
                _title = value;
                RaisePropertyChanged("Title");
            }
        }

        /// <summary>
        /// Used by UpdateProperties: fills both public fields from one value and raises their
        /// change notifications directly, without running the public setters.
        /// </summary>
        private DateTime Start
        {
            get { return _start; }
            set
            {
                _start = DateTimeHelper.DayClearMilliseconds(value);
                _startTimeOfDay = _start;
                _startDate = _start.Date;
                RaisePropertiesChanged("StartDate", "StartTimeOfDay");
                UpdateFilename();
            }
        }

        private DateTime End
        {
            get { return _end; }
            set
            {
                _end = DateTimeHelper.DayClearMilliseconds(value);
                _endTimeOfDay = _end;
                _endDate = _end.Date;
                RaisePropertiesChanged("EndDate", "EndTimeOfDay");
                UpdateFilename();
            }
        }

        #endregion

        /// <summary>
        /// Throws for a null archive; channel is used without a check. Start and End are set first,
        /// and their setters rewrite the stamps in the old file name; the final FileName assignment
        /// replaces that name with a freshly composed one.
        /// </summary>
        public void UpdateProperties(IDownloadArhive archive, clChannel channel, DateTime baseTime)
        {
            if (archive == null)
            {
                throw new ArgumentNullException("archive");
            }
			
            lock (this)
            {
                _downloadArhive = archive;

                Start = baseTime.Subtract(_baseOffset);
                End = baseTime.Add(_baseOffset);

                _selectedChannel = channel;

				_deviceFnName = FilenameHelper.PrepareForFilename(channel.CoupledDevice.Name, '-');
				_channelFnName = FilenameHelper.PrepareForFilename(channel.Name, '-');

				Title = string.Format(Resources.DownloadFast_WindowTitle, channel.CoupledDevice.Name, channel.Name);
                FileName = ComposeFilename();
            }
        }

        private string ComposeFilename()
        {
            // Produces device_channel_start_end with both times in _fnDateFormat, giving the two
            // stamps UpdateFilename later looks for.
            return string.Format("{0}_{1}_{2:" + _fnDateFormat + "}_{3:" + _fnDateFormat + "}", _deviceFnName, _channelFnName, Start, End);
        }

        /// <summary>
        /// Keeps an edited name in step with Start and End. A single match becomes the Start stamp.
        /// With two or more, the first becomes Start, then the string is matched again because the
        /// replacement can change its length and shift later positions, and the second becomes End.
        /// Matches past the second, and names with none, are left as they are.
        /// </summary>
        private void UpdateFilename()
        {
            string filename = FileName;
            if (string.IsNullOrEmpty(filename))
            {
                return;
            }

            var matchCollection = datePartRegex.Matches(filename);
            if (matchCollection.Count == 1)
            {
                filename = filename.Remove(matchCollection[0].Index, matchCollection[0].Length);
                filename = filename.Insert(matchCollection[0].Index, Start.ToString(_fnDateFormat));
            }
            else if (matchCollection.Count > 1)
            {
                filename = filename.Remove(matchCollection[0].Index, matchCollection[0].Length);
                filename = filename.Insert(matchCollection[0].Index, Start.ToString(_fnDateFormat));

                matchCollection = datePartRegex.Matches(filename);

                filename = filename.Remove(matchCollection[1].Index, matchCollection[1].Length);
                filename = filename.Insert(matchCollection[1].Index, End.ToString(_fnDateFormat));
            }

            FileName = filename;
        }

        #region Commands

		private DelegateCommand _startExportCommand;

		public DelegateCommand StartExportCommand
		{
			get
			{
				return _startExportCommand ??
						(_startExportCommand = new DelegateCommand(StartExportInternal, CanStartExport));
			}
		}

        private void StartExportInternal()
        {
            if (_downloadArhive == null)
            {
                return;
            }

            lock (this)
            {
                // One fragment: the start day, the start time of day, and the span from that day's
                // midnight to End; same-day 11:59:30 to 12:00:30 gives a span of 12:00:30.
                var fragments = new List<MarshalPackFragment>
				    {
					    new MarshalPackFragment(Start.Date, Start.TimeOfDay, End - Start.Date)
				    };

			    var archiveInfo = new DownloadArhiveInfoByFragment(
					    fragments, ExportPath, true,
                        new List<clChannel> { _selectedChannel },
					    MarshalExportArchiveMode.OneFile, FileName.Trim());

			    _downloadArhive.Start(archiveInfo);
            }
			
            // Raised outside the lock, after Start has been called on the archive.
            if (OnFastExportStarted != null)
            {
                OnFastExportStarted(this, EventArgs.Empty);
            }
        }

        public event EventHandler OnFastExportStarted;

		private bool CanStartExport()
        {
            // _isFilenameCorrect starts false and is set only by ValidateFilename, so the command
            // stays disabled until validation has run.
            return _isFilenameCorrect
                   && !string.IsNullOrWhiteSpace(ExportPath)
                   && Start < End;
        }

        private DelegateCommand _openFolderDialogCommand;

		public DelegateCommand OpenFolderDialogCommand
		{
			get
			{
				return _openFolderDialogCommand ?? 
						(_openFolderDialogCommand = new DelegateCommand(OpenFolderDialog));
			}
		}

        /// <summary>
        /// Does nothing on cancel. A missing folder is created; if creating or saving fails for any
        /// reason, ExportPath falls back to the stored setting.
        /// </summary>
        private void OpenFolderDialog()
        {
            FolderBrowserResultForm result = FolderBrowserTask.RunTask();
            if (result.DialogResultForm == DialogResultForm.Cancel)
            {
                return;
            }

            string exportPath = result.SelectedPath;
            try
            {
                if (!Directory.Exists(exportPath))
                {
                    Directory.CreateDirectory(exportPath);
                }

				ExportPath = exportPath;
				ClientParameters.SetFastExportFolder(exportPath);
            }
            catch (Exception)
            {
				ExportPath = ClientParameters.FastExportFolder;
            }
        }

		private bool _isFilenameCorrect;

        private DelegateCommand<ValidationEventArgs> _validateFilenameCommand;
        public DelegateCommand<ValidationEventArgs> ValidateFilenameCommand
        {
            get
            {
                return _validateFilenameCommand ??
                          (_validateFilenameCommand = new DelegateCommand<ValidationEventArgs>(ValidateFilename));
            }
        }

        private void ValidateFilename(ValidationEventArgs e)
        {
            // A null value only marks the name incorrect, without flagging an error on the editor.
            if (e.Value == null)
            {
                _isFilenameCorrect = false;
                return;
            }

            string filename = e.Value.ToString();
            _isFilenameCorrect = FilenameHelper.IsValidForFilename(filename);
            
            // A blank name disables export but is not flagged, since the FileName setter replaces
            // it with the default.
            if (_isFilenameCorrect || string.IsNullOrWhiteSpace(filename))
            {
                return;
            }

            e.IsValid = false;
            e.ErrorContent = filename == string.Empty ? Resources.ValidationErrorNotEmpty : Resources.ValidationErrorPattern;
        }

        #endregion

        /// <summary>
        /// Rejects a period whose start is not strictly before its stop.
        /// </summary>
        public static ValidationResult ValidatePeriod(TimeSpan startTime, TimeSpan stopTime)
        {
	        if (startTime >= stopTime)
	        {
		        return new ValidationResult(ResourceValidate.ScheduleInterval_StartGreaterStop);
	        }
			return new ValidationResult();
        }

		public string ExportFormat { get { return ClientParameters.ExportFileExtension; } }
    }
}
