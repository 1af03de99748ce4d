/*
 * WCF contract for reading the settings of one device channel under a template, and for writing
 * settings to several channels of a device in one call.
 */
namespace GARVOLIX.TaskServer.Interface.Interfaces
{
    using System;
    using System.Collections.Generic;
    using System.ServiceModel;
    using GARVOLIX.MarshalObjects.Marshal.Device;

    [ServiceContract]
    public interface ISettingsFacade
    {
        [OperationContract]
        MarshalSettings GetSettings(Guid deviceGuid, Guid channelGuid, Guid templateGuid);

        /// <summary>
        /// Channels are passed here as int numbers, while GetSettings takes a channel Guid. The C#
        /// compiler fills in the null default for paramsCollection when a caller omits it.
        /// </summary>
        [OperationContract]
        MarshalSetResult SetSettings(
            Guid deviceGuid,
            IEnumerable<int> channelNumbers,
            Guid templateGuid,
            IDictionary<string, string> paramsCollection = null);
    }
}
