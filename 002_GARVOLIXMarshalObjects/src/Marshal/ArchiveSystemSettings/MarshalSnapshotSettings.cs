/*
 * Carries snapshot counts and intervals for three sources: live view, local archive and device
 * archive. They are held as six independent int properties on an object tied to a config server
 * through MarshalServerObject.
 */
using System;
using GARVOLIX.MarshalObjects.Marshal.Configs;
using GARVOLIX.MarshalObjects.Utils;

namespace GARVOLIX.MarshalObjects.Marshal.ArchiveSystemSettings
{
	[Serializable]
	public class MarshalSnapshotSettings : MarshalServerObject
	{
		private int liveSnapShotCount;

		private int liveSnapShotSecInterval;

		private int localArchiveSnapShotCount;

		private int localArchiveSnapShotSecInterval;

		private int deviceArchiveSnapShotCount;

		private int deviceArchiveSnapShotInterval;

		public int LiveSnapShotCount
		{
			get
			{
				return this.liveSnapShotCount;
			}
			set
			{
				this.liveSnapShotCount = value;
			}
		}

		public int LiveSnapShotSecInterval
		{
			get
			{
				return this.liveSnapShotSecInterval;
			}
			set
			{
				this.liveSnapShotSecInterval = value;
			}
		}

		public int LocalArchiveSnapShotCount
		{
			get
			{
				return this.localArchiveSnapShotCount;
			}
			set
			{
				this.localArchiveSnapShotCount = value;
			}
		}

		public int LocalArchiveSnapShotSecInterval
		{
			get
			{
				return this.localArchiveSnapShotSecInterval;
			}
			set
			{
				this.localArchiveSnapShotSecInterval = value;
			}
		}

		public int DeviceArchiveSnapShotCount
		{
			get
			{
				return this.deviceArchiveSnapShotCount;
			}
			set
			{
				this.deviceArchiveSnapShotCount = value;
			}
		}

		/// <summary>
		/// Unlike the other two interval properties, this name has no Sec in it; the int is stored
		/// exactly as given.
		/// </summary>
		public int DeviceArchiveSnapShotInterval
		{
			get
			{
				return this.deviceArchiveSnapShotInterval;
			}
			set
			{
				this.deviceArchiveSnapShotInterval = value;
			}
		}

		/// <summary>
		/// Only the server is passed on to the base, so all six values start at zero until set, and
		/// no setter checks ranges.
		/// </summary>
		public MarshalSnapshotSettings(MarshalConfigServer server)
			: base(server)
		{
		}
	}
}
