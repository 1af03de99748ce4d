/*
 * WCF contract for loading and saving stream settings as a whole, plus separate calls that each
 * store one value: the main-stream flag, the additional-stream flag and the number of open cells.
 */
namespace GARVOLIX.TaskServer.Interface.Interfaces
{
    using System;
    using System.ServiceModel;
    using GARVOLIX.MarshalObjects.Marshal.ArchiveSystemSettings;

    [ServiceContract]
    public interface IStreamsSettingsFacade
    {
        [OperationContract]
        MarshalStreamsSettings Get();

        [OperationContract]
        Guid Save(MarshalStreamsSettings settings);

        [OperationContract]
        void SaveSelectMainStream(bool flag);

        [OperationContract]
        void SaveSelectAdditionalStream(bool flag);

        [OperationContract]
        void SaveNumberOpenCells(int count);
    }
}
