using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using GARVOLIX.MarshalObjects.Marshal;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.TaskServer.Core;
using GARVOLIX.Utils;
using Quartz.Util;

namespace GARVOLIX.TaskServer.BusinessLogic.Helpers
{
    public static class ManualAddHelper
    {
        #region Fill default values

        /// <summary>
        /// Заполнение нового устройства значениями по умолчанию
        /// Возвращает список ошибок
        /// </summary>
        public static IEnumerable<string> TryPatchNewDevice(MarshalDevice newDevice)
        {
            List<string> errorMessages = new List<string>();

            // A missing name only adds an error; the device is still filled in, so callers must
            // check the returned list.
            if (newDevice.Name.IsNullOrWhiteSpace())
            {
                errorMessages.Add(TaskServerResources.ManualAdd_DeviceNameRequired);
            }

            bool ipSpecified = false;
            // A domain name wins over any typed IP: its first resolved address overwrites Ip. Any
            // failure, whether the name check, the DNS lookup or an empty address list, adds one
            // error and leaves Ip unchanged.
            if (!(newDevice.DomainName.IsNullOrWhiteSpace()))
            {
                try
                {
                    IpAddressHelper.CheckDomainName(newDevice.DomainName, true);
                    newDevice.Ip = Dns.GetHostEntry(newDevice.DomainName).AddressList[0].ToString();
                    ipSpecified = true;
                }
                catch (Exception)
                {
                    errorMessages.Add(TaskServerResources.ManualAdd_DomainNameIsWrong);
                }
            }

            if (!ipSpecified && (newDevice.Ip.IsNullOrWhiteSpace()))
            {
                newDevice.Ip = "0.0.0.0";
            }

            // Blank or whitespace-only credentials are stored as empty strings, never null.
            if (newDevice.Password.IsNullOrWhiteSpace())
            {
                newDevice.Password = string.Empty;
            }

            if (newDevice.Login.IsNullOrWhiteSpace())
            {
                newDevice.Login = string.Empty;
            }

            newDevice.ModelName = string.Empty;
            newDevice.Mac = string.Empty;

            // Type 1 and Connected status are set without contacting the device.
            newDevice.DeviceTypeId = 1;
            newDevice.Status = MarshalDeviceStatuses.Connected;

            // Channels are renumbered from 0 in enumeration order, so three channels become 0, 1,
            // 2 whatever numbers they carried.
            int channelNumber = 0;
            foreach (var channel in newDevice.Channels)
            {
                // Each channel gets a new guid here, and the settings below copy it into
                // ChannelGuid, so this must come first.
                channel.Guid = Guid.NewGuid();

                channel.CoupledDevice = newDevice;

                channel.ChannelNumber = channelNumber++;

                channel.IsEnableAudio = true;
                channel.CanDetectMotion = true;

                // New record settings start with recording stopped and stream type 1, each with
                // its own guid.
                channel.RecordSettings = new MarshalChannelRecordSettings {IsCreated = true, Guid = Guid.NewGuid()};

                channel.RecordSettings.RecordMode = RecordMode.Stop;
                channel.RecordSettings.RecordStreamType = 1;

                channel.RecordSettings.Channel = channel;
                channel.RecordSettings.ChannelGuid = channel.Guid;

                // Pre-record settings are created the same way and linked back to the channel,
                // with Duration 3 and Bitrate 1024.
                channel.PreRecordSettings = new MarshalChannelPreRecordSettings {IsCreated = true, Guid = Guid.NewGuid()};

                channel.PreRecordSettings.Channel = channel;
                channel.PreRecordSettings.ChannelGuid = channel.Guid;
                channel.PreRecordSettings.Duration = 3;
                channel.PreRecordSettings.Bitrate = 1024;
            }

            return errorMessages;
        }

        #endregion

        #region Patch with actual info from device

