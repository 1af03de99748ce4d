/*
 * Holds how the alarm window behaves in two cases, finished events and new events. Each case is a
 * status paired with a number of seconds. All four values are plain get/set properties carrying
 * SettingForSave keys equal to their property names. They are filled by the four-argument
 * constructor or by the parameterless one, which supplies defaults.
 */
using System;
using GARVOLIX.MarshalObjects.Utils;

namespace GARVOLIX.MarshalObjects.Marshal.Alarm.Rules.Windows
{
	[Serializable]
	public class MarshalAlarmWindowSettings : MarshalObject
	{
		/// <summary>
		/// Equals the default that the parameterless constructor passes for StatusOnNewEvents.
		/// </summary>
		public const AlarmWindowStatusOnNewEvents Constant_AlarmWindowStatusOnNewEvents = AlarmWindowStatusOnNewEvents.Show;

		public const long Constant_SecondOnNewEvents = 10L;

		private AlarmWindowStatusFinishEvents _statusFinishEvents;

		private AlarmWindowStatusOnNewEvents _statusOnNewEvents;

		private long _secondFinishEvents;

		private long _secondOnNewEvents;

		[SettingForSave("StatusFinishEvents")]
		public AlarmWindowStatusFinishEvents StatusFinishEvents
		{
			get
			{
				return this._statusFinishEvents;
			}
			set
			{
				this._statusFinishEvents = value;
			}
		}

		[SettingForSave("StatusOnNewEvents")]
		public AlarmWindowStatusOnNewEvents StatusOnNewEvents
		{
			get
			{
				return this._statusOnNewEvents;
			}
			set
			{
				this._statusOnNewEvents = value;
			}
		}

		[SettingForSave("SecondFinishEvents")]
		public long SecondFinishEvents
		{
			get
			{
				return this._secondFinishEvents;
			}
			set
			{
				this._secondFinishEvents = value;
			}
		}

		[SettingForSave("SecondOnNewEvents")]
		public long SecondOnNewEvents
		{
			get
			{
				return this._secondOnNewEvents;
			}
			set
			{
				this._secondOnNewEvents = value;
			}
		}

		/// <summary>
		/// The defaults are written here as literals (Minimized, 10, Show, 10), not taken from the
		/// constants above, so changing a constant leaves these defaults unchanged.
		/// </summary>
		public MarshalAlarmWindowSettings()
			: this(AlarmWindowStatusFinishEvents.Minimized, 10L, AlarmWindowStatusOnNewEvents.Show, 10L)
		{
		}

		/// <summary>
		/// Values are stored through the properties as given, with no range check, so zero or
		/// negative seconds are kept.
		/// </summary>
		public MarshalAlarmWindowSettings(AlarmWindowStatusFinishEvents statusFinishEvents, long secondFinishEvents, AlarmWindowStatusOnNewEvents statusOnNewEvents, long secondOnNewEvents)
		{
			this.StatusFinishEvents = statusFinishEvents;
			this.SecondFinishEvents = secondFinishEvents;
			this.StatusOnNewEvents = statusOnNewEvents;
			this.SecondOnNewEvents = secondOnNewEvents;
		}
	}
}
