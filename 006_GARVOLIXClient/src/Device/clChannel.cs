/*
 * Holds the client-side state of one device channel and converts it to and from the MarshalChannel
 * transfer object. The constructor taking a MarshalChannel and both Load methods fill every field
 * through Update. CreateMarshal builds the reverse object, and Save sends it through a channel
 * facade. Queries for record files, recording state, RTSP links and stream parameters go through
 * the facade bound to the coupled device's server. Because of that, Server, and with it Equals and
 * GetHashCode, depend on whether a coupled device is set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ninject;
using GARVOLIX.Client.Configs;
using GARVOLIX.Client.Schedule;
using GARVOLIX.Client.Wcf;

using GARVOLIX.MarshalObjects.Helpers;
using GARVOLIX.MarshalObjects.Marshal.Archive;
using GARVOLIX.MarshalObjects.Marshal;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.TaskClient.Core;
using GARVOLIX.MarshalObjects.NodePerimeter;
using GARVOLIX.TaskClient.Perimeters;

namespace GARVOLIX.Client.Device
{
    public class clChannel : clObject
    {
        public clDevice CoupledDevice
        {
            get;
            set;
        }

        /// <summary>
        /// Null until a coupled device is assigned, and the facade calls below receive that null as
        /// their server argument. Virtual, so a derived channel can supply its own server.
        /// </summary>
        public virtual Configs.clConfigServer Server
        {
            get
            {
                if (CoupledDevice != null)
                {
                    return CoupledDevice.Server;
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Backing fields let the setters raise PropertyChanged only when the text really changes.
        /// </summary>
        private string _isRecordedStatus;
        private string _isPreRecordedStatus;

        public string Name
        {
            get;
            set;
        }

        private List<clStream> _streams = new List<clStream>();

        public List<clStream> Streams
        {
            get
            {
                return _streams;
            }
            set
            {
                _streams = value;
            }
        }
        public MarshalVendor Vendor
        {
            get;
            set;
        }
        public Guid DeviceGuid
        {
            get;
            set;
        }
        /// <summary>
        /// The string inequality check means assigning the same text, or null over null, raises no
        /// notification.
        /// </summary>
        public string IsRecordedStatus
        {
            get { return _isRecordedStatus; }
            set
            {
                if (_isRecordedStatus != value)
                {
                    _isRecordedStatus = value;
                    RaisePropertyChanged("IsRecordedStatus");
                }
            }
        }
        public string IsPreRecordedStatus
        {
            get { return _isPreRecordedStatus; }
            set
            {
                if (_isPreRecordedStatus != value)
                {
                    _isPreRecordedStatus = value;
                    RaisePropertyChanged("IsPreRecordedStatus");
                }
            }
        }
        public Guid ScheduleGuid
        {
            get;
            set;
        }
        public int Number
        {
            get;
            set;
        }
        public clChannelRecordSettings RecordSettings
        {
            get;
            set;
        }
        public clChannelPreRecordSettings PreRecordSettings
        {
            get;
            set;
        }
        public int MaxPresetNum
        {
            get;
            set;
        }

        public int MaxTourNum
        {
            get;
            set;
        }

        public bool IsEnableAudio
        {
            get;
            set;
        }

        public bool CanDetectMotion
        {
            get;
            set;
        }

        public Guid? AssignedRecordFolderGuid
        {
            get;
            set;
        }

        public clChannel()
        {

        }

        /// <summary>
        /// Fills every field from mChannel through Update. mChannel must not be null, and its
        /// Streams must be enumerable.
        /// </summary>
        public clChannel(MarshalChannel mChannel)
        { Update(this, mChannel); }

        /// <summary>
        /// Two channels are equal when their Guids match and either both have no server or both
        /// servers share a ServerId. For example, the same Guid with server id "A" on one side and
        /// no coupled device on the other gives false.
        /// </summary>
        public override bool Equals(object obj)
        {
            clChannel channel = obj as clChannel;

            if (channel == null)
                return false;

            // Channels without a coupled device match only other channels without one.
            return
                (Server == null ? channel.Server == null : channel.Server != null && Server.ServerId == channel.Server.ServerId) &&
                Guid == channel.Guid
                ;
        }

        public override int GetHashCode()
        {
            // The server part is left out when no coupled device is set, matching Equals.
            return (Server == null ? 0 : Server.ServerId.GetHashCode()) ^ Guid.GetHashCode() ^ GetType().GetHashCode();
        }

        /// <summary>
        /// Prefers the channel already held by the node perimeter and asks the channel facade by
        /// Guid only when that lookup returns null. Guid must be set before calling. The cast
        /// throws if SystemPerimeters.Instance is not a NodeSystemPerimeter.
        /// </summary>
        public override void LoadProperties()
        {
            MarshalChannel mchannel =
                ((NodeSystemPerimeter)SystemPerimeters.Instance).GetChannel(Guid) ??
                ProcessManager.GetChannelFacade().GetByGuid(Guid);
            Update(this, mchannel);
        }

        /// <summary>
        /// Unlike LoadProperties, this skips the perimeter and always asks the channel facade.
        /// </summary>
        public void LoadPropertiesFromBd()
        {
            MarshalChannel mchannel = ProcessManager.GetChannelFacade().GetByGuid(Guid);
            Update(this, mchannel);
        }

        /// <summary>
        /// Only arguments that are not null are applied, so callers can change one setting and
        /// leave the rest. RecordSettings must already be set, as it is after Update.
        /// </summary>
        public void ChangeScheduleAndRecordSettings(MarshalStreamTypes? streamType = null, long? recordingPacketSize = null, RecordMode? recordMode = null, Schedule.clSchedule schedule = null)
        {
            if (streamType != null)
            {
                RecordSettings.RecordStreamType = (int)streamType.Value;
            }

            if (recordMode != null)
            {
                RecordSettings.RecordMode = recordMode.Value;

                // ScheduleGuid changes only when the mode is Schedule and a schedule is passed.
                // Switching to Schedule without one keeps the old ScheduleGuid.
                if (recordMode == RecordMode.Schedule && schedule != null)
                {
                    ScheduleGuid = schedule.Guid;
                }
            }

            if (recordingPacketSize != null)
            {
                // The argument is in megabytes. For example, 5 is stored as 5 *
                // ClientParameters.Megabyte.
                RecordSettings.RecordingPacketSize = recordingPacketSize.Value * ClientParameters.Megabyte;
            }

            // Marks the channel edited even when every argument was null.
            SetEdited();
        }

        /// <summary>
        /// Any failure, including a null Server making the facade call throw, is swallowed and
        /// returns an empty list. Callers therefore cannot tell an error from an empty period. The
        /// two dates are passed on in the order given.
        /// </summary>
        public List<Archive.clPlayBackDeviceRecord> QueryRecordFiles(DateTime newDate, DateTime dateTime)
        {
            try
            {
                List<MarshalDeviceRecord> records = ProcessManager.GetChannelFacade(Server).QueryRecordFiles(Guid, newDate, dateTime);
                return records.Select(r => new Archive.clPlayBackDeviceRecord(r)).ToList();
            }
            catch
            {
                return new List<Archive.clPlayBackDeviceRecord>();
            }
        }

        /// <summary>
        /// Asks the server whether this channel is recording for the given event type. The overload
        /// below asks without that filter.
        /// </summary>
        public bool IsRecording(MarshalRecordEventType eventType)
        {
            return ProcessManager.GetChannelFacade(Server).IsRecording(Guid, eventType);
        }

        public bool IsRecording()
        {
            return ProcessManager.GetChannelFacade(Server).IsRecording(Guid);
        }

        /// <summary>
        /// Uses the perimeter's cached streams only when the channel is cached and has at least one
        /// stream. Otherwise it loads them from the facade.
        /// </summary>
        public void LoadStreams()
        {
            MarshalChannel mChannel = ((NodeSystemPerimeter)SystemPerimeters.Instance).GetChannel(Guid);
            List<MarshalStream> mStreams = mChannel != null && mChannel.Streams.Count > 0 ? mChannel.Streams : ProcessManager.GetChannelFacade().LoadStreams(Guid);
            // Clears and refills the existing list rather than replacing it, so references to
            // Streams held elsewhere see the new contents.
            Streams.Clear();
            foreach (MarshalStream mStream in mStreams)
            {
                Streams.Add(new clStream(mStream));
            }
        }

        public string GetRtspLink(MarshalStreamTypes streamType)
        {
            return ProcessManager.GetChannelFacade(Server).GetVendorRtspLink(Guid, streamType);
        }

        public StreamInfoHelper GetStreamInfo(MarshalStreamTypes mStreamType)
        {
            return ProcessManager.GetChannelFacade(Server).GetStreamParameters(Guid, mStreamType);
        }

        #region Help Members

        /// <summary>
        /// Overwrites every field from mChannel and wraps the record and pre-record settings in new
        /// objects. A null mChannel throws at the first line.
        /// </summary>
        private void Update(clChannel channel, MarshalChannel mChannel)
        {
            channel.Guid = mChannel.Guid;
            channel.IsCreated = mChannel.IsCreated;
            channel.IsEdited = mChannel.IsEdited;
            channel.IsDeleted = mChannel.IsDeleted;
            channel.Name = mChannel.Name;
            channel.DeviceGuid = mChannel.DeviceGuid;
            channel.Vendor = mChannel.Vendor;
            channel.ScheduleGuid = mChannel.ScheduleGuid;
            channel.Number = mChannel.ChannelNumber;
            channel.RecordSettings = new clChannelRecordSettings(mChannel.RecordSettings);
            channel.PreRecordSettings = new clChannelPreRecordSettings(mChannel.PreRecordSettings);
            channel.MaxPresetNum = mChannel.MaxPresetNum;
            channel.MaxTourNum = mChannel.MaxTourNum;
            channel.IsEnableAudio = mChannel.IsEnableAudio;
            channel.CanDetectMotion = mChannel.CanDetectMotion;

            // When mChannel has no coupled device, the previous CoupledDevice is kept.
            if (mChannel.CoupledDevice != null)
            {
                // Server is read before CoupledDevice is replaced. The new device therefore gets
                // the previous device's server, or null on a first load.
                channel.CoupledDevice = new clDevice(Server);
                channel.CoupledDevice.UpdateDeviceWithoutChannels(mChannel.CoupledDevice);
            }
            channel.Streams.Clear();
            foreach (MarshalStream mStream in mChannel.Streams)
            {
                channel.Streams.Add(new clStream(mStream));
            }
            channel.AssignedRecordFolderGuid = mChannel.AssignedRecordFolderGuid;
        }

        #endregion Help Members

        /// <summary>
        /// The coupled device is included only when withDevice is true and one is set.
        /// RecordSettings and PreRecordSettings must not be null.
        /// </summary>
        public MarshalChannel CreateMarshal(bool withDevice = false)
        {
            MarshalChannel mChannel = new MarshalChannel
            {
                IsCreated = IsCreated,
                IsEdited = IsEdited,
                IsDeleted = IsDeleted,
                Guid = Guid,
                Name = Name,
                DeviceGuid = DeviceGuid,
                Vendor = Vendor,
                RecordSettings = RecordSettings.CreateMarshal(),
                PreRecordSettings = PreRecordSettings.CreateMarshal(),
                ScheduleGuid = ScheduleGuid,
                ChannelNumber = Number,
                MaxPresetNum = MaxPresetNum,
                MaxTourNum = MaxTourNum,
                IsEnableAudio = IsEnableAudio,
                CanDetectMotion = CanDetectMotion,
            };

            if (withDevice && CoupledDevice != null)
            {
                mChannel.CoupledDevice = CoupledDevice.CreateMarshal();
            }

            // Clears Streams before copying this channel's streams, so the marshal holds exactly
            // the current list.
            mChannel.Streams.Clear();
            foreach (clStream strm in Streams)
            {
                mChannel.Streams.Add(strm.CreateMarshal());
            }
            mChannel.AssignedRecordFolderGuid = AssignedRecordFolderGuid;

            return mChannel;
        }

        /// <summary>
        /// A null or empty serverId saves through the default facade.
        /// </summary>
        public void Save(string serverId = "")
        {
            if (String.IsNullOrEmpty(serverId))
            {
                ProcessManager.GetChannelFacade().Save(CreateMarshal());
            }
            else
            {
                // Otherwise the server is looked up by id. An unknown id returns without saving
                // and without any error.
                Task.Core.DiscoveryServers.ServerMetadata server = Task.Core.DiscoveryServers.ServerHolder.Instance.Get(serverId);
                if (server == null)
                {
                    return;
                }

                ProcessManager.GetChannelFacade(server).Save(CreateMarshal());
            }
        }
    }
}