        /// <summary>
        /// Дополнение информации по устройству актуальными данными из устройства
        /// Оставляет неизменными пользовательские данные (такое как Название, описание, HttpPort и тд) в первую очередь вендорские.
        /// Возвращает список ошибок
        /// </summary>
        public static IEnumerable<string> PatchWithActualDeviceInfo(this MarshalDevice mDevice, MarshalDevice actualDevice, bool forceUpdate = false)
        {
            List<string> errorMessages = new List<string>();

            if (mDevice.Channels.Count != actualDevice.Channels.Count)
            {
                // Messages take the device's count first and the stored count second; inputs and
                // outputs follow the same order.
                errorMessages.Add(string.Format(TaskServerResources.ManualAdd_ChannelsNotMatch, actualDevice.Channels.Count, mDevice.Channels.Count));
            }
            if (mDevice.AlarmInPortNum != actualDevice.AlarmInPortNum)
            {
                errorMessages.Add(string.Format(TaskServerResources.ManualAdd_AlarmInputsNotMatch, actualDevice.AlarmInPortNum, mDevice.AlarmInPortNum));
            }
            if (mDevice.AlarmOutPortNum != actualDevice.AlarmOutPortNum)
            {
                errorMessages.Add(string.Format(TaskServerResources.ManualAdd_AlarmOutputsNotMatch, actualDevice.AlarmOutPortNum, mDevice.AlarmOutPortNum));
            }

            // Возвращаем ошибки и не обновляем данные, если forceUpdate не выставлен
            if (errorMessages.Any() && !forceUpdate)
            {
                // Without forceUpdate, any mismatch returns here and mDevice stays unchanged.
                return errorMessages;
            }


            // Можно считать, что Number последовательны, т.к. они перенумерованы при получении их от устройства в GetDeviceInformation
            if (mDevice.Channels.Count < actualDevice.Channels.Count)
            {
                // The actual device's own channel objects beyond the stored count are re-pointed
                // to mDevice and appended: stored 2, actual 4 adds the channels at positions 2 and
                // 3.
                foreach (var channelToAdd in actualDevice.Channels.Skip(mDevice.Channels.Count))
                {
                    var newChannel = channelToAdd;

                    newChannel.CoupledDevice = mDevice;
                    newChannel.DeviceGuid = mDevice.Guid;
                    
                    mDevice.Channels.Add(newChannel);
                }
            }
            else
            {
                // Also reached on equal counts, where Skip yields nothing. Surplus stored channels
                // are marked deleted, not removed: stored 4, actual 2 marks positions 2 and 3.
                // Matching is by position only.
                foreach (var channelToDelete in mDevice.Channels.Skip(actualDevice.Channels.Count))
                {
                    channelToDelete.SetDeleted();
                }
            }

            // Only these hardware fields are taken from the device; name, credentials, address,
            // port and the other user-entered fields stay as stored.
            mDevice.AlarmInPortNum = actualDevice.AlarmInPortNum;
            mDevice.AlarmOutPortNum = actualDevice.AlarmOutPortNum;
            mDevice.VendorId = actualDevice.VendorId;
            mDevice.Vendor = actualDevice.Vendor;
            mDevice.DeviceTypeId = actualDevice.DeviceTypeId;
            mDevice.SerialNo = actualDevice.SerialNo;
            mDevice.Mac = actualDevice.Mac;
            mDevice.ModelName = actualDevice.ModelName;
            mDevice.FirmwareVersion = actualDevice.FirmwareVersion;

            return errorMessages;
        }

        #endregion

        public static bool IsUndefined(this MarshalDevice mDevice)
        {
            return mDevice.VendorId == MarshalVendor.Undefined.Id;
        }

        /// <summary>
        /// True only for an undefined-vendor device with a non-blank login, a nonzero port and a
        /// usable address. Since &amp;&amp; binds tighter than ||, the address fails only when the
        /// IP is the placeholder and no domain name is set.
        /// </summary>
        public static bool IsUndefinedAndReadyToConnect(this MarshalDevice mDevice)
        {
            if (!mDevice.IsUndefined())
            {
                return false;
            }

            if (mDevice.Login.IsNullOrWhiteSpace() ||
                mDevice.HasUndefinedIp() && mDevice.DomainName.IsNullOrWhiteSpace() ||
                mDevice.Port == 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// This is an exact string comparison, so a null or empty Ip returns false.
        /// </summary>
        public static bool HasUndefinedIp(this MarshalDevice mDevice)
        {
            return mDevice.Ip == "0.0.0.0";
        }
        
        public static bool HasDomainName(this MarshalDevice mDevice)
        {
            return !mDevice.DomainName.IsNullOrWhiteSpace();
        }
    }
}
