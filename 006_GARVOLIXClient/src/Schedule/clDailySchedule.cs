/*
 * Client-side model of one day's schedule. It holds that day's intervals and tracks created,
 * edited and deleted flags so changes can be sent back as a MarshalDailySchedule. It is built from
 * a marshal object, changed through Add, Remove, RemoveAll and CopyDailyScheduleFields, and
 * converted back by CreateMarshal. SetSavedOK then clears the flags on it and each interval.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using GARVOLIX.MarshalObjects.Marshal.Schedule;


namespace GARVOLIX.Client.Schedule
{
	public class clDailySchedule : clObject
	{
		#region variables
		private bool _isEdited;
		#endregion

		#region properties
		public Guid ScheduleGuid { get; set; }
		public int DayType { get; set; }
		public clSchedule Schedule { get; set; }
		private ObservableCollection<clScheduleInterval> _intervals = new ObservableCollection<clScheduleInterval>();
		public ObservableCollection<clScheduleInterval> Intervals
		{
			get { return _intervals; }
			set { _intervals = value; }
		}

		public override bool IsEdited
		{
			// Counts as edited if its own flag is set or any interval is edited, so setting this
			// to false still reads true while an interval stays edited.
			get { return _isEdited || Intervals.Any(ds => ds.IsEdited); }
			set { _isEdited = value; }
		}
		#endregion

		#region constructors
		public clDailySchedule()
		{

		}

		public clDailySchedule(MarshalDailySchedule dailySchedule)
		{
			Guid = dailySchedule.Guid;
			IsCreated = dailySchedule.IsCreated;
			IsEdited = dailySchedule.IsEdited;
			IsDeleted = dailySchedule.IsDeleted;

			DayType = dailySchedule.DayType;
			ScheduleGuid = dailySchedule.ScheduleGuid;
			Schedule = new clSchedule(dailySchedule.Schedule);
			Intervals = new ObservableCollection<clScheduleInterval>();
			foreach (var interval in dailySchedule.Intervals)
			{
				Intervals.Add(new clScheduleInterval(interval));
			}

			// The flags copied above include IsEdited, but this clears the object's own edited
			// flag; interval flags keep whatever their constructor set.
			ResetEdited();
		}
		#endregion

		#region public functions

		public MarshalDailySchedule CreateMarshal()
		{
			var marshal = new MarshalDailySchedule()
			{
				IsCreated = IsCreated,
				IsEdited = IsEdited,
				IsDeleted = IsDeleted,

				Guid = Guid,
				DayType = DayType,
				ScheduleGuid = ScheduleGuid,
				Intervals = new ObservableCollection<MarshalScheduleInterval>()
			};

			foreach (var interval in _intervals)
			{
				marshal.Intervals.Add(interval.CreateMarshal());
			}

			return marshal;
		}

		public clScheduleInterval Add()
		{
			var newInterval = clScheduleInterval.Create();
			newInterval.DailyScheduleGuid = Guid;

			Intervals.Add(newInterval);
			SetEdited();

			return newInterval;
		}		

		public void Remove(clScheduleInterval interval)
		{
			// An interval not yet saved is simply dropped from the collection; a saved one stays,
			// with created and edited cleared, so it reports only its deletion.
			if (interval.IsCreated)
			{
				Intervals.Remove(interval);
			}
			else
			{				
				interval.ResetCreated();				
				interval.ResetEdited();				
				interval.SetDeleted();
			}

			SetEdited();
		}

		public void RemoveAll()
		{
			// The snapshot list is needed because removing items while enumerating the collection
			// itself would throw.
			var intervalsToRemoveFromCollection = Intervals.Where(inter => inter.IsCreated).ToList();

			foreach (var interval in intervalsToRemoveFromCollection)
			{
				Intervals.Remove(interval);
			}

			foreach (var interval in Intervals)
			{
				interval.SetDeleted();
			}

			SetEdited();
		}

		

		public void CopyDailyScheduleFields(clDailySchedule sourceDailySchedule)
		{
			// Without this check, Clear would empty the source's own intervals before they were
			// copied.
			if (Guid == sourceDailySchedule.Guid) return; //already the same object

			Intervals.Clear();
			
			foreach (var sourceInterval in sourceDailySchedule.Intervals.Where(inter => !inter.IsDeleted).ToList())
			{
				var newInterval = new clScheduleInterval
				{
					IsCreated = true,
					Guid = System.Guid.NewGuid(),
					DailyScheduleGuid = Guid,
					StartTime = sourceInterval.StartTime,
					StopTime = sourceInterval.StopTime
				};
				Intervals.Add(newInterval);
				// Runs only inside the loop, so a source with no non-deleted intervals leaves the
				// edited flag unchanged.
				SetEdited();
			}
		}

		#region overriding base functions
		public override void SetEdited()
		{
			_isEdited = true;
		}

		public override void ResetEdited()
		{
			_isEdited = false;
		}

		public override void SetDeleted()
		{
			// The edited flag and each interval's edited flag are cleared, so only the deletion is
			// reported.
			_isEdited = false;
			IsDeleted = true;
			foreach (var interval in Intervals)
			{
				interval.ResetEdited();
				interval.SetDeleted();
			}
		}

		public override void SetSavedOK()
		{
			base.SetSavedOK();
			_isEdited = false;
			foreach (var interval in Intervals)
			{
				interval.SetSavedOK();
			}
		}
		#endregion

		#endregion
	}
}
