/*
 * Maps channel rows in the Entity Framework context to MarshalChannel objects and back. Read
 * results are kept in the shared _repositoryCache under keys made of a method prefix plus a GUID.
 * Public methods open their own context from GarvolixVmsManager.Get, query or edit CHANNEL and its
 * link collections, save, and then evict the cache entries they affect. The two protected Update
 * overloads copy fields in each direction. The public Update links the record folder first and
 * then saves the scalar fields only when IsChanged finds a difference.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using GARVOLIX.Data;
using GARVOLIX.MarshalObjects.Marshal.Configs;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.Repository.Interfaces.Devices;
using GARVOLIX.Repository.Linq;

namespace GARVOLIX.Repository.Devices
{
	public class ChannelRepository : RepositoryBase<CHANNEL, MarshalChannel>, IChannelRepository
	{
		/// <summary>
		/// A cache hit returns the stored list without querying. On a miss it finds the device by
		/// GUID and then selects channels by DEVICE_ID. An unknown device yields an empty list, and
		/// that empty list is cached too.
		/// </summary>
		public IEnumerable<MarshalChannel> GetChannels(Guid deviceGuid)
		{
			string key = "ChannelRepository_GetChannels_" + deviceGuid;
			List<MarshalChannel> result;
			if (_repositoryCache.GetList(key, out result))
			{
				return result;
			}

			List<MarshalChannel> listResult = new List<MarshalChannel>();

			using (var context = GarvolixVmsManager.Get)
			{
				// Guid.ToString() gives the lowercase, hyphenated form, so a row matches only if
				// its stored GUID string has exactly that form.
				DEVICE efDevice = context.DEVICE.FirstOrDefault(d => d.GUID.Equals(deviceGuid.ToString()));
				if (efDevice != null)
				{
					IQueryable<CHANNEL> efChannels = context.CHANNEL.Where(ch => ch.DEVICE_ID == efDevice.ID);
					foreach (CHANNEL efChannel in efChannels)
					{
						MarshalChannel mEntity = new MarshalChannel();
						Update(mEntity, efChannel, context);
						listResult.Add(mEntity);
					}
				}
			}

			_repositoryCache.Put(key, listResult);

			return listResult;
		}

		/// <summary>
		/// Replaces the channel's record-folder links with at most one link. It clears all links,
		/// then adds the folder named by AssignedRecordFolderGuid if that folder exists, so a null
		/// or unknown folder GUID leaves none. Both sides are upper-cased, so the stored case does
		/// not matter. If the channel is not found, nothing is saved or evicted.
		/// </summary>
		public void SetRecordFolder(MarshalChannel mChannel)
		{
			using (var context = GarvolixVmsManager.Get)
			{
				string guidChannel = mChannel.Guid.ToString().ToUpper();
				CHANNEL efChannel = context.CHANNEL.Include(x => x.RECORD_FOLDER).FirstOrDefault(x => x.GUID.ToUpper() == guidChannel);
				if (efChannel != null)
				{
					efChannel.RECORD_FOLDER.Clear();
					if (mChannel.AssignedRecordFolderGuid != null)
					{
						string guidFolder = mChannel.AssignedRecordFolderGuid.Value.ToString().ToUpper();
						RECORD_FOLDER newRfLink = context.RECORD_FOLDER.FirstOrDefault(x => x.GUID.ToUpper() == guidFolder);
						if (newRfLink != null)
						{
							efChannel.RECORD_FOLDER.Add(newRfLink);
						}
					}

					context.SaveChanges();
					// The channel may now enter or leave the folderless lists, so every
					// GetAllWithoutRecordFolder entry is removed by key prefix, together with the
					// channel entry and the GetAll cache.
					_repositoryCache.Remove(mChannel.Guid);
					_repositoryCache.RemoveByContainsKey("ChannelRepository_GetAllWithoutRecordFolder_");
					ClearGetAllCache();
				}
			}
		}

		/// <summary>
		/// Keeps at most one schedule link. Guid.Empty skips the lookup, and the links are cleared
		/// whether or not a schedule is found, so an empty or unknown ScheduleGuid leaves the
		/// channel with no schedule.
		/// </summary>
		public void SetScheduleId(MarshalChannel mChannel)
		{
			using (var context = GarvolixVmsManager.Get)
			{
				CHANNEL channel = LinqHelper.FirstOrDefault(context.CHANNEL.Include(x => x.SCHEDULE), ch => ch, mChannel.Guid, "GUID");
				if (channel == null)
				{
					return;
				}

				SCHEDULE sheduleEntity = null;
				if (Guid.Empty != mChannel.ScheduleGuid)
				{
					sheduleEntity = LinqHelper.FirstOrDefault(context.SCHEDULE, sch => sch, mChannel.ScheduleGuid, "GUID");
				}

				if (channel.SCHEDULE.Any())
				{
					channel.SCHEDULE.Clear();
				}

				if (sheduleEntity != null)
				{
					channel.SCHEDULE.Add(sheduleEntity);
				}

				context.SaveChanges();
				_repositoryCache.Remove(mChannel.Guid);
			}
		}

		/// <summary>
		/// Same result as GetChannels, but it filters through the DEVICE navigation in one query
		/// and is cached under its own key.
		/// </summary>
		public List<MarshalChannel> GetByDeviceGuid(Guid deviceGuid)
		{
			string key = "ChannelRepository_GetByDeviceGuid_" + deviceGuid;
			List<MarshalChannel> result;
			if (_repositoryCache.GetList(key, out result))
			{
				return result;
			}

			List<MarshalChannel> list = new List<MarshalChannel>();

			using (var context = GarvolixVmsManager.Get)
			{
				string sDeviceGuid = deviceGuid.ToString();
				IQueryable<CHANNEL> channels = context.CHANNEL
													.Where(ch => ch.DEVICE != null
														&& ch.DEVICE.GUID == sDeviceGuid);
				foreach (CHANNEL item in channels)
				{
					MarshalChannel mChannel = new MarshalChannel();
					Update(mChannel, item, context);
					list.Add(mChannel);
				}
			}

			_repositoryCache.Put(key, list);

			return list;
		}

		public void DeleteSurvGridLink(Guid guidChannel)
		{
			using (var context = GarvolixVmsManager.Get)
			{
				string sChannelGuid = guidChannel.ToString();
				CHANNEL channel = context.CHANNEL.FirstOrDefault(ch => ch.GUID == sChannelGuid);
				if (channel != null)
				{
					// ToList copies the links first, so the loop does not enumerate the collection
					// that Remove changes.
					foreach (GRID_CHANNEL_LINK link in channel.GRID_CHANNEL_LINK.ToList())
					{
						context.GRID_CHANNEL_LINK.Remove(link);
					}

					context.SaveChanges();
				}
				// The channel's cache entry is evicted even when no channel row was found.
				_repositoryCache.Remove(guidChannel);
			}
		}

		/// <summary>
		/// True when at least one listed channel belongs to a device of this config server.
		/// Contains on the local string sequence becomes an IN test in SQL, and an empty list gives
		/// false.
		/// </summary>
		public bool HasAnyChannels(MarshalConfigServer server, List<Guid> list)
		{
			using (var context = GarvolixVmsManager.Get)
			{
				var listGuidString = list.Select(guid => guid.ToString());
				string sGuidConfigServer = server.Guid.ToString();

				return context.CHANNEL.Any(ch =>
													ch.DEVICE != null
													&& ch.DEVICE.CONFIG_SERVER != null
													&& ch.DEVICE.CONFIG_SERVER.GUID == sGuidConfigServer
													&& listGuidString.Contains(ch.GUID));
			}
		}

		/// <summary>
		/// Deletes the channel's events and record files in a single SaveChanges call. Each event's
		/// RECORD_FILE collection is cleared before the events are removed, so the event-to-file
		/// links are detached before either side is deleted.
		/// </summary>
		public void RemoveLinkedRecordFiles(Guid channelGuid)
		{
			using (var context = GarvolixVmsManager.Get)
			{
				var dbEntity = LinqHelper.FirstOrDefault(context.Set<CHANNEL>(), c => c, channelGuid, "GUID");
				if (dbEntity == null) return;

				var eventsForDeleting = context.EVENT.Where(e => e.CHANNEL_ID == dbEntity.ID);
				foreach (var efEvent in eventsForDeleting)
				{
					efEvent.RECORD_FILE.Clear();
				}
				context.EVENT.RemoveRange(eventsForDeleting);

				var recordFilesForDeleting = context.RECORD_FILE.Where(rf => rf.CHANNEL_ID == dbEntity.ID);
				context.RECORD_FILE.RemoveRange(recordFilesForDeleting);

				context.SaveChanges();
				_repositoryCache.Remove(channelGuid);
			}
		}

		public bool IsExist(Guid guid)
		{
			string key = "ChannelRepository_IsExist_" + guid;
			bool res;
			// Both true and false results are cached under the per-GUID key.
			if (_repositoryCache.Get(key, out res))
			{
				return res;
			}

			using (var context = GarvolixVmsManager.Get)
			{
				string sGuid = guid.ToString();
				bool result = context.CHANNEL.Any(dev => dev.GUID == sGuid);

				_repositoryCache.Put(key, result, false);
				return result;
			}
		}

		/// <summary>
		/// Returns channels on the given config server that have no record-folder link.
		/// SetRecordFolder evicts these lists by their key prefix.
		/// </summary>
		public List<MarshalChannel> GetAllWithoutRecordFolder(Guid configServerGuid)
		{
			string key = "ChannelRepository_GetAllWithoutRecordFolder_" + configServerGuid;
			List<MarshalChannel> result;
			if (_repositoryCache.GetList(key, out result))
			{
				return result;
			}

			List<MarshalChannel> list = new List<MarshalChannel>();

			using (var context = GarvolixVmsManager.Get)
			{
				string serverGuid = configServerGuid.ToString();
				IQueryable<CHANNEL> channels = context.CHANNEL
					.Where(ch => (!ch.RECORD_FOLDER.Any())
						&& (ch.DEVICE != null && ch.DEVICE.CONFIG_SERVER != null && ch.DEVICE.CONFIG_SERVER.GUID == serverGuid));
				foreach (CHANNEL item in channels)
				{
					MarshalChannel mChannel = CreateMarshalEntity();
					Update(mChannel, item, context);
					list.Add(mChannel);
				}
			}

			_repositoryCache.Put(key, list);

			return list;
		}

		protected override MarshalChannel CreateMarshalEntity()
		{
			return new MarshalChannel();
		}

		protected override int GetId(CHANNEL dbEntity)
		{
			return dbEntity.ID;
		}

		protected override string GetGuid(CHANNEL dbEntity)
		{
			return dbEntity.GUID;
		}

		/// <summary>
		/// Empties the channel's related collections so its links are detached before the row
		/// itself is removed.
		/// </summary>
		protected override void BeforeRemove(CHANNEL dbEntity)
		{
			dbEntity.ALARM_TRIGGER_ALARM_CHANNEL.Clear();
			dbEntity.ALARM_TRIGGER_RECORD_CHANNEL.Clear();
			dbEntity.ALARM_TRIGGER_PRESET_TR_CHANNEL.Clear();
			dbEntity.CHANNEL_RTSP.Clear();
			dbEntity.EVENT.Clear();
			dbEntity.GRID_CHANNEL_LINK.Clear();
			dbEntity.RECORD_FILE.Clear();
			dbEntity.CHANNEL_GROUP.Clear();
			dbEntity.RECORD_FOLDER.Clear();
			dbEntity.SCHEDULE.Clear();
			dbEntity.SYSTEM_LOG.Clear();
			dbEntity.USERS.Clear();
			dbEntity.ALARM_SOURSE_DETECTION.Clear();
			dbEntity.CHANNEL_RECORD_SETTINGS.Clear();
			dbEntity.CHANNEL_PRERECORD_SETTINGS.Clear();
			dbEntity.CHANNEL_RTSP.Clear();
		}

		/// <summary>
		/// Returns without changes if the row is missing. SetRecordFolder uses its own context and
		/// saves before the scalar fields are compared. When IsChanged is true, the mapping
		/// overload runs SetRecordFolder a second time because isCreating is false. The passed
		/// object is then cached as the channel's entry.
		/// </summary>
		public override void Update(MarshalChannel mEntity)
		{
			using (var context = GarvolixVmsManager.Get)
			{
				CHANNEL dbEntity = LinqHelper.FirstOrDefault(context.Set<CHANNEL>(), e => e, mEntity.Guid, "GUID");
                if (dbEntity == null)
                    return;

				SetRecordFolder(mEntity);

				if (IsChanged(dbEntity, mEntity))
				{
					Update(dbEntity, mEntity, context);
					context.SaveChanges();
				}
                
				_repositoryCache.Put(mEntity.Guid, mEntity);
            }
			ClearGetAllCache();
		}

		protected override void Update(MarshalChannel mEntity, CHANNEL dbEntity, GarvolixVmsManager context)
		{
			// Guid.Parse throws if the stored GUID string is not a valid GUID.
			mEntity.Guid = Guid.Parse(dbEntity.GUID);
			mEntity.DeviceGuid = GetDbGuid<DEVICE>(dbEntity.DEVICE_ID, device => device.GUID);
			mEntity.Name = dbEntity.NAME;
			mEntity.ChannelNumber = dbEntity.NUMBER;
			mEntity.MaxPresetNum = dbEntity.MAX_PRESET_NUM;
			mEntity.MaxTourNum = dbEntity.MAX_TOUR_NUM;
			// Only a stored 1 maps to true. For example, HAS_AUDIO 2 gives IsEnableAudio false.
			mEntity.IsEnableAudio = dbEntity.HAS_AUDIO == 1;
			mEntity.CanDetectMotion = dbEntity.CAN_DETECT == 1;

			// Only the first linked schedule is read. With no schedule, ScheduleGuid keeps
			// whatever value it already had, whereas the record folder is reset to null below.
			SCHEDULE schedule = dbEntity.SCHEDULE.FirstOrDefault();
			if (schedule != null)
			{
				mEntity.ScheduleGuid = Guid.Parse(schedule.GUID);
			}

			RECORD_FOLDER recordFolder = dbEntity.RECORD_FOLDER.FirstOrDefault();
			if (recordFolder != null)
			{
				mEntity.AssignedRecordFolderGuid = Guid.Parse(recordFolder.GUID);
			}
			else
			{
				mEntity.AssignedRecordFolderGuid = null;
			}
		}

		/// <summary>
		/// Copies the marshal values into the row. A new row gets ID 0, and an existing one has its
		/// ID looked up from its GUID. Booleans become 1 or 0, and CAN_DETECT is cast to short to
		/// fit its column.
		/// </summary>
		protected override void Update(CHANNEL dbEntity, MarshalChannel mEntity, GarvolixVmsManager context, bool isCreating = false)
		{
			dbEntity.ID = isCreating ? 0 : GetDbId(mEntity.Guid);
			dbEntity.GUID = mEntity.Guid.ToString();
			dbEntity.DEVICE_ID = GetDbId<DEVICE>(mEntity.DeviceGuid, device => device.ID);
			dbEntity.NAME = mEntity.Name;
			dbEntity.NUMBER = mEntity.ChannelNumber;
			dbEntity.MAX_PRESET_NUM = mEntity.MaxPresetNum;
			dbEntity.MAX_TOUR_NUM = mEntity.MaxTourNum;
			dbEntity.HAS_AUDIO = mEntity.IsEnableAudio ? 1 : 0;
			dbEntity.CAN_DETECT = (short)(mEntity.CanDetectMotion ? 1 : 0);

			if (!isCreating)
			{
				SetRecordFolder(mEntity);
			}
		}

		/// <summary>
		/// Compares only the scalar fields. GUID, device, schedule and folder are not checked, so a
		/// change to DeviceGuid alone makes this false and nothing is saved. For example,
		/// IsEnableAudio true with HAS_AUDIO 1 counts as unchanged.
		/// </summary>
		private bool IsChanged(CHANNEL dbEntity, MarshalChannel mEntity)
		{
			return dbEntity.NAME != mEntity.Name
				|| dbEntity.NUMBER != mEntity.ChannelNumber
				|| dbEntity.MAX_PRESET_NUM != mEntity.MaxPresetNum
				|| dbEntity.MAX_TOUR_NUM != mEntity.MaxTourNum
				|| dbEntity.HAS_AUDIO != (mEntity.IsEnableAudio ? 1 : 0)
				|| dbEntity.CAN_DETECT != (mEntity.CanDetectMotion ? 1 : 0);
		}
	}
}
