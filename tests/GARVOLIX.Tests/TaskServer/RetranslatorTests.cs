/*
 * Tests of the relay side of the task server: the per-client start tokens of
 * RetranslatorServiceTaskHelper, the stop of a device replay when its archive streamer is
 * disposed, and how the UDP listener splits one frame into datagrams. Each helper test works on
 * its own new helper. The streamer test swaps the vendor factory for a fake that counts replay
 * stops and removes it afterwards. The UDP test receives on a multicast group joined from a free
 * local port.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using GARVOLIX.MarshalObjects.Marshal.Archive;
using GARVOLIX.MarshalObjects.Marshal.Configs;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.MarshalObjects.Tasks.Retranslator;
using GARVOLIX.TaskServer.Core;
using GARVOLIX.TaskServer.Domains.Factory;
using GARVOLIX.TaskServer.Retranslator.Helpers;
using GARVOLIX.TaskServer.Retranslator.Listeners.Udp;
using GARVOLIX.TaskServer.Retranslator.Streamers.Archive;
using Xunit;

namespace GARVOLIX.Tests.TaskServer
{
    public class RetranslatorTests
    {
        [Fact]
        public void CreateOrUpdate_CancelsTheEarlierStartOfTheSameClientAndThreadOnly()
        {
            var helper = new RetranslatorServiceTaskHelper();
            var thread = Guid.NewGuid();
            // The same thread Guid with a different client address makes a second, separate key.
            var first = helper.CreateOrUpdate(new RetranslatorId("10.0.0.1", thread));
            var other = helper.CreateOrUpdate(new RetranslatorId("10.0.0.2", thread));

            // Same client and thread as the first start, so only the first token is expected to be
            // cancelled.
            var second = helper.CreateOrUpdate(new RetranslatorId("10.0.0.1", thread));

            Assert.True(first.IsCancellationRequested);
            Assert.False(second.IsCancellationRequested);
            Assert.False(other.IsCancellationRequested);

            // Cancel by id reaches the token now held for that key, which is the second one.
            helper.Cancel(new RetranslatorId("10.0.0.1", thread));
            Assert.True(second.IsCancellationRequested);
            helper.Cancel(new RetranslatorId("10.0.0.2", thread));
        }

        [Fact]
        public void CreateOrUpdate_WithoutNew_OnlyCancels()
        {
            var helper = new RetranslatorServiceTaskHelper();
            var id = new RetranslatorId("10.0.0.3", Guid.NewGuid());
            var first = helper.CreateOrUpdate(id);

            // With false, the earlier token is cancelled and the returned one cannot be cancelled
            // at all.
            var none = helper.CreateOrUpdate(id, false);

            Assert.True(first.IsCancellationRequested);
            Assert.False(none.CanBeCanceled);
        }

        /// <summary>
        /// A device record relay disposed while it runs (its task's stop for all) stops the device's replay.
        /// </summary>
        [Fact]
        public void DeviceFileStreamer_DisposedWhileRunning_StopsTheDeviceReplay()
        {
            // A loopback relay is set only when the current server has none, so an existing one is
            // kept.
            if (ServerNodeParameters.Instance.CurrentServer.ConfigRetranslator == null)
            {
                ServerNodeParameters.Instance.CurrentServer.ConfigRetranslator = new MarshalConfigRetranslator { IP = "127.0.0.1" };
            }
            var stops = 0;
            // The fake counts each DeviceOnlineRecordStopAsync call and returns null instead of
            // going to a vendor.
            TestServer.Instance.Fake<IVendorFactory>(TestServer.Call("DeviceOnlineRecordStopAsync", args => { stops++; return null; }));
            try
            {
                var device = new MarshalDevice(null) { Guid = Guid.NewGuid(), Ip = "127.0.0.1", Port = 8000, VendorId = 2 };
                var channel = new MarshalChannel { Guid = Guid.NewGuid(), ChannelNumber = 0, CoupledDevice = device };
                // A record from midnight to now, replayed with no offset and its own token source.
                var streamer = new ArchiveTcpDeviceFileStreamer(device, channel, new MarshalDeviceRecord { StartTime = DateTime.Today, EndTime = DateTime.Now },
                    TimeSpan.Zero, new CancellationTokenSource());
                streamer.Start();

                streamer.Dispose();

                // Dispose right after Start must have led to at least one stop call.
                Assert.NotEqual(0, stops);
            }
            finally
            {
                // Removing the fake keeps it from reaching later tests.
                TestServer.Instance.Fakes.Remove(typeof(IVendorFactory));
            }
        }

        /// <summary>
        /// A UDP relay sends a frame to its multicast group in datagrams of at most 65000 bytes and
        /// returns for the next frame.
        /// </summary>
        [Fact]
        public void UdpListener_SendsAFrameInDatagramsOfAtMost65000Bytes()
        {
            var group = IPAddress.Parse("239.255.68.1");
            using (var receiver = new UdpClient(new IPEndPoint(IPAddress.Any, 0)))
            {
                receiver.JoinMulticastGroup(group);
                // Without a timeout, a missing datagram would block Receive forever instead of
                // failing the test.
                receiver.Client.ReceiveTimeout = 5000;
                // The buffer must hold all 140000 bytes, since every datagram is sent before any
                // is read.
                receiver.Client.ReceiveBufferSize = 1024 * 1024;
                var listener = new UdpServerListener(group.ToString(), ((IPEndPoint)receiver.Client.LocalEndPoint).Port, new CancellationTokenSource());
                listener.Start();
                try
                {
                    // The send runs on another task, so a send that never returns fails the Wait
                    // instead of hanging the test.
                    var send = System.Threading.Tasks.Task.Factory.StartNew(() => listener.NewFrameData(new byte[140000]));
                    Assert.True(send.Wait(TimeSpan.FromSeconds(5)), "the frame is still being sent");

                    var sizes = new List<int>();
                    var from = new IPEndPoint(IPAddress.Any, 0);
                    for (var i = 0; i < 3; i++)
                    {
                        sizes.Add(receiver.Receive(ref from).Length);
                    }
                    // 140000 bytes split at 65000 gives 65000 + 65000 + 10000.
                    Assert.Equal(new[] { 65000, 65000, 10000 }, sizes);
                }
                finally
                {
                    listener.Stop();
                    listener.Dispose();
                }
            }
        }
    }
}
