/*
 * Reads and writes device settings through vendor plugins, for a device, an optional channel and a
 * group template. GetSettings asks for the settings of the template's type and converts a
 * non-empty answer into MarshalSettings. SetSettings merges caller parameters with the template's
 * non-empty values and sends them for the given channel numbers. It then maps each per-channel
 * plugin result to a MarshalDeviceSetResult. Both paths find the device in the system perimeter
 * and, for a NotAvailable device, build results locally instead of calling the plugin; plugin
 * calls block on Task.Result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.MarshalObjects.Marshal.Device.GroupConfig;
using GARVOLIX.PluginCore.Info.Connect;
using GARVOLIX.PluginCore.Results.Settings;
using GARVOLIX.TaskServer.BusinessLogic.Converters;
using GARVOLIX.TaskServer.BusinessLogic.Devices.GroupConfig;
using GARVOLIX.TaskServer.BusinessLogic.Devices.Interfaces;
using GARVOLIX.TaskServer.BusinessLogic.EntitySystemPerimeter;
using GARVOLIX.TaskServer.BusinessLogic.Helpers;
using GARVOLIX.TaskServer.Core;
using GARVOLIX.TaskServer.Domains.Factory;
using GARVOLIX.TaskServer.Interface.Interfaces;

namespace GARVOLIX.TaskServer.BusinessLogic.Devices
{
    public class SettingsImp : ISettingsImp, ISettingsFacade
    {
        #region Fields
        private readonly IVendorFactory _vendorFactory = IoCServiceServer.Instance.Get<IVendorFactory>();
        private readonly IGroupTemplatesImp _groupTemplatesImp = IoCServiceServer.Instance.Get<IGroupTemplatesImp>();
        #endregion

        #region Implementation of ISettingsFacade

        public MarshalSettings GetSettings(Guid deviceGuid, Guid channelGuid, Guid templateGuid)
        {
            // A Fail device yields an empty settings dictionary here, so the count check below
            // returns null for it as well as for a device that reported nothing. The device is
            // asked for the settings of the template's type, as SetSettings writes them.
            var readResult = GetSettingsInformationResult(deviceGuid, channelGuid, _groupTemplatesImp.GetTemplate(templateGuid).TemplateTypeGuid);
            // Returns null when the device reported no settings; otherwise the answer is converted
            // for the given channel.
            return readResult.InitializationResult.SettingsInfo.Count > 0 ?
                DeviceResultConverter.ToMarshalSettings(readResult, channelGuid) : null;
        }

        /// <summary>
        /// When paramsCollection is null, only the template's values are sent.
        /// </summary>
        public MarshalSetResult SetSettings(Guid deviceGuid, IEnumerable<int> channelNumbers, Guid templateGuid,
            IDictionary<string, string> paramsCollection = null)
        {
            var perimeter = IoCServiceServer.Instance.Get<ISystemPerimeter>();
            var device = perimeter.GetDevice(deviceGuid);
            var groupTemplate = _groupTemplatesImp.GetTemplate(templateGuid);
            // For example, caller values {a:1} merged with template values a=2, b=3 and c="" give
            // {a:1, b:3}: the caller wins on a, and empty template values are never sent.
            var settings = new Dictionary<string, string>();
            if (paramsCollection != null)
                foreach (var param in paramsCollection)
                {
                    // Caller parameters are copied first; a template value with the same
                    // abbreviation is skipped below, so the caller's value is kept.
                    settings.Add(param.Key, param.Value);
                }
            try
            {
                // A template that is not found sends nothing and falls through to the empty result
                // at the end.
                if (groupTemplate != null)
                {
                    foreach (var value in groupTemplate.Values)
                    {
                        // Keys are matched with the dictionary's default comparer, which is
                        // ordinal and case-sensitive.
                        if (value.Value != String.Empty && !settings.ContainsKey(value.Setting.Abbrv))
                            settings.Add(value.Setting.Abbrv, value.Value);
                    }

                    var result = GetSettingsSetResult(deviceGuid, groupTemplate.TemplateTypeGuid,
                        channelNumbers, settings);
                    // One MarshalDeviceSetResult is produced per plugin channel result, keeping
                    // its number, success flag, error code and message.
                    var marshalResult = new MarshalSetResult
                        (result.SettingsInitializationResult.ResultCollection.Select(
                        channelResult => new MarshalDeviceSetResult(device.Guid, channelResult.ChannelNumber,
                        channelResult.IsSuccess, channelResult.ErrorCode, channelResult.Message)).ToList());
                    return marshalResult;
                }
            }
            catch (Exception)
            {
                // Any exception from the plugin call or the mapping gives the same empty list that
                // callers see for a missing template.
                return new MarshalSetResult(new List<MarshalDeviceSetResult>());
            }
            return new MarshalSetResult(new List<MarshalDeviceSetResult>());
        }

        private SettingsInformationResult GetSettingsInformationResult(Guid deviceGuid, Guid channelGuid, Guid templateTypeGuid)
        {

            var perimeter = IoCServiceServer.Instance.Get<ISystemPerimeter>();
            MarshalDevice mDevice = perimeter.GetDevice(deviceGuid);
            // Guid.Empty is sent as channel number 0; any other GUID is resolved to its channel
            // number through the perimeter.
            var ch = 0;
            if (!channelGuid.Equals(Guid.Empty)) ch = perimeter.GetChannel(channelGuid).ChannelNumber;
            var deviceInfo = mDevice.ToSettingsInformationInfo(ch, templateTypeGuid);
            if (mDevice.Status == MarshalDeviceStatuses.NotAvailable)
            {
                // The empty dictionary makes GetSettings return null for an unreachable device.
                return new SettingsInformationResult(
                    deviceInfo, new SettingsInitializationResult(new Dictionary<string, string>()),
                    new GARVOLIX.PluginCore.Results.TaskExecuteResult(TimeSpan.Zero));
            }

            return _vendorFactory.GetSettingsIformationAsync(mDevice.VendorId, deviceInfo, null).Result;
        }

        SetSettingsInformationResult GetSettingsSetResult(Guid deviceGuid, Guid templateTypeGuid,
            IEnumerable<int> channelsNumbers, IDictionary<string, string> settings)
        {
            var perimeter = IoCServiceServer.Instance.Get<ISystemPerimeter>();
            var mDevice = perimeter.GetDevice(deviceGuid);
            // The sequence is materialised once because it is enumerated several times below; a
            // sequence that is already an IList is reused as is.
            var channelsNumbersConv = channelsNumbers as IList<int> ?? channelsNumbers.ToList();
            var deviceInfo = new PluginCore.Info.Settings.SetSettingsInformationInfo
                (mDevice.ToDeviceInfo(), templateTypeGuid, settings, channelsNumbersConv);
            if (mDevice.Status == MarshalDeviceStatuses.NotAvailable)
            {
                var chResults = new List<PluginCore.Results.Settings.SetSettingsResult>();
                // Each requested channel gets a failed result carrying the formatted connection
                // error. With no channels, a single failed entry for channel 0 with an empty
                // message is returned, so callers never get an empty list here.
                if (channelsNumbersConv.Any())
                {
                    chResults.AddRange(channelsNumbersConv.Select(channelNumber =>
                        new PluginCore.Results.Settings.SetSettingsResult(
                            deviceGuid, channelNumber, false, 0, string.Format(TaskServerResources.VendorFactory_ConnectToDeviceAsync_IsError, deviceGuid, mDevice.Login, "********"))));
                }
                else
                {
                    chResults.Add(new PluginCore.Results.Settings.SetSettingsResult(
                            deviceGuid, 0, false, 0, "")); 
                }
                return new SetSettingsInformationResult
                    (deviceInfo, new SetSettingsInitializationResult(chResults),
                    new PluginCore.Results.TaskExecuteResult(TimeSpan.Zero));
            }

            // This blocks until the plugin has applied the settings; its per-channel results are
            // mapped in SetSettings.
            return _vendorFactory.SetSettingsIformationAsync(mDevice.VendorId, deviceInfo, null).Result;
        }
        #endregion
    }
}
