/*
 * WCF contract that keys window properties by user Guid, IP and workplace name. SaveAll writes a
 * list under that key and GetWindowProperties reads a list for the same three values, while Save
 * stores a single record and returns a Guid.
 */
namespace GARVOLIX.TaskServer.Interface.Interfaces
{
    using System;
    using System.Collections.Generic;
    using System.ServiceModel;
    using GARVOLIX.MarshalObjects.Marshal.SystemMaintenance;
    
    /// <summary>
    /// операции с информацие о положении и размере окна
    /// </summary>
    [ServiceContract]
    public interface IWindowPropertiesFacade
    {
        [OperationContract]
        void SaveAll(Guid user, string ip, string workplaceName, List<MarshalWindowProperties> mWindowsProperties);

        [OperationContract]
        List<MarshalWindowProperties> GetWindowProperties(Guid user, string ip, string workplaceName);

        [OperationContract]
        Guid Save(MarshalWindowProperties mWindowProperties);
    }
}
