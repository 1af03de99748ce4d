/*
 * Lists, saves and finds ONVIF records, and looks them up by the Guid of the owning device.
 */
using System;
using System.Collections.Generic;
using GARVOLIX.MarshalObjects.Marshal.Device;

namespace GARVOLIX.TaskServer.BusinessLogic.Devices.Interfaces
{
    internal interface IOnvifImp
    {
        List<MarshalOnvif> GetAll();

        Guid Save(MarshalOnvif mOnvif);

        MarshalOnvif FindByDeviceGuid(Guid deviceGuid);
    }
}
