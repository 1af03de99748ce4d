using System;
using System.Collections.Generic;
using System.ServiceModel;
using GARVOLIX.MarshalObjects;
using GARVOLIX.MarshalObjects.Marshal.Archive;

namespace GARVOLIX.TaskServer.Interface.Interfaces
{
    //Обвертка для сохранения интерфейсов RecordFilesFacade
    //Интерфейс нужно использовать в основном приложении, что бы получить доступ к IRecordFilesFacade
    #region Interface - IRecordFilesFacade 

    [ServiceContract]
    public interface IRecordFilesFacade 
    {
        /// <summary>
        /// Returns the files between from and till for one channel.
        /// </summary>
        [OperationContract]
        IList<MarshalRecordFile> GetRecordFilesInInterval(Guid channel, DateTime from, DateTime till);

        [OperationContract]
        Int32 GetRecordFilesNumberInInterval(Guid channel, DateTime from, DateTime till);
    
        /// <summary>
        /// The snapshot comes back as raw bytes scaled to width and height.
        /// </summary>
        [OperationContract]
        Byte[] GetReordFileSnapshot(Guid channel, DateTime timeStamp, Int32 width, Int32 height);
    }
    #endregion
    
}
