/*
 * Checks the PTZ facade's tour start and stop against fake perimeter and vendor-factory services
 * registered on the shared TestServer. Every SetPtzTourAsync call the facade makes is logged as
 * text, so the log shows which tour number each stop carries.
 */
using System;
using System.Collections.Generic;
using GARVOLIX.MarshalObjects.Marshal;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.PluginCore.Info.Ptz;
using GARVOLIX.PluginCore.Results;
using GARVOLIX.PluginCore.Results.Ptz;
using GARVOLIX.TaskServer.BusinessLogic.EntitySystemPerimeter;
using GARVOLIX.TaskServer.Domains.Factory;
using GARVOLIX.TaskServer.TaskServerFacade.Ptz;
using Xunit;

namespace GARVOLIX.Tests.TaskServerBusinessLogic
{
    public class PtzTourTests
    {
        /// <summary>
        /// The operator's stop names no tour: the plug-in is asked to stop the tour last started on the
        /// channel (tours of a HikVision device are numbered 1 to 32), or, with none started here, the
        /// channel's first tour.
        /// </summary>
        [Fact]
        public void TourStopNamesTheRunningTour()
        {
            var device = new MarshalDevice(null) { Guid = Guid.NewGuid(), Ip = "127.0.0.1", Port = 8000, VendorId = 2, Vendor = MarshalVendor.HikVision };
            var channel = new MarshalChannel { Guid = Guid.NewGuid(), ChannelNumber = 0, CoupledDevice = device };
            var tours = new List<string>();
            // GetChannel always returns this one channel, whatever Guid is asked for.
            TestServer.Instance.Fake<ISystemPerimeter>(TestServer.Call("GetChannel", args => channel));
            TestServer.Instance.Fake<IVendorFactory>(
                TestServer.Call("SetPtzTourAsync", args =>
                {
                    // The tour request is the second argument of the faked call.
                    var info = (PtzTourInfo)args[1];
                    // Each plug-in tour call becomes "start N" or "stop N" in call order, so the
                    // final assert checks both the numbers and the sequence.
                    tours.Add((info.IsStart ? "start " : "stop ") + info.Number);
                    return System.Threading.Tasks.Task.FromResult(new PtzTourResult(info, new TaskExecuteResult(TimeSpan.Zero)));
                }),
                TestServer.Call("GetPtzInformationAsync", args => System.Threading.Tasks.Task.FromResult(new PtzInformationResult((PtzInformationInfo)args[1],
                    new PtzInitializationResult(true, 1, 7, 1, 255, 1, 32), new TaskExecuteResult(TimeSpan.Zero)))));
            var ptz = new PtzFacade();

            // The start reaches the plug-in unchanged and is logged as "start 3".
            ptz.PtzTourStart(channel.Guid, 3);
            ptz.PtzTourStop(channel.Guid);
            // This second stop comes after the started tour was already stopped, so it has no
            // running tour to name and falls back to tour 1.
            ptz.PtzTourStop(channel.Guid);

            Assert.Equal(new[] { "start 3", "stop 3", "stop 1" }, tours);
        }
    }
}
