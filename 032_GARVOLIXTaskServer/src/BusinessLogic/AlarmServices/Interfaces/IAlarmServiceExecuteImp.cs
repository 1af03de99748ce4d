/*
 * Extends the execute facade from the WCF contracts namespace with a stop operation scoped to one
 * device.
 */
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.TaskServer.Wcf.Contracts;

namespace GARVOLIX.TaskServer.BusinessLogic.AlarmServices.Interfaces
{
    interface IAlarmServiceExecuteImp : IAlarmServiceExecuteFacade
    {
        void StopForDevice(MarshalDevice device);
    }
}
