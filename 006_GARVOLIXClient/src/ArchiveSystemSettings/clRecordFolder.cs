using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using GARVOLIX.Client.Configs;
using GARVOLIX.Client.Device;
using GARVOLIX.Client.Wcf;
using GARVOLIX.MarshalObjects.Marshal.ArchiveSystemSettings;
using GARVOLIX.Task.Core.DiscoveryServers;

namespace GARVOLIX.Client.ArchiveSystemSettings
{
    /// <summary>
    /// A folder of a server that video is recorded into (MarshalRecordFolder): its path, the space
    /// it may take and the channels recorded into it.
    /// </summary>
    public class clRecordFolder : clConfigServerObject
    {
        private ObservableCollection<clChannel> _channels = new ObservableCollection<clChannel>();

        public bool IsAccessible { get; set; }

        /// <summary>
        /// In bytes.
        /// </summary>
        public long MaxSize { get; set; }

        public string Path { get; set; }

        public bool IsDefault { get; set; }

        public bool IsDeleteOnDisk { get; set; }

        public ObservableCollection<clChannel> Channels
        {
            get { return _channels; }
            set { _channels = value; }
        }

        public clArchiveSettings ArchiveSettings { get; set; }

        public clRecordFolder(clConfigServer server)
        {
            Server = server;
        }

        public clRecordFolder(MarshalRecordFolder mRecordFolder)
        {
            Guid = mRecordFolder.Guid;
            IsCreated = mRecordFolder.IsCreated;
            IsEdited = mRecordFolder.IsEdited;
            IsDeleted = mRecordFolder.IsDeleted;
            if (mRecordFolder.Server != null)
            {
                Server = new clConfigServer(mRecordFolder.Server);
            }
            IsAccessible = mRecordFolder.IsAccessible;
            MaxSize = mRecordFolder.MaxSize;
            Path = mRecordFolder.Path;
            IsDefault = mRecordFolder.IsDefault;
            IsDeleteOnDisk = mRecordFolder.IsDeleteOnDisk;
            if (mRecordFolder.Channels != null)
            {
                Channels = new ObservableCollection<clChannel>(mRecordFolder.Channels.Select(mChannel => new clChannel(mChannel)));
            }
        }

        /// <summary>
        /// The channels go both as objects and as Guids, which is how the server reads them.
        /// </summary>
        public MarshalRecordFolder CreateMarshal()
        {
            var mRecordFolder = new MarshalRecordFolder(GetMarshalServer())
                                    {
                                        Guid = Guid,
                                        IsCreated = IsCreated,
                                        IsEdited = IsEdited,
                                        IsDeleted = IsDeleted,
                                        IsAccessible = IsAccessible,
                                        MaxSize = MaxSize,
                                        Path = Path,
                                        IsDefault = IsDefault,
                                        IsDeleteOnDisk = IsDeleteOnDisk,
                                        Channels = Channels.Select(channel => channel.CreateMarshal()).ToList(),
                                        ChannelGuids = Channels.Select(channel => channel.Guid).ToList()
                                    };
            if (ArchiveSettings != null)
            {
                mRecordFolder.ArchiveSettingGuid = ArchiveSettings.Guid;
            }
            return mRecordFolder;
        }

        /// <summary>
        /// The server's verdict on creating the folder: Error forbids it, Message warns.
        /// </summary>
        public MarshalCanCreateFolder CanCreate()
        {
            return ProcessManager.GetRecordFolderFacade(Server).CanCreate(CreateMarshal());
        }

        /// <summary>
        /// Asks the server whether the folder's path can be reached now and keeps the answer in
        /// IsAccessible.
        /// </summary>
        public void CheckAccessible()
        {
            IsAccessible = ProcessManager.GetRecordFolderFacade(Server).CheckAccessible(Path);
        }

        /// <summary>
        /// Stores the folder on the server as a new one.
        /// </summary>
        public void Add()
        {
            SetCreated();
            Save();
        }

        /// <summary>
        /// Stores the folder on the server as a new folder of the archive settings.
        /// </summary>
        public void Add(clArchiveSettings archiveSettings)
        {
            ArchiveSettings = archiveSettings;
            Add();
        }

        /// <summary>
        /// Deletes the folder on the server; with deleteOnDisk its directory goes too.
        /// </summary>
        public void Remove(bool deleteOnDisk)
        {
            IsDeleteOnDisk = deleteOnDisk;
            SetDeleted();
            Save();
        }

        public void Save()
        {
            Guid = ProcessManager.GetRecordFolderFacade(Server).Save(CreateMarshal());
            SetSavedOK();
        }

        public static List<clRecordFolder> GetAll(clConfigServer server)
        {
            return ProcessManager.GetRecordFolderFacade(server).GetAll().Select(mRecordFolder => new clRecordFolder(mRecordFolder)).ToList();
        }

        /// <summary>
        /// The folders of the server with the given Guid, asked of the configuration server with
        /// the given id.
        /// </summary>
        public static List<clRecordFolder> GetAll(string configServerId, Guid serverGuid)
        {
            return ProcessManager.GetRecordFolderFacade(ServerHolder.Instance.Get(configServerId)).GetAllByServer(serverGuid)
                .Select(mRecordFolder => new clRecordFolder(mRecordFolder)).ToList();
        }

        public static clRecordFolder GetDefaultRecordFolder(clConfigServer server)
        {
            var mRecordFolder = ProcessManager.GetRecordFolderFacade(server).GetDefaultRecordFolder();
            return mRecordFolder != null ? new clRecordFolder(mRecordFolder) : null;
        }

        /// <summary>
        /// Whether any of the channels is recording on the server now.
        /// </summary>
        public static bool IsFolderRecording(clConfigServer server, List<Guid> channels)
        {
            return ProcessManager.GetRecordFolderFacade(server).IsFolderRecording(channels);
        }
    }
}
