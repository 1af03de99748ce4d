/*
 * Tests of ManualAddHelper on MarshalDevice and of the mapping from a security operation to the
 * object type it guards. Device builds a device with a given vendor id and a given number of
 * channels numbered from zero. It serves both as the stored device and as the device's own report.
 * The refresh is tested unforced and forced, in both directions of channel-count difference.
 * Adding a new device is checked for renumbered channels, a default address, stopped recording and
 * a required name.
 */
using System.Collections.Generic;
using System.Linq;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.MarshalObjects.Marshal.Security;
using GARVOLIX.TaskServer.BusinessLogic.Helpers;
using GARVOLIX.TaskServer.BusinessLogic.Security;
using Xunit;

namespace GARVOLIX.Tests.TaskServerBusinessLogic
{
    // A manually added device is refreshed from what the device itself reports: a differing channel
    // count is an error that leaves the device alone unless the refresh is forced; a forced refresh
    // appends the channels the device reports beyond the stored ones, or marks the surplus deleted.
    public class ManualAddHelperTests
    {
        private static MarshalDevice Device(int channels, int vendorId)
        {
            return new MarshalDevice(null)
            {
                VendorId = vendorId,
                Channels = Enumerable.Range(0, channels).Select(n => new MarshalChannel { ChannelNumber = n }).ToList()
            };
        }

        [Fact]
        public void PatchWithActualDeviceInfo_ChannelCountDiffers_ReportsAndKeepsDevice()
        {
            // Stored: two channels, vendor 1. Reported: four channels, vendor 2. Without force,
            // one error is returned and neither the channels nor the vendor change.
            var stored = Device(2, vendorId: 1);

            var errors = stored.PatchWithActualDeviceInfo(Device(4, vendorId: 2));

            Assert.Single(errors);
            Assert.Equal(2, stored.Channels.Count);
            Assert.Equal(1, stored.VendorId);
        }

        /// <summary>
        /// With (2, 4), two channels are appended, giving 4 with none deleted. With (4, 2), the
        /// count stays 4 and the two surplus channels are only marked deleted.
        /// </summary>
        [Theory]
        [InlineData(2, 4, 4, 0)]
        [InlineData(4, 2, 4, 2)]
        public void PatchWithActualDeviceInfo_Forced_AddsOrDeletesChannels(int stored, int actual, int expectedCount, int expectedDeleted)
        {
            var device = Device(stored, vendorId: 1);

            device.PatchWithActualDeviceInfo(Device(actual, vendorId: 2), forceUpdate: true);

            Assert.Equal(expectedCount, device.Channels.Count);
            Assert.Equal(expectedDeleted, device.Channels.Count(c => c.IsDeleted));
            // Appended channels must point back at the patched device. For (4, 2), Skip(4) leaves
            // nothing, so this check passes with no elements.
            Assert.All(device.Channels.Skip(stored), c => Assert.Same(device, c.CoupledDevice));
            // A forced refresh takes the vendor id from the reported device even though the
            // channel count differed.
            Assert.Equal(2, device.VendorId);
        }

        [Fact]
        public void TryPatchNewDevice_NumbersChannelsFromZeroAndRequiresName()
        {
            var device = Device(3, vendorId: 1);
            // Every channel is given number 7 so that the expected 0, 1, 2 can only come from
            // renumbering.
            device.Channels.ForEach(c => c.ChannelNumber = 7);

            var errors = ManualAddHelper.TryPatchNewDevice(device);

            // Device sets no name, so the one expected error is the missing name.
            Assert.Single(errors);
            Assert.Equal("0.0.0.0", device.Ip);
            Assert.Equal(new[] { 0, 1, 2 }, device.Channels.Select(c => c.ChannelNumber));
            Assert.All(device.Channels, c => Assert.Equal(RecordMode.Stop, c.RecordSettings.RecordMode));
        }

        // Operation codes 1-99 guard system objects, 100-199 channels; anything else guards nothing.
        [Theory]
        [InlineData(MarshalSecurityOperation.Settings, MarshalSecurityObjectType.System)]
        [InlineData(MarshalSecurityOperation.ChannelExport, MarshalSecurityObjectType.Channel)]
        [InlineData(MarshalSecurityOperation.None, MarshalSecurityObjectType.None)]
        public void GetObjectType_ByOperationCodeRange(MarshalSecurityOperation operation, MarshalSecurityObjectType expected)
        {
            Assert.Equal(expected, operation.GetObjectType());
        }
    }
}
