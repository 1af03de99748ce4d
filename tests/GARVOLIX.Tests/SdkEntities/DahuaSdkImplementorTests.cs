/*
 * Checks that the static DahuaSdkImplementor.ConvertDeviceType maps each NetDeviceType series to
 * the DeviceTypes kind the server shows, with NetProductNone falling back to OtherDevice.
 */
using System;
using GARVOLIX.SdkEntities.DeviceOriented;
using GARVOLIX.SdkEntities.DeviceOriented.Dahua;
using GARVOLIX.SdkWrapper.Dahua;
using Xunit;

namespace GARVOLIX.Tests.SdkEntities
{
    public class DahuaSdkImplementorTests
    {
        // The Dahua product series decides the device kind the server shows.
        [Theory]
        [InlineData(NetDeviceType.NetIpcSerial, DeviceTypes.IPCamera)]
        [InlineData(NetDeviceType.NetSdipSerial, DeviceTypes.IPDomeCamera)]
        [InlineData(NetDeviceType.NetNvrSerial, DeviceTypes.NVR)]
        [InlineData(NetDeviceType.NetDvrN51, DeviceTypes.DVR)]
        [InlineData(NetDeviceType.NetProductNone, DeviceTypes.OtherDevice)]
        public void DahuaSeriesMapsToDeviceKind(NetDeviceType netDeviceType, DeviceTypes deviceType)
        {
            // The conversion is static, so no SDK session or device is needed to test the mapping.
            Assert.Equal(deviceType, DahuaSdkImplementor.ConvertDeviceType(netDeviceType));
        }
    }
}
