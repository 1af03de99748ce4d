/*
 * Extends the record folder facade with a Guid lookup whose isLoadChild flag defaults to true, a
 * separate GetByGuidTopData lookup, and a list of folders for one archive settings Guid.
 */
using GARVOLIX.MarshalObjects.Marshal.ArchiveSystemSettings;
using GARVOLIX.TaskServer.Interface.Interfaces;
using System;
using System.Collections.Generic;

namespace GARVOLIX.TaskServer.BusinessLogic.ArchiveSystemSettings.Interfaces
{
    interface IRecordFolderImp : IRecordFolderFacade
    {
        MarshalRecordFolder GetByGuid(Guid recordFolderGuid, bool isLoadChild = true);
        MarshalRecordFolder GetByGuidTopData(Guid recordFolderGuid);

        List<MarshalRecordFolder> GetByArchiveSettingGuid(Guid archiveSettingGuid);
    }
}
