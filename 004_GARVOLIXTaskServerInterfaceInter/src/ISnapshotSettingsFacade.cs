/*
 * Declares a WCF service contract for fetching and saving snapshot settings, either as one whole
 * object or per snapshot type.
 */
using System;
using System.ServiceModel;


using GARVOLIX.MarshalObjects;
using GARVOLIX.MarshalObjects.Marshal.ArchiveSystemSettings;

namespace GARVOLIX.TaskServer.Interface.Interfaces
{
    [ServiceContract()]
    public interface ISnapshotSettingsFacade
    {       
        [OperationContract()]
        MarshalSnapshotSettings Get();

        [OperationContract()]
        Guid Save(MarshalSnapshotSettings settings);

        /// <summary>
        /// Updates only the count for the given snapshot type, without sending the full settings
        /// object.
        /// </summary>
        [OperationContract()]
        void SaveSnapshotCount(MarshalSnapshotTypes type, int count);

        [OperationContract()]
        void SaveSnapshotInterval(MarshalSnapshotTypes type, int interval);        
    }
}
