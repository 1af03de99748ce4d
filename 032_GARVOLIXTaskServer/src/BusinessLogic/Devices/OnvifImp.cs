/*
 * Business logic for ONVIF records. FindByDeviceGuid passes straight to the repository, and
 * FillData is empty, so loaded entities get nothing extra attached.
 */
using System;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.Repository.Interfaces.Devices;
using GARVOLIX.TaskServer.BusinessLogic.Devices.Interfaces;

namespace GARVOLIX.TaskServer.BusinessLogic.Devices
{
    internal class OnvifImp : BusinessLogicBaseImp<MarshalOnvif, IOnvifRepository, MarshalObjects.Validator.IValidator<MarshalOnvif>>, IOnvifImp
    {
        public MarshalOnvif FindByDeviceGuid(Guid deviceGuid)
        {
            return _repository.FindByDeviceGuid(deviceGuid);
        }

        protected override void FillData(MarshalOnvif mEntity, bool isLoadChild = true)
        {
        }
    }
}
