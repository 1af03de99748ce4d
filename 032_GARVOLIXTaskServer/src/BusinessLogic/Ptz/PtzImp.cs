/*
 * Each public call resolves the channel through GetFactory, builds the vendor request from the
 * channel's coupled device and channel number, blocks on the plug-in's answer and passes it
 * through CheckResult. All read-only queries go through GetPtzInformation, so every speed, preset
 * or tour query is a fresh round trip to the device. Tour stops rely on RunningTours, which all
 * instances share, to know which tour number to send.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using GARVOLIX.Exceptions;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.MarshalObjects.Marshal.Ptz;
using GARVOLIX.PluginCore.Results;
using GARVOLIX.PluginCore.Results.Ptz;
using GARVOLIX.TaskServer.BusinessLogic.EntitySystemPerimeter;
using GARVOLIX.TaskServer.BusinessLogic.Helpers;
using GARVOLIX.TaskServer.BusinessLogic.Ptz.Interfaces;
using GARVOLIX.TaskServer.Domains.Factory;

namespace GARVOLIX.TaskServer.BusinessLogic.Ptz
{
    /// <summary>
    /// PTZ commands for a channel: the channel is looked up in the system perimeter and the command
    /// goes to its device through the vendor factory. A command the plug-in reports as failed
    /// throws a BusinessLogicException with the plug-in's error.
    /// </summary>
    internal class PtzImp : IPtzImp
    {
        /// <summary>
        /// The tour last started on each channel, the one its stop names.
        /// </summary>
        private static readonly ConcurrentDictionary<Guid, int> RunningTours = new ConcurrentDictionary<Guid, int>();

        /// <summary>
        /// A channel whose PTZ information cannot be read counts as having no PTZ.
        /// </summary>
        public bool CheckPtzEnable(Guid channel)
        {
            try
            {
                // GetFactory and CheckResult both throw BusinessLogicException, so an unknown
                // channel and a failed information request both give false here.
                return GetPtzInformation(channel).IsEnable;
            }
            catch (BusinessLogicException)
            {
                return false;
            }
        }

        public List<int> GetPresetNumbers(Guid channel)
        {
            var info = GetPtzInformation(channel);
            // For example, MinPesetIndex 1 and MaxPresetIndex 4 give 1, 2, 3, 4.
            return GetNumbers(info.MinPesetIndex, info.MaxPresetIndex);
        }

        public List<int> GetTourNumbers(Guid channel)
        {
            var info = GetPtzInformation(channel);
            return GetNumbers(info.MinTourIndex, info.MaxTourIndex);
        }

        public void PtzGoToPreset(Guid channel, int number)
        {
            MarshalChannel mChannel;
            var factory = GetFactory(channel, out mChannel);
            var device = mChannel.CoupledDevice;
            // The async call is waited on by reading Result, so the caller blocks until the
            // plug-in answers.
            CheckResult(factory.SetPtzPresetAsync(device.VendorId, device.ToPtzPresetInfo(mChannel.ChannelNumber, number)).Result);
        }

        public void PtzTourStart(Guid channel, int number)
        {
            // The tour is recorded only after SetTour succeeds; a failed start throws before
            // RunningTours changes and leaves any earlier entry in place.
            SetTour(channel, number, true);
            RunningTours[channel] = number;
        }

        /// <summary>
        /// The tour running on the channel is stopped, so no tour number is given: the one last
        /// started here, else the channel's first tour.
        /// </summary>
        public void PtzTourStop(Guid channel)
        {
            int number;
            // TryRemove clears the entry, so a second stop without a new start falls back to
            // MinTourIndex. For example, after starting tour 3, the first stop sends 3 and a
            // second stop sends the channel's first tour.
            SetTour(channel, RunningTours.TryRemove(channel, out number) ? number : GetPtzInformation(channel).MinTourIndex, false);
        }

        public void PtzLineScanStart(Guid channel)
        {
            SetLineScan(channel, true);
        }

        public void PtzLineScanStop(Guid channel)
        {
            SetLineScan(channel, false);
        }

        public void PtzMoveOperationStart(Guid channel, PtzParams ptzParams)
        {
            SetMoveOperation(channel, ptzParams, true);
        }

        public void PtzMoveOperationStop(Guid channel, PtzDirection ptzDirectionCommand)
        {
            // The stop is built from the direction alone, not from the params the move was started
            // with.
            SetMoveOperation(channel, new PtzParams(ptzDirectionCommand), false);
        }

        public byte PtzMinSpeed(Guid channel)
        {
            return GetPtzInformation(channel).MinPtzSpeed;
        }

        public byte PtzMaxSpeed(Guid channel)
        {
            return GetPtzInformation(channel).MaxPtzSpeed;
        }

        public byte GetPtzSpeed(Guid channel)
        {
            return GetPtzInformation(channel).Speed;
        }

        public void SetPtzSpeed(Guid channel, byte speed)
        {
            MarshalChannel mChannel;
            var factory = GetFactory(channel, out mChannel);
            var device = mChannel.CoupledDevice;
            CheckResult(factory.SetPtzSpeedAsync(device.VendorId, device.ToPtzSpeedInfo(mChannel.ChannelNumber, speed)).Result);
        }

        private void SetTour(Guid channel, int number, bool isStart)
        {
            MarshalChannel mChannel;
            var factory = GetFactory(channel, out mChannel);
            var device = mChannel.CoupledDevice;
            CheckResult(factory.SetPtzTourAsync(device.VendorId, device.ToPtzTourInfo(mChannel.ChannelNumber, number, isStart)).Result);
        }

        private void SetLineScan(Guid channel, bool isStart)
        {
            MarshalChannel mChannel;
            var factory = GetFactory(channel, out mChannel);
            var device = mChannel.CoupledDevice;
            CheckResult(factory.SetPtzLineScanAsync(device.VendorId, device.ToPtzLineScanInfo(mChannel.ChannelNumber, isStart)).Result);
        }

        private void SetMoveOperation(Guid channel, PtzParams ptzParams, bool isStart)
        {
            MarshalChannel mChannel;
            var factory = GetFactory(channel, out mChannel);
            var device = mChannel.CoupledDevice;
            // Unlike the other commands, the move operation is called synchronously and its result
            // is checked directly.
            CheckResult(factory.SetMoveOperation(device.VendorId, device.ToPtzMoveOperationInfo(mChannel.ChannelNumber, ptzParams, isStart)));
        }

        private PtzInitializationResult GetPtzInformation(Guid channel)
        {
            MarshalChannel mChannel;
            var factory = GetFactory(channel, out mChannel);
            var device = mChannel.CoupledDevice;
            // The token source is created only for this call and disposed once the result is read;
            // it is never cancelled here.
            using (var tokenSource = new CancellationTokenSource())
            {
                var result = factory.GetPtzInformationAsync(device.VendorId, device.ToPtzInformationInfo(mChannel.ChannelNumber), tokenSource).Result;
                CheckResult(result);
                return result.PtzResult;
            }
        }

        private static IVendorFactory GetFactory(Guid channel, out MarshalChannel mChannel)
        {
            // The perimeter and the factory are resolved on every call rather than held in fields.
            mChannel = IoCServiceServer.Instance.Get<ISystemPerimeter>().GetChannel(channel);
            if (mChannel == null)
            {
                throw new BusinessLogicException(string.Format(TaskServerResources.ChannelNotFound, channel));
            }
            return IoCServiceServer.Instance.Get<IVendorFactory>();
        }

        private static void CheckResult(BaseInformationResult result)
        {
            if (!result.ExecuteResult.IsSuccess)
            {
                // The plug-in's error text becomes the exception message.
                throw new BusinessLogicException(result.ExecuteResult.Error);
            }
        }

        /// <summary>
        /// Numbers from min to max, both included; none when max is below min.
        /// </summary>
        private static List<int> GetNumbers(int min, int max)
        {
            // Range takes a count, hence max - min + 1; min 0 and max 0 give one number, 0. When
            // max is below min the list is empty, and Range is never called with a negative count.
            return max < min ? new List<int>() : Enumerable.Range(min, max - min + 1).ToList();
        }
    }
}
