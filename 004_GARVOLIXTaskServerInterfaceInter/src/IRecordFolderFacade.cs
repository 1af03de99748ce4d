using System;
using System.Collections.Generic;
using System.ServiceModel;
using GARVOLIX.MarshalObjects;
using GARVOLIX.MarshalObjects.Marshal.ArchiveSystemSettings;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.MarshalObjects.Marshal.Security;

namespace GARVOLIX.TaskServer.Interface.Interfaces
{
    /// <summary>
    /// Record folders and which channels write into them.
    /// </summary>
    [ServiceContract]
    public interface IRecordFolderFacade
    {
        [OperationContract]
        Guid Save(MarshalRecordFolder mRecordFolder);

        [OperationContract]
        MarshalRecordFolder GetRecordFolder(Guid channelGuid);

        /// <summary>
        /// Takes several channels at once.
        /// </summary>
        [OperationContract]
        bool IsFolderRecording(List<Guid> guidChannels);

        [OperationContract]
        void Reserve(MarshalRecordFolder folder);

        [OperationContract]
        IEnumerable<Guid> GetChannelsGuids(MarshalRecordFolder folder);

        [OperationContract]
        void SetChannelToRecordFolder(MarshalChannel mChannel, Guid mFolderGuid);

        [OperationContract]
        MarshalRecordFolder GetDefaultRecordFolder();

        /// <summary>
        /// Returns null when no default folder exists.
        /// </summary>
        [OperationContract]
        Guid? GetDefaultRecordFolderGuid();

        [OperationContract]
        List<MarshalRecordFolder> GetAll();

        /// <summary>
        /// Получить все папки записей с диска.
        /// Идентефицикатор папок проставляется только для папок записей выбранного сервера.
        /// </summary>
        /// <param name="serverGuid">GUID сервера для которого нужно пометить папки записей.</param>
        [OperationContract]
        List<MarshalRecordFolder> GetAllByServer(Guid serverGuid);

        ///<summary>
        /// Можно ли присвоить папку для записи указанному новому каналу.
        /// Нового - значит его нет в этой папке ни в базе, ни на диске.
        ///</summary>
        [OperationContract]
        MarshalCanCreateFolder CanCreate(MarshalRecordFolder mRecordFolder);

        ///<summary>Проверка путь на доступность.</summary>
        [OperationContract]
        bool CheckAccessible(string path);
    }
}
