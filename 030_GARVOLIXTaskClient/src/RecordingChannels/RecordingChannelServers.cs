/*
 * Keeps the client's view of which recording types are active on each channel of each server, in
 * two separate tables for recording and pre-recording, and raises change events when that view
 * changes. Update compares a fresh server snapshot with the stored one, raises stop events before
 * start events, and then stores the snapshot in place of the old entry. Queries look up the first
 * entry whose server has the given ServerId. A single shared instance subscribes to the event
 * producer when it is built. When a node reports it is inactive, every stored type for that server
 * is cleared and a stop event is raised for each.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GARVOLIX.MarshalObjects.Marshal.Archive;
using GARVOLIX.MarshalObjects.Marshal.Configs;
using GARVOLIX.MarshalObjects.RecordingChannelState;
using GARVOLIX.MarshalObjects.Tasks.Events;
using GARVOLIX.MarshalObjects.Tasks.Events.ClientServer;
using GARVOLIX.Task.Core.Tasks.Events;
using GARVOLIX.TaskClient.RecordingChannels.RecordingChannelEventArgs;

namespace GARVOLIX.TaskClient.RecordingChannels
{
    using NodeStateChanged = GARVOLIX.MarshalObjects.Tasks.Events.ClientServer.NodeStateChanged;

    /// <summary>
    /// Contract for the shared recording-state tracker; it also takes producer events through
    /// IEventConsumer and ends its subscription on Dispose.
    /// </summary>
    public interface IRecordingChannelServers : IEventConsumer, IDisposable
    {
        event EventHandler<RecordingChannelChangedEventArgs> OnRecordingChannelChanged;
        event EventHandler<RecordingChannelChangedEventArgs> OnPreRecordingChannelChanged;

        /// <summary>
        /// Both snapshots are applied one after the other, recording before pre-recording, and each
        /// can raise its own events.
        /// </summary>
        void Update(IRecordingChannels recordingChannel, IRecordingChannels preRecordingChannel);

        /// <summary>
        /// True only when the channel is listed for the server with at least one recording type; a
        /// channel listed with no types counts as not recording.
        /// </summary>
        bool IsAnyTypeRecording(string serverId, Guid guid);

        List<MarshalRecordEventType> GetTypes(string serverId, Guid guid);
    }

    public class RecordingChannelServers : IRecordingChannelServers
    {
        /// <summary>
        /// Shared instance; the protected constructor means other code uses this one rather than
        /// building its own.
        /// </summary>
        public static readonly RecordingChannelServers Instance = new RecordingChannelServers();
        readonly EventSubscription _eventSubscription;

        protected RecordingChannelServers()
        {
            // The subscription is held so Dispose can end it; events arrive through ConsumeEvent.
            _eventSubscription = EventProducer.Instance.Subscribe(this);
        }

        /// <summary>
        /// Keyed by server config object, but the query methods match on ServerId and take the
        /// first match.
        /// </summary>
        readonly Dictionary<MarshalConfigServer, List<RecordingChannel>> _recordingChannels = new Dictionary<MarshalConfigServer, List<RecordingChannel>>();
        readonly Dictionary<MarshalConfigServer, List<RecordingChannel>> _preRecordingChannels = new Dictionary<MarshalConfigServer, List<RecordingChannel>>();

        public void Update(IRecordingChannels recordingChannel, IRecordingChannels preRecordingChannel)
        {
            UpdateRecording(_recordingChannels, recordingChannel, false);
            UpdateRecording(_preRecordingChannels, preRecordingChannel, true);
        }

        public bool IsAnyTypeRecording(string serverId, Guid guid)
        {
            // This is a linear scan by ServerId rather than a key lookup, because the key is the
            // whole server config object.
            var recordingChannel = _recordingChannels.Where(rc => rc.Key.ServerId == serverId).Select(p => new {p.Key, p.Value}).FirstOrDefault();
            if (recordingChannel != null && recordingChannel.Value.Count > 0)
                return recordingChannel.Value.Any(rc => rc.Channel == guid && rc.RecordingTypes.Any());

            return false;
        }

        /// <summary>
        /// Same test as IsAnyTypeRecording but against the pre-recording table; it is not part of
        /// the interface.
        /// </summary>
        public bool IsPreRecording(string serverId, Guid guid)
        {
            var recordingChannel = _preRecordingChannels.Where(rc => rc.Key.ServerId == serverId).Select(p => new { p.Key, p.Value }).FirstOrDefault();
            if (recordingChannel != null && recordingChannel.Value.Count > 0)
                return recordingChannel.Value.Any(rc => rc.Channel == guid && rc.RecordingTypes.Any());

            return false;
        }

        /// <summary>
        /// Returns a new list, so callers can change it without touching stored state; an unknown
        /// server or channel gives an empty list.
        /// </summary>
        public List<MarshalRecordEventType> GetTypes(string serverId, Guid guid)
        {
            var recordingChannel = _recordingChannels.Where(rc => rc.Key.ServerId == serverId).Select(p => new {p.Key, p.Value}).FirstOrDefault();
            if (recordingChannel != null && recordingChannel.Value.Count > 0)
            {
                var rec = recordingChannel.Value.FirstOrDefault(cr => cr.Channel == guid);
                if (rec != null)
                {
                    return new List<MarshalRecordEventType>(rec.RecordingTypes);
                }
            }
            return new List<MarshalRecordEventType>();
        }

        /// <summary>
        /// Explicit accessors wrap private delegate fields so the Raise methods can invoke them
        /// directly.
        /// </summary>
        event EventHandler<RecordingChannelChangedEventArgs> _onRecordingChannelChanged;
        public event EventHandler<RecordingChannelChangedEventArgs> OnRecordingChannelChanged
        {
            add { _onRecordingChannelChanged += value; }
            remove { _onRecordingChannelChanged -= value; }
        }

        event EventHandler<RecordingChannelChangedEventArgs> _onPreRecordingChannelChanged;
        public event EventHandler<RecordingChannelChangedEventArgs> OnPreRecordingChannelChanged
        {
            add { _onPreRecordingChannelChanged += value; }
            remove { _onPreRecordingChannelChanged -= value; }
        }

        /// <summary>
        /// Finds the old entry with Equals on the server object, diffs it against the incoming
        /// channels, then stores the incoming list itself, dropping the old list and the changes
        /// the diff made to it.
        /// </summary>
        void UpdateRecording(Dictionary<MarshalConfigServer, List<RecordingChannel>> recordingChannels, IRecordingChannels recordingChannel, bool isPreRecord)
        {
            var clientEntry = recordingChannels.Where(rc => rc.Key.Equals(recordingChannel.Server)).Select(p => new { p.Key, p.Value }).FirstOrDefault();
            var server = recordingChannel.Server;
            var clientRecordingChannels = clientEntry != null ? clientEntry.Value : new List<RecordingChannel>();
            var serverRecordingChannels = recordingChannel.Channels;
            // Stops run before starts. For example, if the client holds channel A with types {X,
            // Y} and the server sends A with {Y, Z}, the first pass raises a stop for X and the
            // second raises a start for Z.
            CheckStoppedOnServer(server, clientRecordingChannels, serverRecordingChannels, isPreRecord);
            CheckStartedOnServer(server, clientRecordingChannels, serverRecordingChannels, isPreRecord);
            
            // The old key is removed first because Add throws on a key that is still present.
            if (clientEntry != null)
            {
                recordingChannels.Remove(clientEntry.Key);
            }
             
             recordingChannels.Add(recordingChannel.Server, recordingChannel.Channels);
        }

        /// <summary>
        /// For a known channel, adds each server type the client lacks and raises a start event per
        /// added type. An unknown channel is added whole with one start event per type, so a
        /// channel arriving with no types raises nothing.
        /// </summary>
        void CheckStartedOnServer(MarshalConfigServer server, List<RecordingChannel> clientRecordingChannels, List<RecordingChannel> serverRecordingChannels, bool isPreRecord)
        {
            // Iterates a snapshot so the loop stays valid while the client lists are changed.
            foreach (var serverRecChannel in serverRecordingChannels.ToList())
            {
                var clientRecChannel = clientRecordingChannels.FirstOrDefault(crc => crc.Channel == serverRecChannel.Channel);
                if (clientRecChannel != null)
                {
                    foreach (var serverRecordingType in serverRecChannel.RecordingTypes.ToList())
                    {
                        var exist = clientRecChannel.RecordingTypes.Any(srt => srt == serverRecordingType);
                        if (!exist)
                        {
                            clientRecChannel.RecordingTypes.Add(serverRecordingType);
                            // Pre-recording events carry no type, so a channel gaining two types
                            // raises two identical pre-recording events.
                            if (isPreRecord)
                            {
                                RaiseOnPreRecordingChannelChanged(server, serverRecChannel.Channel, isRecord: true);
                            }
                            else
                            {
                                RaiseOnRecordingChannelChanged(server, serverRecChannel.Channel, serverRecordingType, isRecord: true);    
                            }
                        }
                    }
                }
                else
                {
                    clientRecordingChannels.Add(serverRecChannel);
                    foreach (var type in serverRecChannel.RecordingTypes.ToList())
                    {
                        if (isPreRecord)
                        {
                            RaiseOnPreRecordingChannelChanged(server, serverRecChannel.Channel, isRecord: true);
                        }
                        else
                        {
                            RaiseOnRecordingChannelChanged(server, serverRecChannel.Channel, type, isRecord: true);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Mirror of CheckStartedOnServer: removes client types missing on the server and drops
        /// channels the server no longer lists, with one stop event per removed type.
        /// </summary>
        void CheckStoppedOnServer(MarshalConfigServer server, List<RecordingChannel> clientRecordingChannels, List<RecordingChannel> serverRecordingChannels, bool isPreRecord)
        {
            // The snapshot lets the loop remove channels from the list it walks.
            foreach (var clientRecChannel in clientRecordingChannels.ToList())
            {
                var serverRecChannel = serverRecordingChannels.FirstOrDefault(crc => crc.Channel == clientRecChannel.Channel);
                if (serverRecChannel != null)
                {
                    foreach (var clientRecordingType in clientRecChannel.RecordingTypes.ToList())
                    {
                        var exist = serverRecChannel.RecordingTypes.Any(srt => srt == clientRecordingType);
                        if (!exist)
                        {
                            clientRecChannel.RecordingTypes.Remove(clientRecordingType);
                            if (isPreRecord)
                            {
                                RaiseOnPreRecordingChannelChanged(server, clientRecChannel.Channel, isRecord: false);
                            }
                            else
                            {
                                RaiseOnRecordingChannelChanged(server, clientRecChannel.Channel, clientRecordingType, isRecord: false);
                            }
                        }
                    }
                }
                else
                {
                    // The channel is removed first, but its types are still read below to raise a
                    // stop event for each one.
                    clientRecordingChannels.Remove(clientRecChannel);
                    foreach (var type in clientRecChannel.RecordingTypes.ToList())
                    {
                        if (isPreRecord)
                        {
                            RaiseOnPreRecordingChannelChanged(server, clientRecChannel.Channel, isRecord: false);
                        }
                        else
                        {
                            RaiseOnRecordingChannelChanged(server, clientRecChannel.Channel, type, isRecord: false);
                        }
                    }
                }
            }
        }

        void RaiseOnRecordingChannelChanged(MarshalConfigServer server, Guid channelGuid, MarshalRecordEventType recordEventType, bool isRecord)
        {
            // Nothing is built when there are no subscribers.
            if (_onRecordingChannelChanged != null)
            {
                var channelRecordEvent = new ChannelRecordEvent(server, channelGuid, recordEventType, isRecord);
                _onRecordingChannelChanged(this, new RecordingChannelChangedEventArgs(channelRecordEvent));
            }
        }

        void RaiseOnPreRecordingChannelChanged(MarshalConfigServer server, Guid channelGuid, bool isRecord)
        {
            if (_onPreRecordingChannelChanged != null)
            {
                // Pre-recording has no per-type events, so the type is always the empty default.
                var channelRecordEvent = new ChannelRecordEvent(server, channelGuid, default(MarshalRecordEventType), isRecord);
                _onPreRecordingChannelChanged(this, new RecordingChannelChangedEventArgs(channelRecordEvent));
            }
        }

        #region IEventConsumer

        /// <summary>
        /// Only NodeStateChanged is handled; other event data passes through Consume without
        /// effect.
        /// </summary>
        public void ConsumeEvent(EventDataBase eventData)
        {
            eventData.Consume<NodeStateChanged>(OnNodeStateChanged);
        }

        void OnNodeStateChanged(NodeStateChanged eventData)
        {
            // Nodes becoming active are ignored here; their channels come back through the next
            // Update, which diffs against the emptied type lists and raises start events again.
            if (eventData.IsActive)
            {
                return;
            }
            SetServerDisable(_recordingChannels, eventData.ServerId);
            SetServerDisable(_preRecordingChannels, eventData.ServerId, true);
        }

        /// <summary>
        /// Clears types in place and keeps the entries, so the server stays in the table with empty
        /// channels. Every entry whose key has the ServerId is cleared, not only the first one.
        /// </summary>
        void SetServerDisable(Dictionary<MarshalConfigServer, List<RecordingChannel>> recordingChannels, string serverId, bool isPreRecord = false)
        {
            var collection = recordingChannels.Where(pair => pair.Key.ServerId == serverId);
            foreach (var kvp in collection)
            {
                foreach (var recordingChannel in kvp.Value)
                {
                    // Iterates a copy because the loop removes from the same type list.
                    foreach (var type in recordingChannel.RecordingTypes.ToList())
                    {
                        recordingChannel.RecordingTypes.Remove(type);
                        if (!isPreRecord)
                        {
                            RaiseOnRecordingChannelChanged(kvp.Key, recordingChannel.Channel, type, false);
                        }
                        else
                        {
                            RaiseOnPreRecordingChannelChanged(kvp.Key, recordingChannel.Channel, isRecord: false);
                        }
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// Ends the producer subscription; the shared Instance field still refers to this object
        /// afterwards.
        /// </summary>
        public void Dispose()
        {
            _eventSubscription.Dispose();
        }
    }
}
