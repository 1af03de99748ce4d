/*
 * Declares a WCF service contract through which a client fetches the alarm window settings as one
 * marshalled object and sends them back to be stored.
 */
using System.ServiceModel;


using GARVOLIX.MarshalObjects;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Rules.Windows;

namespace GARVOLIX.TaskServer.Interface.Interfaces
{
    [ServiceContract()]
    public interface IApplicationSettingsFacade
    {
        [OperationContract()]
        MarshalAlarmWindowSettings Get();

        [OperationContract()]
        void Save(MarshalAlarmWindowSettings settings);
    }
}
