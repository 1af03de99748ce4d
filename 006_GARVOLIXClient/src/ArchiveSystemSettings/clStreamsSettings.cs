using GARVOLIX.Client.Configs;
using GARVOLIX.Client.Wcf;
using GARVOLIX.MarshalObjects.Marshal.ArchiveSystemSettings;
using GARVOLIX.Task.Core.DiscoveryServers;

namespace GARVOLIX.Client.ArchiveSystemSettings
{
    /// <summary>
    /// Which stream the cells of a server's channels open (MarshalStreamsSettings): the main one,
    /// or the additional one always or once a number of cells is open.
    /// </summary>
    public class clStreamsSettings : clConfigServerObject
    {
        /// <summary>
        /// The server the settings were loaded from; Save writes them back there.
        /// </summary>
        private ServerMetadata _source;

        public bool SelectMainStream { get; set; }
        public bool SelectAdditionalStream { get; set; }
        public int NumberOpenCells { get; set; }

        public clStreamsSettings(MarshalStreamsSettings mStreamsSettings)
        {
            Guid = mStreamsSettings.Guid;
            IsCreated = mStreamsSettings.IsCreated;
            IsEdited = mStreamsSettings.IsEdited;
            IsDeleted = mStreamsSettings.IsDeleted;
            if (mStreamsSettings.Server != null)
            {
                Server = new clConfigServer(mStreamsSettings.Server);
            }
            SelectMainStream = mStreamsSettings.SelectMainStream;
            SelectAdditionalStream = mStreamsSettings.SelectAdditionalStream;
            NumberOpenCells = mStreamsSettings.NumberOpenCells;
        }

        public MarshalStreamsSettings CreateMarshal()
        {
            return new MarshalStreamsSettings(GetMarshalServer())
                       {
                           Guid = Guid,
                           IsCreated = IsCreated,
                           IsEdited = IsEdited,
                           IsDeleted = IsDeleted,
                           SelectMainStream = SelectMainStream,
                           SelectAdditionalStream = SelectAdditionalStream,
                           NumberOpenCells = NumberOpenCells
                       };
        }

        public void Save()
        {
            Guid = ProcessManager.GetStreamsSettingsFacade(_source).Save(CreateMarshal());
            SetSavedOK();
        }

        /// <summary>
        /// The settings held by the server at the given address; null when it has none.
        /// </summary>
        public static clStreamsSettings Load(string url)
        {
            return Load(new ServerMetadata(url));
        }

        public static clStreamsSettings Load(clConfigServer server)
        {
            return Load((ServerMetadata)server);
        }

        private static clStreamsSettings Load(ServerMetadata source)
        {
            var mStreamsSettings = ProcessManager.GetStreamsSettingsFacade(source).Get();
            if (mStreamsSettings == null)
            {
                return null;
            }
            return new clStreamsSettings(mStreamsSettings) { _source = source };
        }
    }
}
