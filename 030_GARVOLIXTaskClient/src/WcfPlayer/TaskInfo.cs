/*
 * Holds one task's progress and identity as a view model that raises property-change
 * notifications, so views bound to it can refresh. Most setters compare against the stored value
 * and notify only on a real change. The counts and the percentage are stored independently.
 * Nothing here derives one from the other, so callers must keep them consistent.
 */
using System;
using GARVOLIX.MarshalObjects.Tasks;
using DevExpress.Xpf.Mvvm;

namespace GARVOLIX.TaskClient.WcfPlayer
{
	public class TaskInfo : ViewModelBase
	{
		TimeSpan _elapsedTime;
		string _task;
		string _operation;
		decimal _processedCount;
		decimal _totalCount;
		decimal _percentValue;
		string _server; 
		string _status;
		string _statusBizTask; 
		BizTask _bizTask;
		string _client;

		/// <summary>
		/// Type, Guid and the two dates below are plain auto-properties that raise no notification,
		/// so a bound view keeps showing the value it first read.
		/// </summary>
		public Type Type { get; set; }
		public Guid Guid { get; set; }
        public string Server
        {
            get { return _server; }
            set
            {
                // The static string.Equals copes with null on either side, so assigning null over
                // null raises nothing. It is ordinal and case-sensitive, so "Done" replacing
                // "done" does notify.
                if (!string.Equals(_server, value))
                {
                    _server = value;
                    RaisePropertyChanged("Server");
                }

            }
        }
        public TimeSpan ElapsedTime
        {
            get { return _elapsedTime; }
            set
            {
                if (_elapsedTime != value)
                {
                    _elapsedTime = value;
                    RaisePropertyChanged("ElapsedTime");
                }
            }
        }

        public string Task
        {
            get { return _task; }
            set
            {
                if (!string.Equals(_task, value))
                {
                    _task = value;
                    RaisePropertyChanged("Task");
                }
            }
        }

        public string Operation
        {
            get { return _operation; }
            set
            {
                if (!string.Equals(_operation, value))
                {
                    _operation = value;
                    RaisePropertyChanged("Operation");
                }
            }
        }

        public decimal ProcessedCount
        {
            get { return _processedCount; }
            set
            {
                if (_processedCount != value)
                {
					_processedCount = value;
					RaisePropertyChanged("ProcessedCount");
                }
            }
        }

        public decimal TotalCount
        {
            get { return _totalCount; }
            set
            {
				if (_totalCount != value)
				{
					_totalCount = value;
					RaisePropertyChanged("TotalCount");
				}
            }
        }

        /// <summary>
        /// Not computed from ProcessedCount and TotalCount. Updating ProcessedCount from 10 to 20
        /// leaves this value unchanged until the caller also sets it.
        /// </summary>
        public decimal PercentValue
        {
			get
			{
				return _percentValue;
			}
			set
			{
				if (_percentValue != value)
				{
					_percentValue = value;
					RaisePropertyChanged("PercentValue");
				}
			}
        }

		public DateTime StartTime { get; set; }

		public DateTime CreateDate { get; set; }

        public string Status
        {
            get { return _status; }
            set
            {
                if (!string.Equals(_status, value))
                {
                    _status = value;
                    RaisePropertyChanged("Status");
                }
            }
        }

		/// <summary>
		/// Stored in _statusBizTask and kept separate from Status; the notified name is the
		/// property name, which bindings rely on.
		/// </summary>
		public string BizTaskStatus
        {
            get { return _statusBizTask; }
            set
            {
                if (!string.Equals(_statusBizTask, value))
                {
                    _statusBizTask = value;
                    RaisePropertyChanged("BizTaskStatus");
                }
            }
        }

        /// <summary>
        /// Unlike the other setters, this one notifies on every assignment, even of the same
        /// reference, so reassigning the same object makes bound views re-read it.
        /// </summary>
        public BizTask BizTask
        {
            get { return _bizTask; }
            set
            {
				_bizTask = value;
				RaisePropertyChanged("BizTask");
            }
        }

		public string Client
		{
			get { return _client; }
			set
			{
				if (!string.Equals(_client, value))
				{
					_client = value;
					RaisePropertyChanged("Client");
				}
			}
		}

    }
}
