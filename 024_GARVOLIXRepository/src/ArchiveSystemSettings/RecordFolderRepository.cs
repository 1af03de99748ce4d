/*
 * Stores record folders (path, size limit, default flag and linked channels) under an archive
 * settings row. Reads query folders by settings GUID or by config server GUID, load each folder's
 * channels in the same query and convert every row with the DB-to-marshal Update. Writes replace a
 * folder's whole channel set. DeleteNotExists removes every folder whose GUID is absent from a
 * given list and evicts those GUIDs from the cache. SetDefaultRecordFolder keeps the default flag
 * on a single folder within one settings row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GARVOLIX.Data;
using GARVOLIX.MarshalObjects.Marshal.ArchiveSystemSettings;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.Repository.Interfaces.ArchiveSystemSettings;
using GARVOLIX.Repository.Linq;
using System.Data.Entity;

namespace GARVOLIX.Repository.ArchiveSystemSettings
{
    public class RecordFolderRepository : RepositoryBase<RECORD_FOLDER, MarshalRecordFolder>,
                                          IRecordFolderRepository
    {
        public List<int> DeleteNotExists(List<Guid> guidFolders)
        {
            using (GarvolixVmsManager context = GarvolixVmsManager.Get)
            {

                // GUIDs are compared as strings against the GUID column; Contains on this local
                // list becomes an IN test in SQL.
                var sFolderIds = guidFolders.Select(folderId => folderId.ToString()).ToList();
                // Everything not listed is deleted: with folders A, B and C and a list holding
                // only A, B and C's rows are removed; an empty list deletes every folder.
                var recordFolder = context.RECORD_FOLDER.Where(rf => !sFolderIds.Contains(rf.GUID));
                // The query is deferred, so IDs and GUIDs are read here, before RemoveRange and
                // SaveChanges delete the rows.
                var recordFolderIds = recordFolder.Select(f => f.ID).ToList();
                var recordFolderGuids = recordFolder.Select(f => f.GUID).ToList();
                context.RECORD_FOLDER.RemoveRange(recordFolder);
                context.SaveChanges();
                
                #region remove from cache

                // Cache entries are removed by the GUIDs that were deleted, with the bare GUID string
                // as key.
                foreach (string folder in recordFolderGuids)
                {
                    _repositoryCache.Remove(folder);
                }

                #endregion
                // Returns the database IDs of the removed folders, empty if none matched.
                return recordFolderIds;
            }

        }

        public void SetDefaultRecordFolder(Guid folderId)
        {
            using (GarvolixVmsManager context = GarvolixVmsManager.Get)
            {
                // An unknown GUID yields null and nothing changes.
                RECORD_FOLDER recordFolder = LinqHelper.FirstOrDefault(context.RECORD_FOLDER, rf => rf, folderId, "GUID");
                if (recordFolder != null)
                {
                    // This folder's flag is set to 1; the flag on other folders of the same
                    // settings is set to 0.
                    var settingId = recordFolder.ARCHIVE_SETTING_ID;
                    var folderDbId = recordFolder.ID;
                    // Only folders of the same archive settings are reset; ToList loads them
                    // before their flags are modified. E.g. settings with folders F1 (default) and
                    // F2: calling with F2 sets F1 to 0 and F2 to 1.
                    foreach (var other in context.RECORD_FOLDER.Where(rf => rf.ARCHIVE_SETTING_ID == settingId && rf.ID != folderDbId).ToList())
                    {
                        other.IS_DEFAULT = 0;
                    }
                    recordFolder.IS_DEFAULT = 1;
                    // All flag changes are written in one SaveChanges call.
                    context.SaveChanges();
                    #region remove from cache
                    _repositoryCache.Remove();
                    #endregion
                }
            }
        }

        public List<MarshalRecordFolder> GetByArchiveSettingGuid(Guid archiveSettingGuid)
        {
            List<MarshalRecordFolder> mRecordFolders = new List<MarshalRecordFolder>();
            using (GarvolixVmsManager context = GarvolixVmsManager.Get)
            {

                string settingGuid = archiveSettingGuid.ToString();                
                // Include loads each folder's channels with it, which Update reads to fill
                // ChannelGuids; the settings row is matched by GUID through its navigation
                // property.
                var res = context.RECORD_FOLDER.Include(x => x.CHANNEL).
                          Where(rf => rf.ARCHIVE_SETTINGS1.GUID == settingGuid);

                // The query runs while iterating, so conversion has to happen inside the using
                // block before the context is disposed.
                foreach (var recordFolder in res)
                {
                    var mRecordFolder = CreateMarshalEntity();
                    Update(mRecordFolder, recordFolder, context);
                    mRecordFolders.Add(mRecordFolder);
                }
            }

            return mRecordFolders;
        }

        public List<MarshalRecordFolder> GetAllByServer(Guid serverGuid)
        {
            List<MarshalRecordFolder> mRecordFolders = new List<MarshalRecordFolder>();
            using (GarvolixVmsManager context = GarvolixVmsManager.Get)
            {
                string sServerGuid = serverGuid.ToString();
                // AsNoTracking keeps the loaded rows out of the context's change tracking; folders
                // are matched through their settings row's config server.
                var res = context.RECORD_FOLDER.AsNoTracking().Include(x => x.CHANNEL).
                          Where(rf => rf.ARCHIVE_SETTINGS1.CONFIG_SERVER.GUID == sServerGuid);

                foreach (var recordFolder in res)
                {
                    var mRecordFolder = CreateMarshalEntity();
                    Update(mRecordFolder, recordFolder, context);
                    mRecordFolders.Add(mRecordFolder);
                }
            }

            return mRecordFolders;
        }

        public bool IsExistPath(string path, Guid archiveSettingGuid)
        {
            using (GarvolixVmsManager context = GarvolixVmsManager.Get)
            {
                string settingGuid = archiveSettingGuid.ToString();
                // Both sides are upper-cased, so the path test ignores case: "D:\Rec" matches
                // "d:\rec".
                return context.RECORD_FOLDER.Any(rf => rf.PATH.ToUpper() == path.ToUpper() &&
                                                       rf.ARCHIVE_SETTINGS1.GUID == settingGuid);
            }
        }



        #region MarshalObject-->DbObject converting

        protected override MarshalRecordFolder CreateMarshalEntity()
        {
            return new MarshalRecordFolder();
        }

        protected override void BeforeRemove(RECORD_FOLDER dbEntity)
        {
            // All channel links are cleared from the folder before the folder row is removed.
            dbEntity.CHANNEL.Clear();
        }

        protected override int GetId(RECORD_FOLDER dbEntity)
        {
            return dbEntity.ID;
        }

        protected override string GetGuid(RECORD_FOLDER dbEntity)
        {
            return dbEntity.GUID;
        }

        protected override void Update(MarshalRecordFolder mEntity, RECORD_FOLDER dbEntity, GarvolixVmsManager context)
        {
            mEntity.Guid = Guid.Parse(dbEntity.GUID); 
            mEntity.ArchiveSettingGuid = GetDbGuid<ARCHIVE_SETTINGS>(dbEntity.ARCHIVE_SETTING_ID, arSettings => arSettings.GUID);
            mEntity.MaxSize = dbEntity.MAX_SIZE;
            mEntity.Path = dbEntity.PATH;
            // Only the value 1 means default; any other stored value reads as false.
            mEntity.IsDefault = dbEntity.IS_DEFAULT == 1;
            mEntity.ChannelGuids = dbEntity.CHANNEL.Select(ch => Guid.Parse(ch.GUID)).ToList();
        }

        protected override void Update(RECORD_FOLDER dbEntity, MarshalRecordFolder mEntity, GarvolixVmsManager context,
                                       bool isCreating = false)
        {
            dbEntity.ID = GetDbId(mEntity.Guid);
            dbEntity.GUID = mEntity.Guid.ToString();
            dbEntity.ARCHIVE_SETTING_ID = GetDbId<ARCHIVE_SETTINGS>(mEntity.ArchiveSettingGuid, arSettings => arSettings.ID, "GUID");
            dbEntity.MAX_SIZE = mEntity.MaxSize;
            dbEntity.PATH = mEntity.Path;
            dbEntity.IS_DEFAULT = (short)(mEntity.IsDefault ? 1 : 0);

            // The channel set is taken from Channels objects, while the read path fills
            // ChannelGuids.
            var channelGuids = mEntity.Channels.Select(mChannel => mChannel.Guid.ToString()).ToList();
            dbEntity.CHANNEL.Clear();
            // The old links are cleared and replaced with the channels found by GUID; a GUID with
            // no matching channel row is dropped without error.
            dbEntity.CHANNEL = context.CHANNEL.Where(channel => channelGuids.Contains(channel.GUID)).ToList();
        }



        #endregion
    }
}
