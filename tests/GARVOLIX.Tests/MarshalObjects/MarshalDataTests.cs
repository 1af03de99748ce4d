/*
 * Checks the in-memory rules of marshal objects, built directly without a server. The tests cover
 * save-state flags with backup and restore, the mapping from vendor id to vendor, deep cloning of
 * devices, parsing a pack fragment's interval from JSON, and how a node perimeter merges an update
 * sent by one node.
 */
using System;
using GARVOLIX.MarshalObjects.Marshal;
using GARVOLIX.MarshalObjects.Marshal.Configs;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.MarshalObjects.Marshal.Export;
using GARVOLIX.MarshalObjects.Marshal.Nodes.ClientServer;
using GARVOLIX.MarshalObjects.NodePerimeter;
using Xunit;

namespace GARVOLIX.Tests.MarshalObjects
{
    public class MarshalDataTests
    {
        [Fact]
        public void SavedObjectNeedsNoSaveAndRestoreReturnsToBackedUpState()
        {
            var device = new MarshalDevice(null);
            device.SetCreated();
            // BackupState captures the created state before the object is marked saved, so
            // RestoreState goes back to created and clears IsSavedOk.
            device.BackupState();
            Assert.True(device.NeedToSave());

            device.SetSavedOk();
            Assert.True(device.IsSavedOk);
            Assert.False(device.NeedToSave());

            device.RestoreState();
            Assert.True(device.IsCreated);
            Assert.False(device.IsSavedOk);
        }

        [Theory]
        [InlineData(1, "Dahua")]
        [InlineData(4, "Xm")]
        [InlineData(5, "Onvif")]
        [InlineData(999, "Unknown")]
        public void VendorIdTurnsIntoTheKnownVendor(int id, string name)
        {
            var vendor = (MarshalVendor)id;
            Assert.Equal(name, vendor.ToString());
            // For an unknown id this compares Unknown with the vendor of Unknown's own Id, not
            // with 999.
            Assert.True(vendor == (MarshalVendor)vendor.Id);
        }

        [Fact]
        public void DeepCloneCopiesChannelsAndServers()
        {
            var device = new MarshalDevice(new MarshalConfigServer { ServerId = "node-1" }) { Name = "cam", Vendor = MarshalVendor.Dahua };
            device.Channels.Add(new MarshalChannel { Name = "ch1" });

            var copy = device.DeepClone();
            // Editing the copy's channel must leave the original's channel untouched.
            copy.Channels[0].Name = "changed";

            Assert.Equal("ch1", device.Channels[0].Name);
            Assert.NotSame(device.Server, copy.Server);
            // The clone holds a new server object that is equal by value.
            Assert.True(device.Server.Equals(copy.Server));
            Assert.True(copy.Vendor == MarshalVendor.Dahua);
        }

        [Fact]
        public void FragmentReadsTheIntervalItIsMadeFrom()
        {
            var fragment = new MarshalPackFragment("{\"Start\":\"2020-05-01T23:00:00\",\"End\":\"2020-05-02T01:30:00\"}");

            // Date is the day the interval starts, even though the interval ends on the next day.
            Assert.Equal(new DateTime(2020, 5, 1), fragment.Date);
            Assert.Equal(new DateTime(2020, 5, 1, 23, 0, 0), fragment.DateStart);
            Assert.Equal(new DateTime(2020, 5, 2, 1, 30, 0), fragment.DateEnd);
            // JSON that has neither Start nor End is refused with FormatException.
            Assert.Throws<FormatException>(() => new MarshalPackFragment("{}"));
        }

        /// <summary>
        /// An empty subclass that exists only so the tests can create a NodeSystemPerimeter.
        /// </summary>
        private class TestPerimeter : NodeSystemPerimeter
        {
        }

        [Fact]
        public void PerimeterFromAnotherNodeIsMergedIntoTheSameServersDevices()
        {
            var local = new TestPerimeter();
            var kept = new MarshalDevice(new MarshalConfigServer { ServerId = "node-1" }) { Guid = Guid.NewGuid(), Name = "old" };
            var gone = new MarshalDevice(new MarshalConfigServer { ServerId = "node-1" }) { Guid = Guid.NewGuid(), Name = "gone" };
            var other = new MarshalDevice(new MarshalConfigServer { ServerId = "node-2" }) { Guid = Guid.NewGuid(), Name = "other" };
            local.Add(kept, false);
            local.Add(gone, false);
            local.Add(other, false);

            // What node-1 sends: its own copy of the server and of the device, renamed.
            var incoming = new MarshalPerimeter { Server = new MarshalConfigServer { ServerId = "node-1" } };
            incoming.Devices.Add(new MarshalDevice(new MarshalConfigServer { ServerId = "node-1" }) { Guid = kept.Guid, Name = "new" });
            // Update replaces node-1's devices with the incoming list. The kept device is updated
            // in place: it is the same object with the new name. The gone device is removed, and
            // node-2's device stays, which leaves 2 devices.
            local.Update(incoming);

            Assert.Equal(2, local.Perimeter.Devices.Count);
            Assert.Equal("new", kept.Name);
            Assert.Contains(other, local.Perimeter.Devices);
            Assert.DoesNotContain(gone, local.Perimeter.Devices);
        }
    }
}
