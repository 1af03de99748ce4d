/*
 * Client-side proxy for record folder management: listing folders, saving and reserving them,
 * linking channels to folders, and checking paths. Each method passes a lambda to the inherited
 * wrapper, which calls the IRecordFolderFacade operation of the same name on the task server given
 * by ServerMetadata and returns its result unchanged.
 */
namespace GARVOLIX.Client.Wcf
{
    using System;
    using System.Collections.Generic;
    using System.ServiceModel;
    using GARVOLIX.MarshalObjects.Marshal.ArchiveSystemSettings;
    using GARVOLIX.MarshalObjects.Marshal.Device;
    using GARVOLIX.Task.Core.DiscoveryServers;
    using GARVOLIX.TaskClient.Core.Wcf;
    using GARVOLIX.TaskServer.Interface.Interfaces;

    public class RecordFolderFacadeClientContract : ClientContract<IRecordFolderFacade>, IRecordFolderFacade
    {
        public RecordFolderFacadeClientContract(ServerMetadata serverMetadata) : base(serverMetadata, TransferMode.Buffered)
        {
        }

        /// <summary>
        /// Fixed name returned through the base class's overridable property for this facade.
        /// </summary>
        protected override string WcfEndpointName { get { return "RecordFolderFacade"; } }

        /// <summary>
        /// Вернуть все доступные папки
        /// </summary>
        public List<MarshalRecordFolder> GetAll()
        {
            return wrapper.Execute(proxy => proxy.GetAll());
        }

        /// <summary>
        /// Save and return its guid
        /// </summary>
        public Guid Save(MarshalRecordFolder mRecordFolder)
        {
            return wrapper.Execute(proxy => proxy.Save(mRecordFolder));
        }

        /// <summary>
        /// Return record folder of channel
        /// </summary>
        public MarshalRecordFolder GetRecordFolder(Guid channelGuid)
        {
            return wrapper.Execute(proxy => proxy.GetRecordFolder(channelGuid));
        }

        public bool IsFolderRecording(List<Guid> guidChannels)
        {
            // Sends the whole list of channel guids and gets back one boolean for the list as a
            // whole, not an answer for each channel.
            return wrapper.Execute(proxy => proxy.IsFolderRecording(guidChannels));
        }

        public void Reserve(MarshalRecordFolder folder)
        {
            // The lambda returns nothing, so the form of Execute that takes no result is used, and
            // nothing comes back to the caller.
            wrapper.Execute(proxy => proxy.Reserve(folder));
        }

        /// <summary>
        /// Получить все каналы, которые пишут в папку folder
        /// </summary>
        public IEnumerable<Guid> GetChannelsGuids(MarshalRecordFolder folder)
        {
            return wrapper.Execute(proxy => proxy.GetChannelsGuids(folder));
        }

        /// <summary>
        /// set channel recording folder
        /// </summary>
        public void SetChannelToRecordFolder(MarshalChannel mChannel, Guid mFolderGuid)
        {
            // Sends the full channel object but only the folder's guid, and Save returns such a
            // guid, so a folder that has just been saved can be passed here by its result.
            wrapper.Execute(proxy => proxy.SetChannelToRecordFolder(mChannel, mFolderGuid));
        }

        /// <summary>
        /// get default record folder
        /// </summary>
        public MarshalRecordFolder GetDefaultRecordFolder()
        {
            return wrapper.Execute(proxy => proxy.GetDefaultRecordFolder());
        }

        /// <summary>
        /// Get default record folder guid
        /// </summary>
        /// <returns>Default record folder guid</returns>
        public Guid? GetDefaultRecordFolderGuid()
        {
            // The result is nullable, so the server can answer with no default folder, and callers
            // must check HasValue before they use it.
            return wrapper.Execute(proxy => proxy.GetDefaultRecordFolderGuid());
        }

        public MarshalCanCreateFolder CanCreate(MarshalRecordFolder mRecordFolder)
        {
            return wrapper.Execute(proxy => proxy.CanCreate(mRecordFolder));
        }

        /// <summary>
        /// Get all folders by server
        /// </summary>
        public List<MarshalRecordFolder> GetAllByServer(Guid serverGuid)
        {
            return wrapper.Execute(proxy => proxy.GetAllByServer(serverGuid));
        }

        public bool CheckAccessible(string path)
        {
            return wrapper.Execute(proxy => proxy.CheckAccessible(path));
        }
    }
}
