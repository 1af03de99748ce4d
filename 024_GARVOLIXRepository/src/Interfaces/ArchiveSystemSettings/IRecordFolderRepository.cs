/*
 * Repository for record folders, adding queries by archive setting or by server, a default-folder
 * setter and a path check scoped to one archive setting.
 */
namespace GARVOLIX.Repository.Interfaces.ArchiveSystemSettings
{
    using System;
    using System.Collections.Generic;

    using GARVOLIX.MarshalObjects.Marshal.ArchiveSystemSettings;
    using GARVOLIX.Repository.Interfaces.Utils;

    public interface IRecordFolderRepository : IRepository<MarshalRecordFolder>
    {
        /// <summary>
        /// Takes a list of folder Guids but returns a list of int values rather than Guids.
        /// </summary>
        List<int> DeleteNotExists(List<Guid> guidFolders);

        void SetDefaultRecordFolder(Guid folderId);

        List<MarshalRecordFolder> GetByArchiveSettingGuid(Guid archiveSettingGuid);

        List<MarshalRecordFolder> GetAllByServer(Guid serverGuid);

        bool IsExistPath(string path, Guid archiveSettingGuid);
    }
}
