/*
 * Client-side model of a channel's pre-record settings (Duration, Bitrate, IsEnabled), tied to its
 * channel by ChannelGuid. The marshal constructor fills it through Update, and CreateMarshal
 * builds the wire form from the same fields, so both must change together when a field is added.
 * Equality and hashing use Guid only.
 */
using System;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.Client.Wcf;

namespace GARVOLIX.Client.Device
{
    public class clChannelPreRecordSettings : clObject
    {
        #region Public properties

        public Guid ChannelGuid { get; set; }
        public Int32 Duration { get; set; }
        public long Bitrate { get; set;}
        public Boolean IsEnabled { get; set; }

        #endregion

        #region Constructors

        public clChannelPreRecordSettings()
        {
            
        }

        public clChannelPreRecordSettings(MarshalChannelPreRecordSettings mChannelPreRecordSettings)
        {
            // Update gets this as its target, so every field, the base Guid and state flags
            // included, comes from the marshal.
            Update(this, mChannelPreRecordSettings);
        }

        
        #endregion

        #region Overrides

        public override bool Equals(object obj)
        {
            //Check for null.
            clChannelPreRecordSettings cp = obj as clChannelPreRecordSettings;
            if (cp == null)
            {
                return false;
            }
            // Only Guid is compared, so two objects with different settings but the same Guid
            // count as equal.
            return Guid == cp.Guid;
        }

        public override int GetHashCode()
        {
            // XOR with the type's hash keeps the value apart from another type holding the same
            // Guid; two equal objects of this type share a hash.
            return Guid.GetHashCode() ^ this.GetType().GetHashCode();
        }
        #endregion

        #region Private properties and methods

        /// <summary>
        /// Writes into the object passed in rather than into this: base Guid and IsCreated,
        /// IsEdited and IsDeleted first, then the settings; the marshal must not be null.
        /// </summary>
        private void Update(clChannelPreRecordSettings channelPreRecordSettings, MarshalChannelPreRecordSettings mChannelPreRecordSettings)
        {

            channelPreRecordSettings.Guid = mChannelPreRecordSettings.Guid;
            channelPreRecordSettings.IsCreated = mChannelPreRecordSettings.IsCreated;
            channelPreRecordSettings.IsEdited = mChannelPreRecordSettings.IsEdited;
            channelPreRecordSettings.IsDeleted = mChannelPreRecordSettings.IsDeleted;

            channelPreRecordSettings.ChannelGuid = mChannelPreRecordSettings.ChannelGuid;
            channelPreRecordSettings.Bitrate = mChannelPreRecordSettings.Bitrate;
            channelPreRecordSettings.Duration = mChannelPreRecordSettings.Duration;
            channelPreRecordSettings.IsEnabled = mChannelPreRecordSettings.IsEnabled;
        }

        
        #endregion

        #region IDatabaseConvert Members
        public MarshalChannelPreRecordSettings CreateMarshal()
        {
            MarshalChannelPreRecordSettings mChannelPreRecordSettings;
            // Sets exactly the fields Update reads, so a round trip through the marshal keeps
            // every one of them.
            mChannelPreRecordSettings = new MarshalChannelPreRecordSettings{IsCreated = IsCreated,IsEdited = IsEdited,IsDeleted = IsDeleted,Guid = Guid,ChannelGuid = ChannelGuid,Bitrate = Bitrate,Duration = Duration,IsEnabled = IsEnabled};

            return mChannelPreRecordSettings;
        }

        #endregion

    }
}
