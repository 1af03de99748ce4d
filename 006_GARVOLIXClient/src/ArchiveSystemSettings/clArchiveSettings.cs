using System;
using System.Collections.Generic;
using System.Linq;
using GARVOLIX.Client.Configs;
using GARVOLIX.Client.Device;
using GARVOLIX.Client.Wcf;
using GARVOLIX.MarshalObjects.Marshal.ArchiveSystemSettings;
using GARVOLIX.Task.Core.DiscoveryServers;

namespace GARVOLIX.Client.ArchiveSystemSettings
{
    /// <summary>
    /// The archive settings of one server (MarshalArchiveSettings): how long files are kept, the
    /// folders recorded into and the channels no folder records.
    /// </summary>
    public class clArchiveSettings : clConfigServerObject
    {
        private List<clRecordFolder> _recordFolders = new List<clRecordFolder>();
        private List<clChannel> _detachedChannels = new List<clChannel>();

        /// <summary>
        /// The server the settings were loaded from; Save writes them back there.
        /// </summary>
        private ServerMetadata _source;

        public Guid ConfigServerGuid { get; set; }

        public int FileStoreDaysLimit { get; set; }

        public List<clRecordFolder> RecordFolders
        {
            get { return _recordFolders; }
            set { _recordFolders = value; }
        }

        public List<clChannel> DetachedChannels
        {
            get { return _detachedChannels; }
            set { _detachedChannels = value; }
        }

        /// <summary>
        /// The first folder flagged default; null when none is.
        /// </summary>
        public clRecordFolder DefaultRecordFolder
        {
            get { return RecordFolders.FirstOrDefault(recordFolder => recordFolder.IsDefault); }
        }

        public clArchiveSettings(MarshalArchiveSettings mArchiveSettings)
        {
            Guid = mArchiveSettings.Guid;
            IsCreated = mArchiveSettings.IsCreated;
            IsEdited = mArchiveSettings.IsEdited;
            IsDeleted = mArchiveSettings.IsDeleted;
            if (mArchiveSettings.Server != null)
            {
                Server = new clConfigServer(mArchiveSettings.Server);
            }
            ConfigServerGuid = mArchiveSettings.ConfigServerGuid;
            FileStoreDaysLimit = mArchiveSettings.FileStoreDaysLimit;
            if (mArchiveSettings.RecordFolders != null)
            {
                RecordFolders = mArchiveSettings.RecordFolders.Select(mRecordFolder => new clRecordFolder(mRecordFolder) { ArchiveSettings = this }).ToList();
            }
            if (mArchiveSettings.DetachedChannels != null)
            {
                DetachedChannels = mArchiveSettings.DetachedChannels.Select(mChannel => new clChannel(mChannel)).ToList();
            }
        }

        public MarshalArchiveSettings CreateMarshal()
        {
            return new MarshalArchiveSettings
                       {
                           Server = GetMarshalServer(),
                           Guid = Guid,
                           IsCreated = IsCreated,
                           IsEdited = IsEdited,
                           IsDeleted = IsDeleted,
                           ConfigServerGuid = ConfigServerGuid,
                           FileStoreDaysLimit = FileStoreDaysLimit,
                           RecordFolders = RecordFolders.Select(recordFolder => recordFolder.CreateMarshal()).ToList(),
                           DetachedChannels = DetachedChannels.Select(channel => channel.CreateMarshal()).ToList()
                       };
        }

        public void Save()
        {
            Guid = ProcessManager.GetArchiveSettingsFacade(_source).Save(CreateMarshal());
            SetSavedOK();
        }

        /// <summary>
        /// The settings of the given server, as that server holds them (created there when it had
        /// none yet).
        /// </summary>
        public static clArchiveSettings Load(clConfigServer server)
        {
            return GetOrCreate(server, server.Guid);
        }

        /// <summary>
        /// The settings of the server with the given Guid, as the configuration server with the
        /// given id holds them (created there when it had none yet).
        /// </summary>
        public static clArchiveSettings GetOrCreate(string configServerId, Guid serverGuid)
        {
            return GetOrCreate(ServerHolder.Instance.Get(configServerId), serverGuid);
        }

        private static clArchiveSettings GetOrCreate(ServerMetadata source, Guid serverGuid)
        {
            var mArchiveSettings = ProcessManager.GetArchiveSettingsFacade(source).GetOrCreate(serverGuid);
            return mArchiveSettings != null ? new clArchiveSettings(mArchiveSettings) { _source = source } : null;
        }
    }
}
