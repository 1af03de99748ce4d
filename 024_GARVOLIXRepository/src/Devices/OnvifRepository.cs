/*
 * Maps ONVIF records, each holding a device service URL tied to one device, between database rows
 * and marshal objects. FindByDeviceGuid fetches a device's record through GetOrAddToCache, keyed
 * on the device Guid, and builds the marshal object only when the factory actually runs. The
 * write-side Update resolves the device Guid back to a DEVICE row ID.
 */
using System;
using System.Linq;
using GARVOLIX.Data;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.Repository.Interfaces.Devices;

namespace GARVOLIX.Repository.Devices
{
    public class OnvifRepository : RepositoryBase<ONVIF, MarshalOnvif>, IOnvifRepository
    {
        #region Implementation of IOnvifRepository

        public MarshalOnvif FindByDeviceGuid(Guid deviceGuid)
        {
            // The factory returns null when no ONVIF row has a matching DEVICE, and
            // GetOrAddToCache decides whether that null is kept.
            return GetOrAddToCache(() =>
            {
                using (var context = GarvolixVmsManager.Get)
                {
                    var sDeviceGuid = deviceGuid.ToString();
                    // The device Guid is compared as text and is converted outside the lambda, so
                    // the query uses a plain string; rows with no DEVICE are skipped.
                    var onvif = context.ONVIF.FirstOrDefault(rtsp => rtsp.DEVICE != null && (rtsp.DEVICE.GUID == sDeviceGuid));

                    if (onvif != null)
                    {
                        var marshalObject = CreateMarshalEntity();
                        Update(marshalObject, onvif, context);
                        return marshalObject;
                    }
                }
                return null;
            }, deviceGuid);
        }

        #endregion

        #region Overrides

        protected override MarshalOnvif CreateMarshalEntity()
        {
            return new MarshalOnvif();
        }

        protected override int GetId(ONVIF dbEntity)
        {
            return dbEntity.ID;
        }

        protected override string GetGuid(ONVIF dbEntity)
        {
            return dbEntity.GUID;
        }

        protected override void BeforeRemove(ONVIF dbEntity)
        {
        }

        protected override void Update(MarshalOnvif mEntity, ONVIF dbEntity, GarvolixVmsManager context)
        {
            mEntity.Guid = Guid.Parse(dbEntity.GUID);
            // A record with no device maps to Guid.Empty instead of failing on the null
            // navigation.
            mEntity.DeviceGuid = dbEntity.DEVICE != null ? Guid.Parse(dbEntity.DEVICE.GUID) : Guid.Empty;
            mEntity.UrlDeviceService = dbEntity.URL_DEVICE_SERVICE;
        }

        protected override void Update(ONVIF dbEntity, MarshalOnvif mEntity, GarvolixVmsManager context, bool isCreating = false)
        {
            dbEntity.ID = GetDbId(mEntity.Guid);
            dbEntity.GUID = mEntity.Guid.ToString();
            // The reverse of the read: the device Guid becomes the DEVICE row's ID.
            dbEntity.DEVICE_ID =
                GetDbId<DEVICE>(mEntity.DeviceGuid, device => device.ID);
            dbEntity.URL_DEVICE_SERVICE = mEntity.UrlDeviceService;
        }

        #endregion
    }
}
